using System.Collections.Generic;
using System.Security.Cryptography;

using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Holds one connection and the last command created. Table names, column names, operators and
/// where-conditions go into the SQL text as given; only values in the insert, update and
/// SelectWhere calls are bound as parameters.
/// </summary>
public class DbAccess 
{
    SqliteConnection _dbConnection;
    SqliteCommand _dbCommand;

    public DbAccess() { }

    //Open database
    public void OpenDB(string path) {
        // The path is relative to Application.persistentDataPath.
        string connectionString = "URI=file:" + Application.persistentDataPath + "/" + path;
        _dbConnection = new SqliteConnection(connectionString);
        _dbConnection.Open();
    }

    //Close database connection
    public void CloseSqlConnection () {
        // Earlier commands were disposed as each query replaced _dbCommand; this is the last one.
        if (_dbCommand != null) _dbCommand.Dispose();
        _dbCommand = null;
        if (_dbConnection != null) _dbConnection.Close();
        _dbConnection = null;
    }

    // execute the given query and return the result as dataReader
    // (call CloseSql() after using the reader!)
    public SqliteDataReader ExecuteQuery(string sqlQuery) {
        if (_dbCommand != null) _dbCommand.Dispose();
        _dbCommand = _dbConnection.CreateCommand();
        _dbCommand.CommandText = sqlQuery;
        return _dbCommand.ExecuteReader();
    }

    // execute the query
    public void Execute(string sqlQuery) {
        if (_dbCommand != null) _dbCommand.Dispose();
        _dbCommand = _dbConnection.CreateCommand();
        _dbCommand.CommandText = sqlQuery;
        _dbCommand.ExecuteNonQuery();
    }

    // create a command whose @p0, @p1, ... placeholders are bound to the given values
    private SqliteCommand CreateCommand(string sqlQuery, List<string> parameters) {
        if (_dbCommand != null) _dbCommand.Dispose();
        _dbCommand = _dbConnection.CreateCommand();
        _dbCommand.CommandText = sqlQuery;
        for (int i = 0; i < parameters.Count; i++) {
            // Names match the @pN placeholders by list position, starting at @p0.
            _dbCommand.Parameters.Add(new SqliteParameter("@p" + i, parameters[i]));
        }
        return _dbCommand;
    }

    private SqliteDataReader ExecuteQuery(string sqlQuery, List<string> parameters) {
        return CreateCommand(sqlQuery, parameters).ExecuteReader();
    }

    private void Execute(string sqlQuery, List<string> parameters) {
        CreateCommand(sqlQuery, parameters).ExecuteNonQuery();
    }

    // execute the query returning all results
    public SqliteDataReader ReadFullTable(string tableName) {
        string query = "SELECT * FROM " + tableName;
        return ExecuteQuery(query);
    }

    // execute the query returning all results ordering it by the given column name
    public SqliteDataReader ReadFullTableOrderedBy(string tableName, string columnName) {
        string query = "SELECT * FROM " + tableName + " ORDER BY " + columnName;
        return ExecuteQuery(query);
    }

    // execute the query inserting the given values into the table specified by all columns
    public void InsertInto(string tableName, string[] values) {
        string query = "INSERT INTO " + tableName + " VALUES (";
        List<string> parameters = new List<string>();

        for (int i = 0; i < values.Length; i++) {
            if (i > 0) {
                query += ", ";
            }
            // Null values become a literal NULL and take no parameter, so numbering counts only
            // non-null values. Example: {"a", null, "b"} gives VALUES (@p0, NULL, @p1).
            if (values[i] != null) {
                query = query + "@p" + parameters.Count;
                parameters.Add(values[i]);
            }
            else
                query = query + "NULL";
        }

        query += ")";
        Execute(query, parameters);
    }

    // execute the query inserting the given values into the table specified by explicit columns names
    public void InsertIntoSpecific(string tableName, string[] cols, string[] values) {
        if (cols.Length != values.Length) {
            throw new SqliteException("columns.Length != values.Length");
        }

        string query = "INSERT INTO " + tableName + "(";
        for (int i = 0; i < cols.Length; i++) {
            if (i > 0) {
                query += ", ";
            }
            query += cols[i];
        }

        // Every value is bound from @p0. Example: cols {id, name, score} and values {"5", "x", "7"}
        // give VALUES (@p0, @p1, @p2).
        query = query + ") VALUES (";
        List<string> parameters = new List<string>();

        for (int i = 0; i < values.Length; i++) {
            if (i > 0) {
                query += ", ";
            }
            query = query + "@p" + parameters.Count;
            // Null values here are stored as empty strings, not NULL as in InsertInto.
            parameters.Add(values[i] ?? string.Empty);
        }

        query += ")";
        Execute(query, parameters);
    }

    // execute the query updating values in the specified table by the specified col to the specified where condition
    public void Update(string tableName, string[] cols, string[] values, string whereCondition = null) {
        if (cols.Length != values.Length) {
            throw new SqliteException("columns.Length != values.Length");
        }

        string query = "UPDATE " + tableName + " SET ";
        List<string> parameters = new List<string>();

        for (int i = 0; i < cols.Length; i++) {
            if (i > 0) {
                query += ", ";
            }
            query = query + cols[i] + "=@p" + parameters.Count;
            // Null values are stored as empty strings, not NULL.
            parameters.Add(values[i] ?? string.Empty);
        }
        // Without a condition, every row is updated.
        if (whereCondition != null) {
            query = query + " WHERE " + whereCondition;
        }
        query += ";";

        Execute(query, parameters);
    }

    // delete all contents of the given table
    public void DeleteContents(string tableName) {
        string query = "DELETE FROM " + tableName;
        Execute(query);
    }

    // delete contents of the given table with the specified condition
    public void DeleteWhere(string tableName, string whereCondition) {
        string query = "DELETE FROM " + tableName + " WHERE " + whereCondition;
        Execute(query);
    }

    // create table given the table name, the specified columns, and the specified column types
    public void SafeCreateTable(string name, string[] col, string[] colType) {
        if (col.Length != colType.Length) {
            throw new SqliteException("columns.Length != colType.Length");
        }

        // If the table exists, it is left as is even when its columns differ.
        string query = "CREATE TABLE IF NOT EXISTS " + name + " (";
        for (int i = 0; i < col.Length; i++) {
            if (i > 0) {
                query += ", ";
            }
            query = query + col[i] + " " + colType[i];
        }
        query += ")";
        Execute(query);
    }

    // select all fields that match a given condition
    public SqliteDataReader SelectAllWhere(string tableName, string whereCondition = null) {
        string query =  "SELECT * FROM " + tableName + (whereCondition != null ? " WHERE " + whereCondition: string.Empty);
        return ExecuteQuery(query);
    }

    // query the database returning given parameters that match the specified condition
    public SqliteDataReader SelectWhere(string tableName, string[] items, string[] col, string[] operation, string[] values) {
        if (col.Length != operation.Length || operation.Length != values.Length) {
            throw new SqliteException("col.Length != operation.Length != values.Length");
        }

        // items and col each need at least one entry.
        string query = "SELECT " + items[0];

        for (int i = 1; i < items.Length; i++) {
            query = query + ", " + items[i];
        }

        List<string> parameters = new List<string>();
        // Each operator string sits between its column and placeholder. Example: col {"a", "b"},
        // operation {"=", ">"} gives WHERE a=@p0  AND b>@p1.
        query = query + " FROM " + tableName + " WHERE " + col[0] + operation[0] + "@p0 ";
        parameters.Add(values[0] ?? string.Empty);

        for (int i = 1; i < col.Length; i++) {
            query = query + " AND " + col[i] + operation[i] + "@p" + parameters.Count + " ";
            parameters.Add(values[i] ?? string.Empty);
        }
        return ExecuteQuery(query, parameters);
    }

    /// <summary>
    /// Calculates summary of the given column in specified table in the database
    /// </summary>
    /// <param name="tableName">Table to select from</param>
    /// <param name="columnName">Column whose value need to be summed</param>
    /// <param name="whereCondition">Where condition</param>
    /// <returns>Summary of column</returns>
    public int Sum(string tableName, string columnName, string whereCondition) {
        string query = "SELECT SUM(" + columnName + ") FROM " + tableName;
        if (whereCondition != null) {
            query += " WHERE " + whereCondition;
        }
        query += ";";
        SqliteDataReader reader = ExecuteQuery(query);
        // An aggregate without GROUP BY returns one row, and SUM over no matching rows gives NULL,
        // read as 0.
        int result = reader.Read() && !reader.IsDBNull(0) ? reader.GetInt32(0) : 0;
        reader.Close();
        return result;
    }

    /// <summary>
    /// Gets number of records in given table
    /// </summary>
    /// <param name="tableName">Table name</param>
    /// <returns>Number of records in table</returns>
    public int RecordsCount(string tableName) {
        return RecordsCount(tableName, null);
    }

    /// <summary>
    /// Gets number of records in given table correspond to passed where condition
    /// </summary>
    /// <param name="tableName">Table name</param>
    /// <param name="whereCondition">Where condition</param>
    /// <returns>Number of records in table</returns>
    public int RecordsCount(string tableName, string whereCondition) {
        // The alias names the table, not the count column; the count is read by index 0.
        string query = "SELECT COUNT(*) FROM " + tableName + " AS Count";

        if (whereCondition != null) {
            query += " WHERE " + whereCondition;
        }

        query += ";";

        SqliteDataReader reader = ExecuteQuery(query);

        int result = reader.Read() ? reader.GetInt32(0) : 0;
        reader.Close();
        return result;
    }
}
