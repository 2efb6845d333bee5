/// <summary>
/// Static description of a level, and the fixed chapter tables built from it. LevelInfo pairs a
/// chapter and a 1-based level with its scene name, the levels that finishing it opens, and the
/// chapter suns total needed to enter it. Each table is indexed by level minus one, and
/// GameMapManager reads it to unlock and gate levels.
/// </summary>
public class LevelInfo
{
    public int Chapter;
    public int Level;
    public string SceneName;
    /// <summary>
    /// Level numbers in the same chapter that finishing this one adds to saved progress; empty ends
    /// a branch.
    /// </summary>
    public int[] OpenLevels;
    /// <summary>
    /// Chapter-wide suns total required to play; 0 or less means no requirement.
    /// </summary>
    public int StarsToUnlock;
    public bool Opened;

    public LevelInfo(int chapter, int level, string sceneName, int[] openLevels, int starsToUnlock = 0, bool opened = false)
    {
        Chapter = chapter;
        Level = level;
        SceneName = sceneName;
        OpenLevels = openLevels;
        StarsToUnlock = starsToUnlock;
        Opened = opened;
    }
}

public static class GameMapMeta
{
    /// <summary>
    /// Entry order must follow level numbers, since lookups index by level minus one. Example:
    /// finishing level 7 opens 8 and 9; 8 also needs 30 suns and ends its branch, while 9 continues
    /// to 10.
    /// </summary>
    public static LevelInfo[] Chapter1Levels = new LevelInfo[] {
        new LevelInfo(1, 1,  "chapter1_level1_0",       new int[] {2}, 0, true),
        new LevelInfo(1, 2,  "chapter1_level1",         new int[] {3}     ),

        new LevelInfo(1, 3,  "chapter1_level2",         new int[] {4}     ),

        new LevelInfo(1, 4,  "chapter1_level3",         new int[] {5}     ),

        new LevelInfo(1, 5,  "chapter1_level4_0",       new int[] {6}     ),
        new LevelInfo(1, 6,  "chapter1_level4",         new int[] {7}     ),

        new LevelInfo(1, 7,  "chapter1_level5",         new int[] {8, 9}     ),
        new LevelInfo(1, 8,  "chapter1_level6",         new int[] {}, 30    ),
        new LevelInfo(1, 9,  "chapter1_level7",         new int[] {10}    ),

        new LevelInfo(1, 10, "chapter1_level8",         new int[] {11}    ),

        new LevelInfo(1, 11, "chapter1_level9",         new int[] {12, 13}  ),
        new LevelInfo(1, 12, "chapter1_level10",        new int[] {}, 45    ),
        new LevelInfo(1, 13, "chapter1_level11",        new int[] {14}    ),

        new LevelInfo(1, 14, "chapter1_level12",        new int[] {15}, 35   ),

        new LevelInfo(1, 15, "chapter1_level13",        new int[] {16, 17}),
        new LevelInfo(1, 16, "chapter1_level14",        new int[] {}, 55),
        new LevelInfo(1, 17, "chapter1_level15",        new int[] {18}),

        new LevelInfo(1, 18, "chapter1_level16",        new int[] {19}),

        new LevelInfo(1, 19, "chapter1_level17",        new int[] {20}, 50),

        new LevelInfo(1, 20, "chapter1_level18",        new int[] {21}),

        new LevelInfo(1, 21, "chapter1_level19",        new int[] {22}, 60),

        new LevelInfo(1, 22, "chapter1_level20",        new int[] {}),
    };

    /// <summary>
    /// Level 14 opens 15 and 17; 16 is reached only through 15, and 17 branches on to 18 and 19.
    /// </summary>
    public static LevelInfo[] Chapter2Levels = new LevelInfo[] {
        new LevelInfo(2, 1, "chapter2_level1",  new int[] {2}, 0, true),
        new LevelInfo(2, 2, "chapter2_level2",  new int[] {3, 4}),
        new LevelInfo(2, 3, "chapter2_level3",  new int[] {}, 10),
        new LevelInfo(2, 4, "chapter2_level4",  new int[] {5}),
        new LevelInfo(2, 5, "chapter2_level5",  new int[] {6, 7}),
        new LevelInfo(2, 6, "chapter2_level6",  new int[] {}, 25),
        new LevelInfo(2, 7, "chapter2_level7",  new int[] {8}),
        new LevelInfo(2, 8, "chapter2_level8",  new int[] {9}),
        new LevelInfo(2, 9, "chapter2_level9",  new int[] {10}, 30),
        new LevelInfo(2, 10, "chapter2_level10", new int[] {11}),
        new LevelInfo(2, 11, "chapter2_level11", new int[] {12}),
        new LevelInfo(2, 12, "chapter2_level12", new int[] {13}, 40),
        new LevelInfo(2, 13, "chapter2_level13", new int[] {14}),
        new LevelInfo(2, 14, "chapter2_level14", new int[] {15, 17}),
        new LevelInfo(2, 15, "chapter2_level15", new int[] {16}, 50),
        new LevelInfo(2, 16, "chapter2_level16", new int[] {}),
        new LevelInfo(2, 17, "chapter2_level17", new int[] {18, 19}),
        new LevelInfo(2, 18, "chapter2_level18", new int[] {}, 60),
        new LevelInfo(2, 19, "chapter2_level19", new int[] {20}),
        new LevelInfo(2, 20, "chapter2_level20", new int[] {}, 65),
    };
}
