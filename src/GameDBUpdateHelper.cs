/*
 * Brings the SQLite schema from a stored version up to GameDbController.CurrentDatabaseVersion one
 * step at a time, or in debug wipes tables. Each step calls a DBSchemeUpdater method found by
 * name, then writes that step's number to the Version table.
 */
using UnityEngine;

public static class GameDBUpdateHelper
{
    public static void ClearDBDebug(DbAccess db)
    {
        db.Execute("DROP TABLE IF EXISTS " + GameDbController.LocationsTableName);
        db.Execute("DROP TABLE IF EXISTS " + GameDbController.PlayerTableName);
        db.Execute("DROP TABLE IF EXISTS " + GameDbController.AppFlagsTableName);
        Caching.CleanCache();
    }

    public static void UpdateDBScheme(int currentVersion, DbAccess db)
    {
        if (currentVersion == GameDbController.CurrentDatabaseVersion)
            return;

        DBSchemeUpdater updater = new DBSchemeUpdater(db);
        // Runs every version after the stored one, up to the current one; from version 1, only
        // UpdateDBSchemeToVersion2 runs.
        for (int i = currentVersion + 1; i <= GameDbController.CurrentDatabaseVersion; ++i)
        {

            UpdateDBSchemeToVersion(updater, db, i);
        }
    }

    static void UpdateDBSchemeToVersion(DBSchemeUpdater updater, DbAccess db, int version)
    {
        // Looks up the step by name, so each version number needs a public method named
        // UpdateDBSchemeToVersion plus that number.
        typeof(DBSchemeUpdater).GetMethod("UpdateDBSchemeToVersion" + version).Invoke(updater, null);
        // Written after each step, so if a later step throws, the stored version marks the last
        // completed one.
        db.Update(GameDbController.VersionTableName,
            new string[] {
                    GameDbController.VersionTableFields.Version,
            },
            new string[] {
                    version.ToString(),
            },
            null);
    }

    class DBSchemeUpdater
    {
        DbAccess _db;

        public DBSchemeUpdater(DbAccess db)
        {
            this._db = db;
        }

        public void UpdateDBSchemeToVersion2()
        {
        }
    }
}
