// Stand-in for Windows' OLE DB with the Access (Jet) engine, which this machine lacks.
// Only the members that Common's PageQueryDao, AccessDBUtil and AccessPageUtil call; the work is
// done by Microsoft.Data.Sqlite: the Data Source file is a SQLite database, made from the .sql file
// of the same name beside it when it does not exist yet.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        Integer = 3,
        Date = 7,
        VarChar = 200
    }

    public class OleDbParameter
    {
        // The name and type go unused: parameters are bound by position, SQLite takes the value's type.
        public OleDbParameter(string name, OleDbType dataType)
        {
        }
        public object Value { get; set; }
    }

    public class OleDbConnection : IDisposable
    {
        private readonly string file;
        internal readonly SqliteConnection Sqlite;

        public OleDbConnection(string connectionString)
        {
            file = Regex.Match(connectionString, "Data Source=([^;]+)").Groups[1].Value;
            Sqlite = new SqliteConnection("Data Source=" + file);
        }
        public void Open()
        {
            bool created = !File.Exists(file);
            Sqlite.Open();
            if (created)
            {
                // Jet's autonumber type is SQLite's integer primary key.
                string schema = File.ReadAllText(Path.ChangeExtension(file, ".sql"));
                new OleDbCommand(Regex.Replace(schema, @"\bcounter\b", "integer", RegexOptions.IgnoreCase), this).ExecuteNonQuery();
            }
        }
        public void Dispose()
        {
            Sqlite.Dispose();
        }
    }

    public class OleDbCommand
    {
        private readonly SqliteCommand command;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            int marker = 0;
            // Jet's "select top N ..." is SQLite's "select ... limit N"; ? markers become @p0, @p1, ...
            string sql = Regex.Replace(cmdText, @"select top (\d+) ([^();]*)", "select $2 limit $1", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\?", m => "@p" + marker++).Replace("@@IDENTITY", "last_insert_rowid()");
            command = connection.Sqlite.CreateCommand();
            command.CommandText = sql;
        }
        public List<OleDbParameter> Parameters { get; } = new List<OleDbParameter>();

        // OLE DB binds by position, in the order the parameters were added, whatever their names.
        private SqliteCommand Bind()
        {
            command.Parameters.Clear();
            for (int i = 0; i < Parameters.Count; i++)
                command.Parameters.AddWithValue("@p" + i, Parameters[i].Value ?? DBNull.Value);
            return command;
        }
        public int ExecuteNonQuery()
        {
            return Bind().ExecuteNonQuery();
        }
        public object ExecuteScalar()
        {
            return Bind().ExecuteScalar();
        }
        public DbDataReader ExecuteReader()
        {
            return Bind().ExecuteReader();
        }
    }
}
