/*
 * Checks the seeded defaults of a new save, values read back after Close, merge rules on update,
 * the version upgrade, ReinitDB, and the raw DbAccess helpers on a separate file. Several tests
 * close and then keep reading, so their asserts need the values to come back from the file on
 * disk.
 */
using UnityEngine;
using Xunit;

public class SaveDataTests : GameTest
{
    [Fact]
    public void A_new_save_is_seeded_and_what_is_written_survives_a_reopen()
    {
        // A fresh save has 0 money, sound on, chapter 1, and only level 1 of chapter 1 recorded,
        // with its unlock shown and no chapter row.
        Assert.Equal(0, Db.GetMoney());
        Assert.True(Db.GetPlayerInfo().SoundIsEnabled);
        Assert.Equal(1, Db.GetPlayerInfo().CurentChapterIndex);
        Assert.True(Db.GetLocationInfo(1, 1).UnlockShowed);
        Assert.Null(Db.GetLocationInfo(1, 2));
        Assert.Null(Db.GetChapterInfo(1));

        Db.UpdateMoney(120);
        Db.UpdateChapterLastPlayedLevel(1, 4);
        Db.UpdateChapterGUIZoom(1, 12);
        Db.UpdateLocationInfo(new LocationInfo(1, 2, 3, false));
        Db.UpdateLocationInfo(new LocationInfo(1, 3, 2, false));
        // The apostrophes in the id and in the flag name must survive writing and reading, and
        // setting a flag twice must not fail.
        Db.UpdatePlayerInfo(new PlayerInfo(false, 2, "fb'id"));
        Db.SetAppFlag("it's set");
        Db.SetAppFlag("it's set");
        Db.Close();
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, GameDbController.DataBaseName)));

        Assert.Equal(120, Db.GetMoney());
        var chapter = Db.GetChapterInfo(1);
        Assert.Equal(4, chapter.LastPlayedLevelId);
        Assert.Equal(12, chapter.GUIZoom);
        // Chapter suns are 3 + 2 from levels 2 and 3, and levels 1 to 3 make up the three unlocked
        // records.
        Assert.Equal(5, Db.GetChapterSunsCount(1));
        Assert.Equal(3, Db.GetUnlockedLocationsInfos(1).Count);
        Assert.Equal(3, Db.GetUnlockedLocationsInfos().Count);
        Assert.False(Db.GetPlayerInfo().SoundIsEnabled);
        Assert.Equal("fb'id", Db.GetPlayerInfo().FacebookId);
        Assert.True(Db.IsAppFlagSet("it's set"));
        Assert.False(Db.IsAppFlagSet("other"));
    }

    [Fact]
    public void Location_updates_keep_the_best_suns_and_a_shown_unlock()
    {
        Db.UpdateLocationInfo(new LocationInfo(1, 2, 4, true));
        // A later update with fewer suns and the unlock not shown keeps 4 suns and the shown flag;
        // a chapter with no rows sums to 0.
        Db.UpdateLocationInfo(new LocationInfo(1, 2, 1, false));

        var info = Db.GetLocationInfo(1, 2);
        Assert.Equal(4, info.SunsCount);
        Assert.True(info.UnlockShowed);
        Assert.Equal(0, Db.GetChapterSunsCount(2));
    }

    [Fact]
    public void Player_update_with_a_null_id_keeps_the_stored_id()
    {
        Db.UpdatePlayerInfo(new PlayerInfo(true, 1, "id-1"));
        // A null Facebook id leaves the stored id in place, while the other fields are replaced.
        Db.UpdatePlayerInfo(new PlayerInfo(false, 2, null));

        Assert.Equal("id-1", Db.GetPlayerInfo().FacebookId);
        Assert.Equal(2, Db.GetPlayerInfo().CurentChapterIndex);
    }

    /// <summary>
    /// Writes the version through its own DbAccess connection, opened and closed here.
    /// </summary>
    private static void StampVersion(int version)
    {
        var db = new DbAccess();
        db.OpenDB(GameDbController.DataBaseName);
        db.Update(GameDbController.VersionTableName, new[] { GameDbController.VersionTableFields.Version }, new[] { version.ToString() });
        db.CloseSqlConnection();
    }

    [Fact]
    public void An_old_version_is_upgraded_in_a_release_build_and_wiped_in_a_debug_build()
    {
        Db.UpdateMoney(70);
        Db.UpdateLocationInfo(new LocationInfo(1, 2, 3, true));
        Db.Close();
        StampVersion(1);

        // In a release build, the version is raised and level progress is kept.
        Assert.Equal(GameDbController.CurrentDatabaseVersion, Db.DBVersion());
        Assert.NotNull(Db.GetLocationInfo(1, 2));
        Db.Close();

        StampVersion(1);
        // In a debug build, the old save is brought to the current version with location progress
        // wiped and reseeded, while money stays.
        EngineHost.IsDebugBuild = true;
        Assert.Equal(GameDbController.CurrentDatabaseVersion, Db.DBVersion());
        Assert.Null(Db.GetLocationInfo(1, 2));
        Assert.NotNull(Db.GetLocationInfo(1, 1));
        Assert.Equal(70, Db.GetMoney());
    }

    [Fact]
    public void ReinitDB_drops_progress_and_keeps_the_player_only_when_low()
    {
        Db.UpdatePlayerInfo(new PlayerInfo(false, 2, "id"));
        Db.UpdateLocationInfo(new LocationInfo(1, 2, 3, true));
        Db.SetAppFlag("flag");
        Db.UpdateMoney(9);

        // With true, the stored sound setting and the money of 9 stay while locations and flags
        // go. With false, the player is reset and level 1 is reseeded.
        Db.ReinitDB(true);
        Assert.False(Db.GetPlayerInfo().SoundIsEnabled);
        Assert.Null(Db.GetLocationInfo(1, 2));
        Assert.False(Db.IsAppFlagSet("flag"));
        Assert.Equal(9, Db.GetMoney());

        Db.ReinitDB(false);
        Assert.True(Db.GetPlayerInfo().SoundIsEnabled);
        Assert.NotNull(Db.GetLocationInfo(1, 1));
    }

    [Fact]
    public void Specific_inserts_bind_every_value_and_a_sum_over_no_rows_is_zero()
    {
        var db = new DbAccess();
        db.OpenDB("helpers.db");
        db.SafeCreateTable("items", new[] { "name", "count" }, new[] { "TEXT", "INTEGER" });
        // Columns arrive in different orders, so each value must follow its column name. The sum
        // is 3 + 4 = 7, a filter matching no row sums to 0, and count = 3 selects the quoted name.
        db.InsertIntoSpecific("items", new[] { "name", "count" }, new[] { "it's", "3" });
        db.InsertIntoSpecific("items", new[] { "count", "name" }, new[] { "4", "b" });
        Assert.Equal(7, db.Sum("items", "count", null));
        Assert.Equal(0, db.Sum("items", "count", "name='none'"));
        var reader = db.SelectWhere("items", new[] { "name" }, new[] { "count" }, new[] { "=" }, new[] { "3" });
        Assert.True(reader.Read());
        Assert.Equal("it's", reader.GetString(0));
        reader.Close();
        db.CloseSqlConnection();
    }
}
