namespace JalvaTro.Utils { }
