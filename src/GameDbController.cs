/*
 * Single shared access point to the game's SQLite save file, holding settings, per-level progress,
 * chapter state, money and one-time flags. The constructor opens the file and makes sure a Version
 * row exists. It then migrates or, in debug builds, wipes old data, and creates any missing tables
 * with their seed rows. Each getter reads through a SqliteDataReader and closes it; each updater
 * reads the current row first, then inserts or updates. Readers take columns by index, so column
 * order in the Init methods must match those reads.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;

public class GameDbController
{
    public static class AppFlagsTableFields
    {
        public static string Flag = "flag";
    }

    public static class ChaptersTableFields
    {
        public static string ChapterId = "chapterId";
        public static string LastPlayedLevel = "lastPlayedLevel";
        public static string GUIZoom = "guiZoom";
    }

    public static class LocationTableFields
    {
        public static string ChapterId = "chapterId";
        public static string LevelId = "levelId";
        public static string SunsCount = "sunsCount";
        public static string UnlockShowed = "unlockShowed";
    }

    public static class MoneyTableFields
    {
        public static string Amount = "amount";
    }

    public static class PlayerTableFields
    {
        public static string SoundIsEnabled = "soundIsEnabled";
        public static string ChapterIndex = "chapterIndex";
        public static string FacebookID = "facebook_id";
    }

    public static class VersionTableFields
    {
        public static string Version = "version";
    }

    public const string AppFlagsTableName = "AppFlags";

    public const string ChaptersTableName = "Chapters";

    public const string LocationsTableName = "Locations";

    public const string MoneyTableName = "Money";

    public const string PlayerTableName = "Player";

    /// <summary>
    /// Raising this needs a matching UpdateDBSchemeToVersionN method in GameDBUpdateHelper, which
    /// finds steps by name.
    /// </summary>
    public const int CurrentDatabaseVersion = 2;
    public const string DataBaseName = "PlatformQuest.sqdb";
    public const string VersionTableName = "Version";

    private static GameDbController _instance;
    private DbAccess _db;

    /// <summary>
    /// InitTables runs last so that tables dropped by the debug wipe are recreated with their seed
    /// rows.
    /// </summary>
    GameDbController()
    {
        _db = new DbAccess();
        _db.OpenDB(GameDbController.DataBaseName);
        InitVersionTable();

        UpdateDataBaseToCurrentVersion();
        InitTables();
    }

    protected void InitAppFlagsTable()
    {
        _db.SafeCreateTable(AppFlagsTableName, new string[] {
            AppFlagsTableFields.Flag,
        }, new string[] {
            "TEXT NOT NULL"
        });
    }

    /// <summary>
    /// Single quotes are doubled so the flag fits inside the quoted SQL literal.
    /// </summary>
    public bool IsAppFlagSet(string flag)
    {
        int count = _db.RecordsCount(AppFlagsTableName,
                                     string.Format("{0}='{1}'",
                                                   AppFlagsTableFields.Flag,
                                                   flag == null ? null : flag.Replace("'", "''")));
        return count > 0;
    }

    public void SetAppFlag(string flag, bool saveInClouds = true)
    {
        if (IsAppFlagSet(flag))
            return;

        // AppFlags has one column, so the row is just the flag text; the IsAppFlagSet check above
        // keeps flags from repeating.
        _db.InsertInto(
            AppFlagsTableName,
            new string[] {
                flag,
            });
    }

    protected void InitChaptersTable()
    {
        _db.SafeCreateTable(ChaptersTableName, new string[] {
            ChaptersTableFields.ChapterId,
            ChaptersTableFields.LastPlayedLevel,
            ChaptersTableFields.GUIZoom,

        }, new string[] {
            "INTEGER NOT NULL",
            "INTEGER NOT NULL",
            "INTEGER NOT NULL"
        });
    }

    /// <summary>
    /// Reads columns by position: 1 is lastPlayedLevel and 2 is guiZoom, as created in
    /// InitChaptersTable. Returns null when no row exists.
    /// </summary>
    public ChapterInfo GetChapterInfo(int chapterId)
    {
        SqliteDataReader reader = _db.SelectAllWhere(
            ChaptersTableName,
            string.Format("{0}='{1}'",
                          ChaptersTableFields.ChapterId,
                          chapterId)
        );

        ChapterInfo info = !reader.Read() ? null : new ChapterInfo(chapterId, reader.GetInt32(1), reader.GetInt32(2));
        reader.Close();

        return info;
    }

    /// <summary>
    /// Inserts when the chapter has no row; otherwise overwrites both values.
    /// </summary>
    public void UpdateChapterInfo(ChapterInfo info)
    {
        ChapterInfo oldInfo = GetChapterInfo(info.ChapterId);
        if (oldInfo == null)
        {
            _db.InsertInto(
                ChaptersTableName,
                new string[] {
                    info.ChapterId.ToString(),
                    info.LastPlayedLevelId.ToString(),
                    info.GUIZoom.ToString()
                });
        }
        else
        {
            _db.Update(
                ChaptersTableName,
                new string[] {
                    ChaptersTableFields.LastPlayedLevel,
                    ChaptersTableFields.GUIZoom
                },
                new string[] {
                    info.LastPlayedLevelId.ToString(),
                    info.GUIZoom.ToString(),
                },
                string.Format("{0}='{1}'",
                              ChaptersTableFields.ChapterId,
                              info.ChapterId)
            );
        }
    }


    public void UpdateChapterGUIZoom(int chapter, int guiZoom)
    {
        // A chapter with no row starts with last played level 1.
        ChapterInfo info = GetChapterInfo(chapter) ?? new ChapterInfo(chapter, 1, guiZoom);
        info.GUIZoom = guiZoom;
        UpdateChapterInfo(info);
    }

    public void UpdateChapterLastPlayedLevel(int chapter, int lastLevel)
    {
        // A chapter with no row gets GUI zoom -1.
        ChapterInfo info = GetChapterInfo(chapter) ?? new ChapterInfo(chapter, lastLevel, -1);
        info.LastPlayedLevelId = lastLevel;
        UpdateChapterInfo(info);
    }


    protected void InitLocationsTable()
    {
        _db.SafeCreateTable(LocationsTableName, new string[] {
            LocationTableFields.ChapterId,
            LocationTableFields.LevelId,
            LocationTableFields.SunsCount,
            LocationTableFields.UnlockShowed
        }, new string[] {
            "INTEGER NOT NULL",
            "INTEGER NOT NULL",
            "INTEGER NOT NULL",
            "INTEGER NOT NULL"
        });

        // A new table gets one row, so chapter 1 level 1 is open from the start.
        if (_db.RecordsCount(LocationsTableName) < 1)
            _db.InsertInto(
                LocationsTableName,
                new string[] {
                    "1", /* ChapterId*/
                    "1", /* LevelId*/
                    "0", /* SunCount*/
                    "1", /* UnlockShowed*/
                });
    }

    public LocationInfo GetLocationInfo(int chapterId, int levelId)
    {
        SqliteDataReader reader = _db.SelectAllWhere(
            LocationsTableName,
            string.Format("{0}='{1}' AND {2}='{3}'",
                          LocationTableFields.ChapterId, chapterId,
                          LocationTableFields.LevelId, levelId)
        );

        // Column 2 is sunsCount and column 3 is unlockShowed, read as a boolean from the stored 0
        // or 1.
        LocationInfo info = !reader.Read() ? null : new LocationInfo(chapterId, levelId, reader.GetInt32(2), reader.GetBoolean(3));
        reader.Close();

        return info;
    }

    /// <summary>
    /// A negative chapterId returns the rows of every chapter; rows are returned without any
    /// further filtering.
    /// </summary>
    public List<LocationInfo> GetUnlockedLocationsInfos(int chapterId = -1)
    {
        SqliteDataReader reader = chapterId < 0 ?
            _db.ReadFullTable(LocationsTableName) :
            _db.SelectAllWhere(LocationsTableName, string.Format("{0}='{1}'", LocationTableFields.ChapterId, chapterId));

        List<LocationInfo> locations = new List<LocationInfo>();
        while (reader.Read())
            locations.Add(new LocationInfo(reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetBoolean(3)));
        reader.Close();

        return locations;
    }

    /// <summary>
    /// Progress only moves forward: the stored suns count keeps the larger value, and unlockShowed
    /// stays set once set. Example: stored 3 suns and a new result of 1 keeps 3.
    /// </summary>
    public void UpdateLocationInfo(LocationInfo info)
    {
        LocationInfo curInfo = GetLocationInfo(info.ChapterId, info.LevelId);
        if (curInfo == null)
        {
            _db.InsertInto(
                LocationsTableName,
                new string[] {
                    info.ChapterId.ToString(),
                    info.LevelId.ToString(),
                    info.SunsCount.ToString(),
                    info.UnlockShowed ? "1" : "0",
                });
        }
        else
        {
            string suncCount = Mathf.Max(curInfo.SunsCount, info.SunsCount).ToString();
            string unlockShowed = curInfo.UnlockShowed || info.UnlockShowed ? "1" : "0";
            _db.Update(
                LocationsTableName,
                new string[] {
                    LocationTableFields.SunsCount,
                    LocationTableFields.UnlockShowed,
                },
                new string[] {
                    suncCount,
                    unlockShowed,
                },
                string.Format("{0}='{1}' AND {2}='{3}'",
                              LocationTableFields.ChapterId, info.ChapterId,
                              LocationTableFields.LevelId, info.LevelId)
            );
        }
    }

    public int GetChapterSunsCount(int chapterId)
    {
        // SQL SUM over no rows gives NULL rather than 0, so a chapter without rows returns 0 here
        // before the query runs.
        if (_db.RecordsCount(LocationsTableName,
                             string.Format("{0}='{1}'",
                                           LocationTableFields.ChapterId, chapterId)) < 1)
            return 0;

        SqliteDataReader reader = _db.ExecuteQuery(string.Format("SELECT SUM({0}) as \"suns_count\" FROM {1} WHERE {2}='{3}'",
                                                                 LocationTableFields.SunsCount,
                                                                 LocationsTableName,
                                                                 LocationTableFields.ChapterId,
                                                                 chapterId));
        int sunsCount = !reader.Read() ? 0 : reader.GetInt32(0);
        reader.Close();
        return sunsCount;
    }


    protected void InitMoneyTable()
    {
        _db.SafeCreateTable(MoneyTableName, new string[] {
            MoneyTableFields.Amount,
        }, new string[] {
            "INTEGER"
        });

        // Seeded with a single row at 0; GetMoney and UpdateMoney work on that row.
        if (_db.RecordsCount(MoneyTableName) < 1)
            _db.InsertInto(
                MoneyTableName,
                new string[] {
                    "0",
                });
    }

    public int GetMoney()
    {
        SqliteDataReader reader = _db.ReadFullTable(MoneyTableName);
        reader.Read();
        int money = reader.GetInt32(0);
        reader.Close();

        return money;
    }

    public void UpdateMoney(int newAmount)
    {
        // No condition is given; in this code only InitMoneyTable inserts into Money, and only its
        // one seed row.
        _db.Update(MoneyTableName,
            new string[] {
                MoneyTableFields.Amount,
            },
            new string[] {
                newAmount.ToString(),
            },
            null
        );
    }

    protected void InitPlayerTable()
    {
        _db.SafeCreateTable(PlayerTableName, new string[] {
            PlayerTableFields.SoundIsEnabled,
            PlayerTableFields.ChapterIndex,
            PlayerTableFields.FacebookID,
        }, new string[] {
            "INTEGER",
            "INTEGER",
            "TEXT",
        });

        // New players start with sound on, chapter 1 and an empty Facebook id.
        if (_db.RecordsCount(PlayerTableName) < 1)
            _db.InsertInto(
                PlayerTableName,
                new string[] {
                    "1", /* SoundIsEnabled*/
                    "1", /* ChapterIndex*/
                    string.Empty /* FacebookID */
                });
    }

    public PlayerInfo GetPlayerInfo()
    {
        SqliteDataReader reader = _db.ReadFullTable(PlayerTableName);

        PlayerInfo info = null;
        if (reader.Read())
        {
            // Any nonzero sound value counts as enabled.
            info = new PlayerInfo(reader.GetInt32(0) != 0, reader.GetInt32(1), reader.GetString(2));
        }
        reader.Close();

        return info;
    }

    /// <summary>
    /// Player is a one-row table: inserts when empty, otherwise rewrites that row.
    /// </summary>
    public void UpdatePlayerInfo(PlayerInfo info)
    {
        PlayerInfo oldInfo = GetPlayerInfo();
        if (oldInfo == null)
        {
            _db.InsertInto(
                PlayerTableName,
                new string[] {
                    info.SoundIsEnabled ? "1" : "0",
                    info.CurentChapterIndex.ToString(),
                    info.FacebookId,
                });
        }
        else
        {
            _db.Update(
                PlayerTableName,
                new string[] {
                    PlayerTableFields.SoundIsEnabled,
                    PlayerTableFields.ChapterIndex,
                    PlayerTableFields.FacebookID,
                }, new string[] {
                    info.SoundIsEnabled ? "1" : "0",
                    info.CurentChapterIndex.ToString(),
                    info.FacebookId ?? oldInfo.FacebookId,
                },
                null);
        }
    }

    /// <summary>
    /// Created on first access, which opens the file and runs the setup in the constructor.
    /// </summary>
    public static GameDbController Instance
    {
        get
        {
            return GameDbController._instance ?? (GameDbController._instance = new GameDbController());
        }
    }

    void UpdateDataBaseToCurrentVersion()
    {
        int dbVersion = DBVersion();
        if (dbVersion == GameDbController.CurrentDatabaseVersion)
            return;

        // Debug builds skip migration. They drop Locations, Player and AppFlags, clean the Unity
        // cache and stamp the current version; InitTables then recreates the dropped tables.
        // Chapters and Money are kept.
        if (Debug.isDebugBuild)
        {
            GameDBUpdateHelper.ClearDBDebug(_db);
            _db.Update(VersionTableName,
                    new string[] {
                    GameDbController.VersionTableFields.Version,
                    },
                    new string[] {
                    GameDbController.CurrentDatabaseVersion.ToString(),
                    },
                    null);
            return;
        }

        GameDBUpdateHelper.UpdateDBScheme(dbVersion, _db);
    }

    /// <summary>
    /// low keeps the Player table. Locations and AppFlags are always dropped and reseeded, and
    /// Chapters and Money are left as they are.
    /// </summary>
    public void ReinitDB(bool low)
    {
        if (!low)
            _db.Execute("DROP TABLE IF EXISTS " + PlayerTableName);
        _db.Execute("DROP TABLE IF EXISTS " + LocationsTableName);
        _db.Execute("DROP TABLE IF EXISTS " + AppFlagsTableName);
        InitTables();
    }
    void InitVersionTable()
    {
        _db.SafeCreateTable(VersionTableName, new string[] {
            GameDbController.VersionTableFields.Version,
        }, new string[] {
            "INTEGER NOT NULL"
        });

        // Only a missing row is filled, with the current version, so a new file is treated as up
        // to date.
        if (_db.RecordsCount(VersionTableName) <= 0)
            _db.InsertInto(
                VersionTableName,
                new string[] {
                    GameDbController.CurrentDatabaseVersion.ToString()
                    });
    }

    void InitTables()
    {
        InitPlayerTable();
        InitLocationsTable();
        InitAppFlagsTable();
        InitChaptersTable();
        InitMoneyTable();
    }

    /// <summary>
    /// Clearing _instance lets the next Instance call reopen the file.
    /// </summary>
    public void Close()
    {
        _db.CloseSqlConnection();

        _db = null;
        GameDbController._instance = null;
    }

    public int DBVersion()
    {
        SqliteDataReader reader = _db.ReadFullTable(VersionTableName);

        // An empty Version table counts as current.
        int version = GameDbController.CurrentDatabaseVersion;
        if (reader.Read())
            version = reader.GetInt32(0);
        reader.Close();

        return version;
    }
}
