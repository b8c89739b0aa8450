// Stand-in for the Access (Jet) engine, which can't run here: System.Data.OleDb's data reader and
// data adapter over a SQLite reader. Values come in the CLR types Jet gives through OleDb: SQLite's
// 64-bit integers (row ids, counts, sums) as Int32.
using System.Collections;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbDataReader : DbDataReader
    {
        readonly SqliteDataReader inner;

        internal OleDbDataReader(SqliteDataReader inner) { this.inner = inner; }

        internal static object JetValue(object value)
        {
            return value is long ? (object)Convert.ToInt32(value) : value;
        }

        public override object GetValue(int ordinal) { return JetValue(inner.GetValue(ordinal)); }
        public override Type GetFieldType(int ordinal) { Type t = inner.GetFieldType(ordinal); return t == typeof(long) ? typeof(int) : t; }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override bool Read() { return inner.Read(); }
        public override void Close() { inner.Close(); }
        public override bool NextResult() { return inner.NextResult(); }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }
        public override int Depth { get { return inner.Depth; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
        public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal)); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
    }

    public sealed class OleDbDataAdapter
    {
        public OleDbCommand SelectCommand { get; set; }

        public int Fill(DataSet dataSet)
        {
            // Unlike the real adapter, which fills a table named "Table", this stub adds a table
            // with the DataTableCollection default name, such as "Table1".
            return Fill(dataSet.Tables.Add());
        }

        public int Fill(DataTable dataTable)
        {
            bool open = SelectCommand.Connection.State == ConnectionState.Open;
            if (!open) SelectCommand.Connection.Open();
            try
            {
                using (OleDbDataReader dr = SelectCommand.ExecuteReader())
                {
                    // This stub adds the columns on every call, so filling a table that already
                    // has these columns throws a DuplicateNameException. The real adapter matches
                    // existing columns and appends the rows.
                    for (int i = 0; i < dr.FieldCount; i++) dataTable.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                    object[] values = new object[dr.FieldCount];
                    while (dr.Read())
                    {
                        dr.GetValues(values);
                        dataTable.Rows.Add(values);
                    }
                }
            }
            finally
            {
                if (!open) SelectCommand.Connection.Close();
            }
            return dataTable.Rows.Count;
        }
    }
}
