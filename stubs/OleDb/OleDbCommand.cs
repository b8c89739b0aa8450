// Stand-in for the Access (Jet) engine, which can't run here: System.Data.OleDb's command, with
// only the members AccessDataProvider calls. It hands the SQL to SQLite after translating what Jet
// accepts and SQLite does not: TOP n, @@IDENTITY, Left() and Right(), #date# literals, a string literal joined with +,
// and the ? and @name markers that OleDb binds by position. Text holding a date as DateTime's
// ToString() writes it is stored as a date, as Jet does, so dates read back and sort as dates.
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType { Boolean, Integer, VarBinary, VarWChar }

    public sealed class OleDbParameter
    {
        internal string Name;
        public object Value { get; set; }

        public OleDbParameter() { }

        public OleDbParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }

    public sealed class OleDbParameterCollection
    {
        internal readonly List<OleDbParameter> Items = new List<OleDbParameter>();

        public OleDbParameter Add(string parameterName, OleDbType oleDbType, int size, string sourceColumn)
        {
            OleDbParameter p = new OleDbParameter();
            p.Name = parameterName;
            Items.Add(p);
            return p;
        }

        public int Add(object value)
        {
            Items.Add((OleDbParameter)value);
            return Items.Count - 1;
        }

        public OleDbParameter this[string parameterName]
        {
            get { return Items.Find(p => p.Name == parameterName); }
        }

        public void Clear() { Items.Clear(); }
    }

    public sealed class OleDbCommand
    {
        static readonly Regex Top = new Regex(@"^\s*select\s+top\s+(\d+)\s", RegexOptions.IgnoreCase);

        public OleDbCommand() { CommandText = string.Empty; }

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public OleDbConnection Connection { get; set; }
        public OleDbTransaction Transaction { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = Translate()) return cmd.ExecuteNonQuery();
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(Translate().ExecuteReader());
        }

        public object ExecuteScalar()
        {
            using (SqliteCommand cmd = Translate()) return OleDbDataReader.JetValue(cmd.ExecuteScalar());
        }

        SqliteCommand Translate()
        {
            string sql = Regex.Replace(CommandText, "@@identity", "last_insert_rowid()", RegexOptions.IgnoreCase);
            // Left and Right are join keywords in SQLite; their functions go by other names.
            sql = Regex.Replace(sql, @"\b(left|right)\s*\(", "jet_$1(", RegexOptions.IgnoreCase);
            Match top = Top.Match(sql);
            if (top.Success)
                sql = sql.Substring(0, top.Index) + "SELECT " + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            SqliteCommand cmd = new SqliteCommand(Connection.Inner);
            if (Transaction != null) cmd.Transaction = Transaction.Inner;
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                int end = i;
                if (c == '\'')
                {
                    end = sql.IndexOf('\'', i + 1);
                    while (end + 1 < sql.Length && sql[end + 1] == '\'') end = sql.IndexOf('\'', end + 2);
                    s.Append(sql, i, end - i + 1);
                    // Jet joins text with +, SQLite with ||.
                    int next = end + 1;
                    while (next < sql.Length && char.IsWhiteSpace(sql[next])) next++;
                    if (next < sql.Length && sql[next] == '+') { s.Append("||"); end = next; }
                }
                else if (c == '#')
                {
                    end = sql.IndexOf('#', i + 1);
                    s.Append('\'').Append(DateTime.Parse(sql.Substring(i + 1, end - i - 1)).ToString("yyyy-MM-dd HH:mm:ss")).Append('\'');
                }
                else if (c == '?' || c == '@')
                {
                    while (c == '@' && end + 1 < sql.Length && char.IsLetterOrDigit(sql[end + 1])) end++;
                    string name = "@p" + cmd.Parameters.Count;
                    cmd.Parameters.AddWithValue(name, JetParameter(Parameters.Items[cmd.Parameters.Count].Value));
                    s.Append(name);
                }
                else s.Append(c);
                i = end;
            }
            cmd.CommandText = s.ToString();
            return cmd;
        }

        static object JetParameter(object value)
        {
            DateTime date;
            if (value is Enum) return Convert.ToInt32(value);
            if (value is string && DateTime.TryParseExact((string)value, "G", CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                return date;
            return value ?? DBNull.Value;
        }
    }
}
