// Stand-in for the Access (Jet) engine, which can't run here: System.Data.OleDb's connection,
// compiled into AccessDataProvider, holds a SQLite connection (Mono.Data.Sqlite) to the file named
// by "Data Source" and creates that file from access.sql when it does not exist yet.
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : DbConnection
    {
        internal readonly SqliteConnection Inner;
        readonly string file;

        static OleDbConnection()
        {
            SqliteFunction.RegisterFunction(typeof(JetNow));
            SqliteFunction.RegisterFunction(typeof(JetLen));
            SqliteFunction.RegisterFunction(typeof(JetLeft));
            SqliteFunction.RegisterFunction(typeof(JetRight));
        }

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder b = new DbConnectionStringBuilder();
            b.ConnectionString = connectionString;
            // A relative file is the application's, as the site's App_Data would be.
            file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (string)b["Data Source"]);
            Inner = new SqliteConnection("Data Source=" + file);
        }

        /// <summary>
        /// A missing database file is created here and filled from the embedded access.sql script,
        /// whereas the real OleDb connection to Jet fails when the file does not exist.
        /// </summary>
        public override void Open()
        {
            bool create = !File.Exists(file);
            Inner.Open();
            if (!create) return;
            using (StreamReader r = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("access.sql")))
            using (SqliteCommand cmd = new SqliteCommand(r.ReadToEnd(), Inner))
                cmd.ExecuteNonQuery();
        }

        public override void Close() { Inner.Close(); }
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
        /// <summary>
        /// Returns the SQLite string "Data Source=" plus the full path, not the string passed to
        /// the constructor as the real OleDbConnection would return.
        /// </summary>
        public override string ConnectionString { get { return Inner.ConnectionString; } set { Inner.ConnectionString = value; } }
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return file; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Inner.BeginTransaction(isolationLevel); }
        public new OleDbTransaction BeginTransaction() { return new OleDbTransaction { Connection = this, Inner = Inner.BeginTransaction() }; }
        protected override DbCommand CreateDbCommand() { return Inner.CreateCommand(); }
    }

    /// <summary>A transaction of the connection's SQLite transaction.</summary>
    public sealed class OleDbTransaction
    {
        internal SqliteTransaction Inner;
        public OleDbConnection Connection { get; internal set; }
        public void Commit() { Inner.Commit(); }
        public void Rollback() { Inner.Rollback(); }
    }

    // The Jet functions the provider's SQL calls, which SQLite lacks.
    [SqliteFunction(Name = "now", Arguments = 0, FuncType = FunctionType.Scalar)]
    sealed class JetNow : SqliteFunction
    {
        public override object Invoke(object[] args) { return DateTime.Now; }
    }

    [SqliteFunction(Name = "len", Arguments = 1, FuncType = FunctionType.Scalar)]
    sealed class JetLen : SqliteFunction
    {
        /// <summary>
        /// Null arrives as DBNull and gives 0 here, whereas Jet's Len(Null) gives Null.
        /// </summary>
        public override object Invoke(object[] args) { return Convert.ToString(args[0]).Length; }
    }

    [SqliteFunction(Name = "jet_left", Arguments = 2, FuncType = FunctionType.Scalar)]
    sealed class JetLeft : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            string s = Convert.ToString(args[0]);
            return s.Substring(0, Math.Min(s.Length, Convert.ToInt32(args[1])));
        }
    }

    [SqliteFunction(Name = "jet_right", Arguments = 2, FuncType = FunctionType.Scalar)]
    sealed class JetRight : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            string s = Convert.ToString(args[0]);
            return s.Substring(s.Length - Math.Min(s.Length, Convert.ToInt32(args[1])));
        }
    }
}
