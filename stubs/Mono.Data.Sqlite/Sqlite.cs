// Stand-in for Mono.Data.Sqlite: hands on to Microsoft.Data.Sqlite, which does the work, under the
// names the game uses.
using System;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection
    {
        private const string UriPrefix = "URI=file:";
        private readonly Microsoft.Data.Sqlite.SqliteConnection _connection;

        /// <summary>
        /// Takes the "URI=file:PATH" form.
        /// </summary>
        public SqliteConnection(string connectionString)
        {
            var path = connectionString.StartsWith(UriPrefix) ? connectionString.Substring(UriPrefix.Length) : connectionString;
            _connection = new Microsoft.Data.Sqlite.SqliteConnection(new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
        }

        public void Open() { _connection.Open(); }
        public void Close() { _connection.Close(); }
        public SqliteCommand CreateCommand() { return new SqliteCommand(_connection.CreateCommand()); }
    }

    public class SqliteCommand : IDisposable
    {
        private readonly Microsoft.Data.Sqlite.SqliteCommand _command;

        internal SqliteCommand(Microsoft.Data.Sqlite.SqliteCommand command) { _command = command; }

        public string CommandText
        {
            get { return _command.CommandText; }
            set { _command.CommandText = value; }
        }

        public Microsoft.Data.Sqlite.SqliteParameterCollection Parameters { get { return _command.Parameters; } }

        public SqliteDataReader ExecuteReader() { return new SqliteDataReader(_command.ExecuteReader()); }
        public int ExecuteNonQuery() { return _command.ExecuteNonQuery(); }
        public void Dispose() { _command.Dispose(); }
    }

    public class SqliteParameter : Microsoft.Data.Sqlite.SqliteParameter
    {
        public SqliteParameter(string name, object value) : base(name, value) { }
    }

    public class SqliteDataReader
    {
        private readonly Microsoft.Data.Sqlite.SqliteDataReader _reader;

        internal SqliteDataReader(Microsoft.Data.Sqlite.SqliteDataReader reader) { _reader = reader; }

        public bool Read() { return _reader.Read(); }
        public int GetInt32(int i) { return _reader.GetInt32(i); }
        public bool IsDBNull(int i) { return _reader.IsDBNull(i); }
        public bool GetBoolean(int i) { return _reader.GetBoolean(i); }
        public string GetString(int i) { return _reader.GetString(i); }
        public void Close() { _reader.Close(); }
    }

    /// <summary>
    /// Errors from the wrapped Microsoft.Data.Sqlite calls throw
    /// Microsoft.Data.Sqlite.SqliteException in this stub, and this class does not derive from it.
    /// A catch of this type misses them, unlike real Mono.Data.Sqlite, which throws this type.
    /// </summary>
    public class SqliteException : Exception
    {
        public SqliteException(string message) : base(message) { }
    }
}
