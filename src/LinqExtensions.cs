using UnityEngine;

/// <summary>
/// Array helpers called as static methods.
/// </summary>
public static class LinqExtensions
{
    public static bool Any<T>(T[] array, System.Func<T, bool> predicate)
    {
        return System.Linq.Enumerable.Any(array, predicate);
    }
}
