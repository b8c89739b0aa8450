/*
 * Stores and reads the site's members, blogs, forum, files, folders, links and download keys in a
 * Jet database through OleDb. Most methods build a new OleDbConnection from the stored connection
 * string, run one or more statements on a single reused command, and dispose the connection in a
 * using or finally block. The shared state is the connection string plus an optional transaction:
 * after BeginTrans, ExeSql, GetDataSet and GetDataTable, and the helpers built on them, run on the
 * transaction's open connection until CommitTrans or RollbackTrans. Parameterised statements bind
 * by position, through SetParameters or explicit Parameters.Add calls, while other statements
 * format values into the SQL text after quoting them with SqlText or Utils.SqlInput. Paged reads
 * either collect every matching ID and slice it in memory, or stream rows through ReadPage, which
 * counts all rows but keeps one page.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Spaces;

using Spaces.BBS;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using Spaces.Data;
namespace Spaces.Data
{
    /// <summary>
    /// Apart from a transaction begun by BeginTrans, an instance holds no open connection between
    /// calls, so no setup is needed after construction.
    /// </summary>
    public class AccessDataProvider:  ISpacesData
    {
        /// <summary>
        /// True from BeginTrans until CommitTrans or RollbackTrans; ExeSql, the identity overload
        /// of ExeSql, GetDataSet and GetDataTable read it to choose which connection their command
        /// runs on.
        /// </summary>
        private bool isTransaction = false;
        /// <summary>
        /// The OleDb connection string given to the constructor; GetOleDbConnection builds every
        /// new connection from it.
        /// </summary>
        string connection;
        #region Constructor
        // ============================================================
        public AccessDataProvider(string databaseOwner, string connectionString)
        {
            // Nothing is opened here, so a malformed string is noticed only when
            // GetOleDbConnection first builds a connection.
            this.connection = connectionString;
        }

        /// <summary>
        /// Each read returns a new, unopened connection that the caller owns and must dispose; it
        /// is never the transaction's connection, even while one is active.
        /// </summary>
        public virtual IDbConnection Connection
        {
            get
            {
                // A new object on every call, so two reads of this property give two separate
                // connections.
                return this.GetOleDbConnection();
            }
        }

        // The transaction keeps its own open connection, which the statements below use until
        // it is committed or rolled back.
        public virtual void BeginTrans()
        {
            // This connection is opened here and stays open, reachable through _trans.Connection,
            // until CommitTrans or RollbackTrans disposes it.
            OleDbConnection cnn = GetOleDbConnection();
            cnn.Open();
            _trans = cnn.BeginTransaction();
            // Set last, so if Open or BeginTransaction throws, the flag stays false and later
            // statements keep using their own connections.
            isTransaction = true;
        }
        /// <summary>
        /// Needs a prior BeginTrans; without one _trans is null and Commit throws
        /// NullReferenceException.
        /// </summary>
        public virtual void CommitTrans()
        {
            // Makes permanent every statement that ExeSql, GetDataSet or GetDataTable ran since
            // BeginTrans; methods that open their own connection were never part of it.
            _trans.Commit();
            // Disposing closes the transaction's connection, so the next BeginTrans builds and
            // opens a new one.
            _trans.Connection.Dispose();
            // Cleared so the next calls go back to opening a connection per statement.
            isTransaction = false;
        }
        /// <summary>
        /// Needs a prior BeginTrans, like CommitTrans; undoes only the statements that ran on the
        /// transaction's connection.
        /// </summary>
        public virtual void RollbackTrans()
        {
            // Statements run by methods that open their own connection stay applied after this
            // rollback.
            _trans.Rollback();
            _trans.Connection.Dispose();
            // Cleared after the rollback so later statements run on their own connections again.
            isTransaction = false;
        }
        // ============================================================
        public void ExeSql(string sql)
        {
            // A connection is built even inside a transaction so the finally block always has one
            // to dispose; in that case it is never opened.
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                // In a transaction the statement runs on the transaction's connection instead.
                if (!isTransaction) cnn.Open();
                // One command per call; its connection is switched below when a transaction is
                // active.
                OleDbCommand cmd = new OleDbCommand();
                cmd.Connection = cnn;
                // OleDb requires a command on a connection with a pending local transaction to
                // carry that transaction, so both Connection and Transaction are set.
                if (isTransaction)
                {
                    cmd.Connection = _trans.Connection;
                    cmd.Transaction = _trans;
                }
                cmd.CommandText = sql;
                // Errors propagate to the caller here, unlike the identity overload below, which
                // swallows them.
                cmd.ExecuteNonQuery();
            }
                        finally
            {
                // Disposes only the per-call connection; the transaction's connection stays open
                // for the next statement.
                if (cnn != null) cnn.Dispose();
            }
        }

        public int ExeSql(string sql,int a)
        {

            // -1 is returned whenever no identity is read, including when any statement in the
            // inner try throws.
            int autoinc = -1;
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
            // Outside a transaction the per-call connection is opened; inside one it stays closed
            // and only the transaction's connection is used.
            if (!isTransaction) cnn.Open();
            OleDbCommand cmd = new OleDbCommand();
            cmd.Connection = cnn;
            if (isTransaction)
            {
                cmd.Connection = _trans.Connection;
                cmd.Transaction = _trans;
            }
            // Jet runs one statement a command, so the identity is asked for after the insert.
            cmd.CommandText = sql;
            // Errors from the insert and the identity read are caught and dropped, so a failed
            // insert gives -1 rather than an exception; a failure opening the connection still
            // propagates.
            try
            {
                cmd.ExecuteNonQuery();
                // Jet keeps @@identity per connection, so the query must run on the same command
                // and connection as the insert, which inside a transaction is the transaction's
                // connection.
                cmd.CommandText = "select @@identity as 'identity'";
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        // The value goes through its text form, e.g. 42 becomes "42" and then 42;
                        // a DBNull becomes "" and Int32.Parse throws, which the empty catch turns
                        // into -1.
                        autoinc = Int32.Parse(dr[0].ToString());
                    }
                }
            }
            catch
            {
            }
            }
            finally
            {
                // Only the per-call connection is disposed; the transaction's connection is left
                // open.
                if (cnn != null) cnn.Dispose();
            }
            // Either the parsed identity or the initial -1.
            return autoinc;
        }
        /// <summary>
        /// Returns the first column of the first row as text, read through GetDataTable, so it
        /// joins an open transaction.
        /// </summary>
        public string ExeSqlScalar(string sql)
        {
            DataTable dt = null;
            try
            {
                // Any failure inside GetDataTable lands in the catch below and returns "".
                dt = GetDataTable(sql);
                if (dt.Rows.Count > 0)
                {
                    // A DBNull value becomes "" through ToString, the same as no rows.
                    string value = dt.Rows[0][0].ToString();
                    dt.Dispose();
                    return value;
                }
                else
                {
                    // No rows gives the empty string, so a caller sees the same result for no
                    // match, a DBNull value and a failed query.
                    return "";
                }
            }
            catch
            {
                return "";

            }
        }
        /// <summary>
        /// Counts the rows a query returns by loading them all into a DataTable, so the whole
        /// result is read into memory.
        /// </summary>
        public int ExeSqlRows(string sql)
        {
            DataTable dt = null;
            try
            {
                dt = GetDataTable(sql);
                // The count is taken before the table is disposed; an empty result gives 0.
                int rows = dt.Rows.Count;
                dt.Dispose();
                return rows;
            }
            catch
            {
                // -1 marks a query that threw, which a caller can tell apart from 0 rows.
                return -1;
            }
        }
        /// <summary>
        /// Fills a new DataSet from the query; GetTable, GetDataView, GetDataRow and
        /// FileKeyToFilePath build on it.
        /// </summary>
        public DataSet GetDataSet(string sql)
        {
            OleDbCommand myCommand = new OleDbCommand();
            myCommand.Connection = this.GetOleDbConnection();
            // In a transaction the command moves to the transaction's connection and carries the
            // transaction, as OleDb requires.
            if (isTransaction)
            {
                myCommand.Connection = _trans.Connection;
                myCommand.Transaction = _trans;
            }
            DataSet ds = new DataSet();
            OleDbDataAdapter ap = new OleDbDataAdapter();
            myCommand.CommandText = sql;
            ap.SelectCommand = myCommand;
            // DataAdapter.Fill opens a closed connection itself and closes it again after the
            // fill; an already open transaction connection is left open.
            ap.Fill(ds);
            return ds;
        }
        /// <summary>
        /// Same as GetDataSet but fills one DataTable; ExeSqlScalar and ExeSqlRows build on it, and
        /// it is virtual so a subclass can change every such read.
        /// </summary>
        public virtual DataTable GetDataTable(string sql)
        {
            OleDbCommand myCommand = new OleDbCommand();
            myCommand.Connection = GetOleDbConnection();
            if (isTransaction)
            {
                myCommand.Connection = _trans.Connection;
                myCommand.Transaction = _trans;
            }

            DataTable dt = new DataTable();
            OleDbDataAdapter ap = new OleDbDataAdapter();
            myCommand.CommandText = sql;
            ap.SelectCommand = myCommand;
            // As in GetDataSet, Fill opens and closes the idle connection itself, or uses the open
            // transaction connection as it is.
            ap.Fill(dt);
            return dt;

        }

        /// <summary>
        /// Runs a stored procedure on its own connection, outside any transaction, with the given
        /// SqlParameter values copied into OleDbParameters.
        /// </summary>
        public void ExeProcedure(string p_ProcedureName, SqlParameter[] p_SqlParameterArray)
        {
            OleDbCommand myCommand = new OleDbCommand();
            myCommand.CommandText = p_ProcedureName;
            myCommand.CommandType = CommandType.StoredProcedure;
            foreach (SqlParameter param in p_SqlParameterArray)
            {
                // Only name and value are copied; the OleDbParameter infers its type from the
                // value, and OleDb binds by the order in the array, not by name.
                myCommand.Parameters.Add(new OleDbParameter(param.ParameterName, param.Value));
            }
            // The connection is disposed when the using block ends, even if the procedure throws.
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                cnn.Open();
                myCommand.Connection = cnn;
                myCommand.ExecuteNonQuery();
            }
        }

        public virtual DataSet ExeProcedure(string p_ProcedureName, SqlParameter[] p_SqlParameterArray, int p_TableIndex)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// The transaction opened by BeginTrans; it is read only while isTransaction is true.
        /// </summary>
        OleDbTransaction _trans;
        /// <summary>
        /// Builds, but does not open, a connection from the stored string; each caller owns the
        /// result and disposes it.
        /// </summary>
        private OleDbConnection GetOleDbConnection()
        {
            try
            {
                return new OleDbConnection(connection);
            }
            catch
            {
                // Any constructor failure, such as a malformed connection string, is replaced by a
                // plain Exception with this message and no inner exception.
                throw new Exception("OleDb Connection String is invalid.");
            }
        }

        /// <summary>
        /// Doubles single quotes so text can sit inside a '...' SQL literal: it's becomes it''s;
        /// null gives the empty string, so a null value is written as ''.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null)
                return string.Empty;
            return value.Replace("'", "''");
        }

        //=============================================================
        // AddFileKey
        //---------------------------------------------------------
        public void AddFileKey(FileKey fk)
        {

            // Key and Account must be non-empty before anything is written; each check throws a
            // plain Exception and only the empty string is rejected.
            if (fk.Key == string.Empty)
            {
                throw new Exception("FileKey不能为空");
            }
            if (fk.Account == string.Empty)
            {
                throw new Exception("用户帐号不能为空");
            }
            // All statements run on this one connection, outside any transaction started by
            // BeginTrans.
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                cnn.Open();

                // The key is looked up first so that an existing key is left untouched and the
                // call returns without writing.
                string sql = "select [Filekey] from SelroRel_filekey where (Filekey='{0}')";
                OleDbCommand cmd = new OleDbCommand(string.Format(sql, SqlText(fk.Key)), cnn);
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        // A duplicate key returns here, and the stored account, file and limits
                        // keep their old values.
                        return;
                    }
                    else
                    {
                        // The reader is closed before the same command runs the INSERT on this
                        // connection.
                        dr.Close();
                        // EndTime goes into a Jet #...# date literal in the current culture's
                        // ToString form, and AddTime comes from Jet's Now().
                        sql = @"insert Into SelroRel_filekey([Filekey],[Account],[FileID],[DownCount],[EndTime],[AddTime]) 
		values ('{0}','{1}',{2},{3},#{4}#,Now())";
                        // Key and Account are quoted with SqlText; FileID and DownCount are
                        // numbers and go in as they are.
                        sql = string.Format(sql, SqlText(fk.Key), SqlText(fk.Account), fk.FileID, fk.DownCount, fk.EndTime.ToString());
                        cmd.CommandText = sql;
                        cmd.ExecuteNonQuery();
                    }

                }
            }
        }

        //=============================================================
        // FileKeyExists
        //--------------------------------------------------------
        public string FileKeyExists(string Account, int fileID)
        {
            // Returns the key already issued to this account for this file, or the empty string
            // when there is none; with several matches the first row read wins.
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                cnn.Open();
                // Account is quoted with SqlText and fileID is an int, so the text needs no other
                // escaping.
                string sql = string.Format("select [Filekey] from SelroRel_filekey where ([Account] = '{0}' and [FileID]={1}  )", SqlText(Account), fileID);
                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        // The cast expects text in the Filekey column; a DBNull value would throw
                        // InvalidCastException.
                        return (string)dr[0];
                    }
                }
            }
            return string.Empty;
        }

        //=============================================================
        // FileKeyToFilePath
        //---------------------------------------------------------
        public DataView FileKeyToFilePath(string FileKey)
        {
            // Uses one download of a key: while downloads remain and the key has not expired, the
            // count drops by one and the key's full row is returned; an exhausted or expired key
            // is deleted and null returned, and an unknown key also gives null.
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                cnn.Open();

                // The key is quoted with Utils.SqlInput here, not SqlText, as in the other
                // statements of this method.
                string sql = string.Format("select [DownCount],[EndTime] from SelroRel_filekey where ([FileKey]='{0}')",
                    Utils.SqlInput(FileKey));
                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    // Stays 0 when the key is missing, though that path returns null before
                    // reading it.
                    int Av = 0;
                    if (dr.Read())
                    {
                        // The casts expect an Integer DownCount and a Date EndTime; a DBNull in
                        // either throws.
                        Av = (int)dr[0];
                        DateTime t = (DateTime)dr[1];

                        // The reader is closed before the same command runs the UPDATE or DELETE.
                        dr.Close();
                        // With DownCount 1 and EndTime in the future, this call leaves 0; the next
                        // call finds Av = 0 and deletes the key. A past EndTime deletes it
                        // whatever the count.
                        if (Av > 0 && t > DateTime.Now)
                        {
                            // The decrement is done in SQL, DownCount-1, rather than writing back
                            // Av-1.
                            sql = string.Format("UPDATE [SelroRel_filekey] SET DownCount=DownCount-1 where (FileKey='{0}')",
                                Utils.SqlInput(FileKey));
                            cmd.CommandText = sql;
                            cmd.ExecuteNonQuery();

                            sql = string.Format("select * from SelroRel_filekey where (FileKey='{0}')",
                                Utils.SqlInput(FileKey));
                            // The row is read back through GetDataSet, which uses its own
                            // connection unless a transaction is active.
                            return GetDataSet(sql).Tables[0].DefaultView;
                        }
                        else
                        {
                            sql = string.Format("DELETE FROM [SelroRel_filekey] WHERE (FileKey='{0}')",
                                Utils.SqlInput(FileKey));
                            cmd.CommandText = sql;
                            cmd.ExecuteNonQuery();
                            // An exhausted or expired key is removed, so a later call for it takes
                            // the not-found branch.
                            return null;
                        }
                    }
                    else
                    {
                        // An unknown key gives null, like an exhausted one, so callers can't tell
                        // the two apart.
                        return null;
                    }
                }
            }
        }

        //=========================================================
        // 创建域名
        //=========================================================
        public bool CreateDomain(Domain d)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        //=========================================================
        // 获取某个用户的域名对象
        //=========================================================
        public Domain GetDomain(string account)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        //=============================================================
        // UpdateDomain
        // 更新二级域名信息
        //--------------------------------------------------------
        public bool UpdateDomain(Domain d)
        {
            return false;
        }

        //=============================================================
        // GetTable
        //--------------------------------------------------------
        public DataTable GetTable(string sql)
        {
            // Returns the first table of the query's DataSet, or null when it produced none; a
            // query with no matching rows still returns an empty table.
            DataSet ds = GetDataSet(sql);
            if (ds.Tables.Count > 0)
                return ds.Tables[0];
            else
                return null;
        }
        public DataView GetDataView(string sql)
        {
            // Same as GetTable but returns the table's DefaultView, so callers can sort or filter
            // without copying.
            DataSet ds = GetDataSet(sql);
            if (ds.Tables.Count > 0)
                return ds.Tables[0].DefaultView;
            else
                return null;
        }
        public DataRow GetDataRow(string sql)
        {
            // Null both when there is no table and when it has no rows, so null simply means no
            // match.
            DataSet ds = GetDataSet(sql);
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return ds.Tables[0].Rows[0];
            else
                return null;
        }

        /// <summary>
        /// Builds a Domain from the first row of dt; a null or empty table yields a Domain with
        /// default values, never null.
        /// </summary>
        public Domain FillDomain(DataTable dt)
        {

            Domain du = new Domain();
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                du.Account = GetValue(dr, "Account");
                du.Advertise = GetValue(dr, "Advertise");
                // GetValue turns DBNull into "", which Convert.ToInt32 rejects with
                // FormatException, so DomainID and Type must not be null in the row.
                du.DomainID = Convert.ToInt32(GetValue(dr, "DomainID"));
                du.RedirectURL = GetValue(dr, "RedirectURL");
                du.Title = GetValue(dr, "Title");
                // Type is stored as an int, parsed from the text GetValue returns.
                du.Type = Convert.ToInt32(GetValue(dr, "Type"));
            }
            return du;
        }

        /// <summary>
        /// Reads a column as text: DBNull gives "" through Convert.ToString, a null row gives "",
        /// and a column missing from the row throws ArgumentException from the DataRow indexer.
        /// </summary>
        public static string GetValue(DataRow dr, string Key)
        {
            if (dr != null)
                return Convert.ToString(dr[Key]);
            else
                return string.Empty;
        }

        #region ISpacesData 成员


        /// <summary>
        /// Adds an account to a forum's comma-separated Manager list once; the list is read,
        /// changed in memory and written back in a second statement.
        /// </summary>
        public void Bbs_AddManage(int forumID, string account)
        {
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                // The forum ID is bound by position through SetParameters.
                OleDbCommand cmd = new OleDbCommand("SELECT [Manager] FROM [bbs_Forums] WHERE [ID]=?", cnn);
                SetParameters(cmd, forumID);
                cnn.Open();
                // A missing forum or a null Manager becomes "" and so an empty list;
                // RemoveEmptyEntries drops blanks, so "a,,b" reads as two names.
                List<string> managers = new List<string>(Convert.ToString(cmd.ExecuteScalar()).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                // An exact, case-sensitive match, so a name already present is not added twice.
                if (managers.Contains(account)) return;
                managers.Add(account);
                cmd.CommandText = "UPDATE [bbs_Forums] SET [Manager]=? WHERE [ID]=?";
                // "a,b" plus "c" is written back as "a,b,c"; SetParameters clears the SELECT's
                // parameter and binds the list then the ID, in placeholder order.
                SetParameters(cmd, string.Join(",", managers.ToArray()), forumID);
                // For a forum ID that does not exist this UPDATE changes no row.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Records a reply and the counters that depend on it, all on one connection with no
        /// transaction, so a failure midway leaves the earlier statements applied.
        /// </summary>
        public void Bbs_AddReply(Spaces.BBS.PostItem p)
        {
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                cnn.Open();
                // Makes sure the poster has a bbs_UserConfig row so the NumReply increment below
                // finds one; the command it returns is reused for every statement.
                OleDbCommand cmd = CreateForumUser(cnn, p.Account);
                cmd.CommandText = "INSERT INTO [bbs_Reply]([TopicID], [Account], [Subject], [Content], [ReplyDate]) VALUES(?,?,?,?,?)";
                // A null Title is stored as the empty string; PublishDate becomes text through
                // SetParameters, which sends anything other than int, bool and byte[] as VarWChar.
                SetParameters(cmd, p.TopicID, p.Account, p.Title ?? string.Empty, p.Content, p.PublishDate);
                cmd.ExecuteNonQuery();
                // The topic's reply count and last-reply fields move to this reply.
                cmd.CommandText = "UPDATE [bbs_Topic] SET [ReplyCount]=[ReplyCount]+1, [LastReplyAccount]=?, [LastReplyDate]=? WHERE [ID]=?";
                SetParameters(cmd, p.Account, p.PublishDate, p.TopicID);
                cmd.ExecuteNonQuery();
                // The forum is found through the reply's topic; LastTopicID is set to the topic
                // being replied to.
                cmd.CommandText = @"UPDATE [bbs_Forums] SET [NumPosts]=[NumPosts]+1, [LastTopicID]=?, [LastAccount]=?, [LastPosted]=?
WHERE [ID] IN (SELECT [ForumID] FROM [bbs_Topic] WHERE [ID]=?)";
                // TopicID appears twice because placeholders are positional: once for LastTopicID
                // and once for the subquery.
                SetParameters(cmd, p.TopicID, p.Account, p.PublishDate, p.TopicID);
                cmd.ExecuteNonQuery();
                // This counts the reply in the poster's forum profile, the row CreateForumUser
                // ensured above.
                cmd.CommandText = "UPDATE [bbs_UserConfig] SET [NumReply]=[NumReply]+1 WHERE [Account]=?";
                SetParameters(cmd, p.Account);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates a topic and returns its new ID; the last-reply fields start as the author and
        /// publish date, so the new topic sorts by that date in Bbs_GetPostPaged.
        /// </summary>
        public int Bbs_CreateTopic(Spaces.BBS.Topic t)
        {
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                cnn.Open();
                // The poster's forum profile is created first, so the NumTopics increment below
                // has a row.
                OleDbCommand cmd = CreateForumUser(cnn, t.Account);
                cmd.CommandText = @"INSERT INTO [bbs_Topic]([ForumID], [Account], [Subject], [Content], [PublishDate], [PersonalForumID], [Status], [LastReplyAccount], [LastReplyDate])
VALUES(?,?,?,?,?,?,?,?,?)";
                // Status is stored as the enum's int value; Account and PublishDate fill both the
                // author and the last-reply columns.
                SetParameters(cmd, t.ForumID, t.Account, t.Subject, t.Content, t.PublishDate, t.PersonalForumID, (int)t.PostStatus, t.Account, t.PublishDate);
                cmd.ExecuteNonQuery();
                cmd.CommandText = "Select  @@Identity";
                // @@Identity on the same connection returns the ID Jet just assigned; the cast
                // expects an Integer AutoNumber.
                int topicID = (int)cmd.ExecuteScalar();
                // A new topic counts as both a topic and a post in the forum totals, and becomes
                // the forum's latest topic.
                cmd.CommandText = @"UPDATE [bbs_Forums] SET [NumTopics]=[NumTopics]+1, [NumPosts]=[NumPosts]+1, [LastTopicID]=?, [LastAccount]=?, [LastPosted]=?
WHERE [ID]=?";
                SetParameters(cmd, topicID, t.Account, t.PublishDate, t.ForumID);
                cmd.ExecuteNonQuery();
                cmd.CommandText = "UPDATE [bbs_UserConfig] SET [NumTopics]=[NumTopics]+1 WHERE [Account]=?";
                SetParameters(cmd, t.Account);
                cmd.ExecuteNonQuery();
                // Returned after the counter updates, so a failure there throws instead of
                // returning the ID.
                return topicID;
            }
        }

        /// <summary>
        /// Removes a reply; the two counter updates run first because their subqueries find the
        /// forum and topic through the reply row, which the DELETE removes.
        /// </summary>
        public void Bbs_DelReply(int id)
        {
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand(@"UPDATE [bbs_Forums] SET [NumPosts]=[NumPosts]-1
WHERE [ID] IN (SELECT t.[ForumID] FROM [bbs_Topic] t INNER JOIN [bbs_Reply] r ON r.[TopicID]=t.[ID] WHERE r.[ID]=?)", cnn);
                // This one parameter binds the ? of all three statements, since only CommandText
                // changes afterwards.
                SetParameters(cmd, id);
                cnn.Open();
                // The forum's NumPosts drops by one for the forum that owns the reply's topic.
                cmd.ExecuteNonQuery();
                cmd.CommandText = "UPDATE [bbs_Topic] SET [ReplyCount]=[ReplyCount]-1 WHERE [ID] IN (SELECT [TopicID] FROM [bbs_Reply] WHERE [ID]=?)";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM [bbs_Reply] WHERE [ID]=?";
                // An unknown reply ID makes all three statements change nothing.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes a topic with its replies and lowers the forum totals; an unknown ID returns
        /// before anything is changed.
        /// </summary>
        public void Bbs_DelTopic(int id)
        {
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand("SELECT [ForumID], [ReplyCount] FROM [bbs_Topic] WHERE [ID]=?", cnn);
                SetParameters(cmd, id);
                cnn.Open();
                int forumID, replies;
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    // The reader is disposed by its using block before the deletes below reuse the
                    // command.
                    if (!dr.Read()) return;
                    // ForumID and ReplyCount are read before any delete, since the counter update
                    // needs them after the topic row is gone.
                    forumID = (int)dr[0];
                    replies = (int)dr[1];
                }
                // The id parameter is still bound, so both deletes use it.
                cmd.CommandText = "DELETE FROM [bbs_Reply] WHERE [TopicID]=?";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM [bbs_Topic] WHERE [ID]=?";
                cmd.ExecuteNonQuery();
                // NumPosts drops by the topic itself plus its replies: with ReplyCount 3 the forum
                // loses 4 posts and 1 topic. The stored ReplyCount is used, not a fresh count of
                // rows.
                cmd.CommandText = "UPDATE [bbs_Forums] SET [NumTopics]=[NumTopics]-1, [NumPosts]=[NumPosts]-1-? WHERE [ID]=?";
                // SetParameters replaces the id with replies then forumID, in placeholder order.
                SetParameters(cmd, replies, forumID);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Lists forums in SortOrder, then ID, each with the nickname of its last poster; the LEFT
        /// JOIN keeps forums whose LastAccount matches no user.
        /// </summary>
        public List<Spaces.BBS.Forum> Bbs_GetForums(int parentID)
        {
            List<Spaces.BBS.Forum> list = new List<Spaces.BBS.Forum>();
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                // Forum 0 asks for every group and forum.
                OleDbCommand cmd = new OleDbCommand(@"SELECT f.*, u.[NickName] AS LastNickName FROM [bbs_Forums] f LEFT JOIN [Users] u ON u.[Account]=f.[LastAccount]
WHERE ?=0 OR f.[ParentID]=? ORDER BY f.[SortOrder], f.[ID]", cnn);
                // parentID fills both placeholders because OleDb binds by position.
                SetParameters(cmd, parentID, parentID);
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // DataHelp.LoadForum maps each row, so the column set of the query decides
                        // what it can read.
                        list.Add(DataHelp.LoadForum(dr));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Reads one topic or reply from view_PostItem; an ID that matches nothing gives an empty
        /// PostItem, never null.
        /// </summary>
        public Spaces.BBS.PostItem bbs_GetPostItem(int id, bool isReply)
        {
            Spaces.BBS.PostItem item = new Spaces.BBS.PostItem();
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand("SELECT * FROM [view_PostItem] WHERE [ID]=? AND [IsReply]=?", cnn);
                // isReply is sent as 1 or 0 to match the view's IsReply column, so the same ID can
                // select a topic or a reply.
                SetParameters(cmd, id, isReply ? 1 : 0);
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        item = DataHelp.LoadPostItem(dr);
                }
            }
            return item;
        }

        /// <summary>
        /// Returns one page of a forum's topics with the author's and last replier's nicknames;
        /// TotalRecords counts every topic of the forum.
        /// </summary>
        public List<Spaces.BBS.Topic> Bbs_GetPostPaged(Spaces.BBS.BbsPostPaged p, out int TotalRecords)
        {
            List<Spaces.BBS.Topic> list = new List<Spaces.BBS.Topic>();
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                // A forum's topics, the newest reply first.
                OleDbCommand cmd = new OleDbCommand(@"SELECT t.*, a.[NickName], l.[NickName] AS LastReplyUser
FROM ([bbs_Topic] t LEFT JOIN [Users] a ON a.[Account]=t.[Account]) LEFT JOIN [Users] l ON l.[Account]=t.[LastReplyAccount]
WHERE t.[ForumID]=? ORDER BY t.[LastReplyDate] DESC, t.[ID] DESC", cnn);
                SetParameters(cmd, p.ForumID);
                cnn.Open();
                // ReadPage reads every row to count them and keeps only those of page p.Index.
                TotalRecords = ReadPage(cmd, p.Index, p.Size, list, DataHelp.LoadBbsPost);
            }
            return list;
        }

        /// <summary>
        /// Counts a view of the topic, then returns one page of the topic and its replies; the
        /// topic's ID arrives in p.ForumID.
        /// </summary>
        public List<Spaces.BBS.PostItem> Bbs_GetPostViewPaged(Spaces.BBS.BbsPostPaged p, out int TotalRecords)
        {
            List<Spaces.BBS.PostItem> list = new List<Spaces.BBS.PostItem>();
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand("UPDATE [bbs_Topic] SET [ReadCount]=[ReadCount]+1 WHERE [ID]=?", cnn);
                SetParameters(cmd, p.ForumID);
                cnn.Open();
                // ReadCount rises on every page request, not only the first.
                cmd.ExecuteNonQuery();
                // The topic (IsReply 0) comes first, then its replies.
                cmd.CommandText = "SELECT * FROM [view_PostItem] WHERE [TopicID]=? ORDER BY [IsReply], [ID]";
                // The ? still holds p.ForumID from the UPDATE, since SetParameters is not called
                // again; TotalRecords counts the topic plus its replies.
                TotalRecords = ReadPage(cmd, p.Index, p.Size, list, DataHelp.LoadPostItem);
            }
            return list;
        }

        /// <summary>
        /// Returns the rows touched by the second UPDATE: 1 when the member's config row exists, 0
        /// otherwise.
        /// </summary>
        public int CreateUserConfig(Spaces.UserConfig uc)
        {
            // CreateUser made the member's config in the default group; this fills in the rest.
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                // The group changes only when GroupID exists in User_Group, so an unknown group
                // leaves the member in the group they already had.
                OleDbCommand cmd = new OleDbCommand(@"UPDATE [User_UserConfig] SET [GroupID]=? WHERE [Account]=?
AND EXISTS (SELECT * FROM [User_Group] WHERE [GroupID]=?)", cnn);
                SetParameters(cmd, uc.GroupID, uc.Account, uc.GroupID);
                cnn.Open();
                // The result of this first UPDATE is ignored; only the second one decides the
                // return value.
                cmd.ExecuteNonQuery();
                cmd.CommandText = @"UPDATE [User_UserConfig] SET [GuestLimits]=?, [Encoding]=?, [Active]=?, [Server]=?, [Title]=?, [AvatarImage]=?,
[Theme]=?, [Language]=?, [EnableBlog]=?, [EnableDisk]=?, [Description]=? WHERE [Account]=?";
                // The values are bound in the SET order, ending with Account for the WHERE.
                SetParameters(cmd, uc.GuestLimits, uc.Encoding, uc.Active, uc.Server, uc.Title, uc.AvatarImage,
                    uc.Theme, uc.Language, uc.EnableBlog, uc.EnableDisk, uc.Description, uc.Account);
                int rows = cmd.ExecuteNonQuery();
                // A null Layout leaves the stored layout as it is; otherwise the serialized form
                // is written in its own statement.
                if (uc.Layout != null)
                {
                    cmd.CommandText = "UPDATE [User_UserConfig] SET [Layout]=? WHERE [Account]=?";
                    SetParameters(cmd, uc.SerializeLayout(), uc.Account);
                    cmd.ExecuteNonQuery();
                }
                return rows;
            }
        }

        /// <summary>
        /// Returns the member's forum settings from view_ForumUser, or null when the view has no
        /// row, for example when the account is not in Users, since CreateForumUser copies the
        /// account from there.
        /// </summary>
        public Spaces.BBS.UserForumConfig Bbs_GetUserForumConfig(string account)
        {
            Spaces.BBS.UserForumConfig ufc = null;
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                cnn.Open();
                // A member's forum profile is made on first read.
                OleDbCommand cmd = CreateForumUser(cnn, account);
                // The command returned by CreateForumUser still holds the account parameter, which
                // this SELECT's ? reuses.
                cmd.CommandText = "SELECT * FROM [view_ForumUser] WHERE [Account]=?";
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        ufc = DataHelp.LoadUserForumConfig(dr);
                }
            }
            return ufc;
        }


        /// <summary>
        /// Stores the status as the enum's int value; an unknown topic ID changes no row.
        /// </summary>
        public void Bbs_SetTopicStatus(int topicID, Spaces.BBS.BbsPostStatus s)
        {
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand("UPDATE [bbs_Topic] SET [Status]=? WHERE [ID]=?", cnn);
                SetParameters(cmd, (int)s, topicID);
                cnn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Overwrites the member's forum counters and settings with the object's values in one
        /// UPDATE; an account without a forum profile changes no row.
        /// </summary>
        public void Bbs_UpdateUserForumConfig(Spaces.BBS.UserForumConfig ufc)
        {
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand(@"UPDATE [bbs_UserConfig] SET [RankID]=?, [Signature]=?, [Theme]=?, [NumTopics]=?, [NumReply]=?, [Approved]=?
WHERE [Account]=?", cnn);
                // The Singnature property feeds the Signature column, bound in SET order with
                // Account last.
                SetParameters(cmd, ufc.RankID, ufc.Singnature, ufc.Theme, ufc.NumTopics, ufc.NumReply, ufc.Approved, ufc.Account);
                cnn.Open();
                cmd.ExecuteNonQuery();
            }
        }

  

        /// <summary>
        /// Pages members whose account starts with p.Letter; the inner joins leave out members
        /// without a blog config or a valid group, while the LEFT JOIN keeps members without a root
        /// folder, whose RootDirID is then null.
        /// </summary>
        public List<UserConfig> GetUserConfigInAlphabetical(PagedUser p, out int totalRecords)
        {
            List<UserConfig> list = new List<UserConfig>();
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand(@"SELECT c.*, bc.BlogID, bc.ShowPostCount, bc.ShowCommentCount, ug.TotalSize, ug.GroupName, dir.DirectoryID AS RootDirID
FROM ((User_UserConfig AS c INNER JOIN blog_Config AS bc ON bc.Account=c.Account) INNER JOIN User_Group AS ug ON c.GroupID=ug.GroupID) LEFT JOIN SelroRel_Directory AS dir ON (dir.Account=c.Account and dir.ParentID=0)
WHERE c.[Account] LIKE ? ORDER BY c.[Account]", cnn);
                // "a" becomes the pattern "a%", so the match is on the first characters of the
                // account.
                SetParameters(cmd, p.Letter + "%");
                cnn.Open();
                // totalRecords counts every member that matched the pattern, not just the page.
                totalRecords = ReadPage(cmd, p.PageIndex, p.PageSize, list, DataHelp.LoadUserConfig);
            }
            return list;
        }

        /// <summary>
        /// Pages Users rows whose account starts with p.Letter, in account order; the matching rule
        /// is the same as in GetUserConfigInAlphabetical.
        /// </summary>
        public List<User> GetUserInAlphabetical(PagedUser p, out int totalRecords)
        {
            List<User> list = new List<User>();
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand("SELECT * FROM [Users] WHERE [Account] LIKE ? ORDER BY [Account]", cnn);
                SetParameters(cmd, p.Letter + "%");
                cnn.Open();
                totalRecords = ReadPage(cmd, p.PageIndex, p.PageSize, list, DataHelp.LoadUser);
            }
            return list;
        }

        /// <summary>
        /// Pages members newest first, ties broken by account name; the join leaves out accounts
        /// with no User_UserConfig row.
        /// </summary>
        public List<User> GetUserPaged(Spaces.PagedUser p, out int totalRecords)
        {
            List<User> list = new List<User>();
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                // Group 0 lists every group.
                OleDbCommand cmd = new OleDbCommand(@"SELECT u.* FROM [Users] u INNER JOIN [User_UserConfig] uc ON uc.[Account]=u.[Account]
WHERE ?=0 OR uc.[GroupID]=? ORDER BY u.[Created] DESC, u.[Account]", cnn);
                // GroupID is bound twice so one statement serves both the all-groups and the
                // one-group case.
                SetParameters(cmd, p.GroupID, p.GroupID);
                cnn.Open();
                totalRecords = ReadPage(cmd, p.PageIndex, p.PageSize, list, DataHelp.LoadUser);
            }
            return list;
        }
        #endregion

        #region ISpacesData 成员
        /// <summary>
        /// Rewrites a post with its category links and tags: the old tag and link rows go first,
        /// the content row is updated, then links from list and tags from blog.Tags are inserted
        /// again; it returns 1 whenever no exception escapes.
        /// </summary>
        public int UpdatePost(DayBook blog, List<Spaces.Blog.Link> list)
        {
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                // blog.ID is an int formatted into the text, so no quoting is needed.
                string sql = string.Format("DELETE FROM [tbl_PostToTag] WHERE  [PostID]={0}", blog.ID);
                OleDbCommand cmd = new OleDbCommand(sql, cnn);

                cnn.Open();
                cmd.ExecuteNonQuery();

                sql = string.Format("DELETE FROM [blog_Links] WHERE [PostID]={0}", blog.ID);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                sql = @"UPDATE [Blog_Content]
SET   
       [BlogID]=?,
[Author]=?,
[PostType]=?,
      [EnableComment]=?,
       [Hiding]=?,
       [Price]=?,
      [Title]=?,
      [Text]=?, 
       [TitleUrl]=?,
      [SourceName]=?,
        [ParentID]=?,     
[Tags]=?,
[FeedBackCount]=?,
      [DateAdded]=?,

      [DateUpdated]=?
WHERE [ID]=?";

                cmd.CommandText = sql;
                // OleDb binds these by position, so the Add order must match the ? marks in the
                // SET list, ending with ID for the WHERE.
                cmd.Parameters.Add("BlogID", OleDbType.Integer, 4, "BlogID").Value = blog.BlogID;
                cmd.Parameters.Add("Author", OleDbType.VarWChar, 255, "Author").Value = blog.Author;
                cmd.Parameters.Add("PostType", OleDbType.Integer, 4, "PostType").Value = (int)blog.PostType;
                cmd.Parameters.Add("EnableComment", OleDbType.Boolean, 1, "EnableComment").Value = blog.EnableComment;
                cmd.Parameters.Add("Hiding", OleDbType.Boolean, 1, "Hiding").Value = blog.Hiding;
                cmd.Parameters.Add("Price", OleDbType.Integer, 4, "Price").Value = blog.Price;
                cmd.Parameters.Add("Title", OleDbType.VarWChar, 255, "Title").Value = blog.Title;
                cmd.Parameters.Add("Text", OleDbType.VarWChar, 8000, "Text").Value = blog.Text;
                cmd.Parameters.Add("TitleUrl", OleDbType.VarWChar, 255, "TitleUrl").Value = blog.TitleUrl;
                cmd.Parameters.Add("SourceName", OleDbType.VarWChar, 255, "SourceName").Value = blog.SourceName;
                cmd.Parameters.Add("ParentID", OleDbType.Integer, 4, "ParentID").Value = blog.ParentID;
                // Utils.TagsToString turns the tag list into the stored text; the tag rows
                // themselves are written in the loop below.
                cmd.Parameters.Add("Tags", OleDbType.VarWChar, 255, "Tags").Value = Utils.TagsToString(blog.Tags);
                cmd.Parameters.Add("FeedBackCount", OleDbType.Integer, 4, "FeedBackCount").Value = blog.FeedBackCount;
                // Dates are sent as text in the current culture's format for Jet to convert.
                cmd.Parameters.Add("DateAdded", OleDbType.VarWChar, 30, "DateAdded").Value = blog.DateAdded.ToString();
                cmd.Parameters.Add("DateUpdated", OleDbType.VarWChar, 30, "DateUpdated").Value = blog.DateUpdated.ToString();
                cmd.Parameters.Add("ID", OleDbType.Integer, 4, "ID").Value = blog.ID;
                cmd.ExecuteNonQuery();

                // The post keeps its ID on update, so the links and tags below use blog.ID.
                int PostID = blog.ID;



                // list must not be null; an empty list simply adds no category links.
                if (list.Count > 0)
                {	//The number of inserted rows
                    foreach (Spaces.Blog.Link l in list)
                    {
                        cmd.CommandText = String.Format
                            (
                            "INSERT INTO [blog_Links]([CategoryID], [BlogID], [PostID]) VALUES({0},{1},{2})",
                            l.CategoryID, l.BlogID, PostID
                            );
                        // Each link row ties the post to one category of one blog, with IDs
                        // formatted into the text.
                        cmd.ExecuteNonQuery();
                    }

                }
                // For each tag: look up its ID by name, insert the tag when missing and read its
                // new ID through @@Identity, then link the post to it.
                foreach (string s in blog.Tags)
                {
                    cmd.CommandText = string.Format("SELECT [TagID] FROM [tbl_Tags] where [TagName]='{0}'",
                        Utils.SqlInput(s));
                    using (OleDbDataReader dr = cmd.ExecuteReader())
                    {
                        int TagID = 0;
                        if (dr.Read())
                        {
                            TagID = (int)dr["TagID"];
                        }
                        else
                        {
                            // In the insert branch the reader is closed before the command runs
                            // again; the later Close on an already closed reader has no effect.
                            dr.Close();
                            cmd.CommandText = String.Format("INSERT INTO [tbl_Tags]([TagName]) VALUES('{0}')",
                                Utils.SqlInput(s));
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = "Select  @@Identity";
                            // @@Identity on this connection returns the tag row just inserted.
                            TagID = (int)cmd.ExecuteScalar();
                        }
                        dr.Close();
                        // Positive IDs get a link row; a failing link insert is dropped so one tag
                        // does not stop the rest.
                        if (TagID > 0)
                        {
                            cmd.CommandText = String.Format("INSERT INTO [tbl_PostToTag]([PostID], [TagID]) VALUES({0},{1})",
                                PostID, TagID);
                            try
                            {
                                cmd.ExecuteNonQuery();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            finally
            {
                // The connection is disposed even when a statement throws; rows written before the
                // failure stay.
                if (cnn != null) cnn.Dispose();
            }
            return 1;

        }

        public int TopicsToPutCategory(List<Spaces.Blog.Link> list)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Inserts a post and returns its new ID, then raises the parent's feedback count for
        /// replies, adds the category links in list and links the tags.
        /// </summary>
        public int CreatePost(DayBook blog, List<Spaces.Blog.Link> list)
        {
            OleDbConnection cnn = GetOleDbConnection();

            try
            {


                string sql = @"INSERT INTO [Blog_Content]([BlogID], [Author],[PostType],[EnableComment],[Hiding],[Price], [Title], [Text], [TitleUrl],[SourceName], [ParentID],[Tags], [FeedBackCount], [DateAdded], [DateUpdated]) VALUES(?,?,?,?,?,?,?,?, ?,?,?,?, ?,?,?)";




                OleDbCommand cmd = new OleDbCommand(sql, cnn);

                // Bound by position, so this Add order follows the column list of the INSERT.
                cmd.Parameters.Add("BlogID", OleDbType.Integer, 4, "BlogID").Value = blog.BlogID;
                cmd.Parameters.Add("Author", OleDbType.VarWChar, 50, "Author").Value = blog.Author;
                cmd.Parameters.Add("PostType", OleDbType.Integer, 4, "PostType").Value = (int)blog.PostType;
                cmd.Parameters.Add("EnableComment", OleDbType.Boolean, 1, "EnableComment").Value = blog.EnableComment;
                cmd.Parameters.Add("Hiding", OleDbType.Boolean, 1, "Hiding").Value = blog.Hiding;
                cmd.Parameters.Add("Price", OleDbType.Integer, 4, "Price").Value = blog.Price;
                cmd.Parameters.Add("Title", OleDbType.VarWChar, 255, "Title").Value = blog.Title;
                cmd.Parameters.Add("Text", OleDbType.VarWChar, 8000, "Text").Value = blog.Text;
                cmd.Parameters.Add("TitleUrl", OleDbType.VarWChar, 255, "TitleUrl").Value = blog.TitleUrl;
                cmd.Parameters.Add("SourceName", OleDbType.VarWChar, 255, "SourceName").Value = blog.SourceName;
                cmd.Parameters.Add("ParentID", OleDbType.Integer, 4, "ParentID").Value = blog.ParentID;
                cmd.Parameters.Add("Tags", OleDbType.VarWChar, 255, "Tags").Value = Utils.TagsToString(blog.Tags);
                // New posts start with no feedback.
                cmd.Parameters.Add("FeedBackCount", OleDbType.Integer, 4, "FeedBackCount").Value = 0;
                cmd.Parameters.Add("DateAdded", OleDbType.VarWChar, 24, "DateAdded").Value = blog.DateAdded.ToString();
                // DateUpdated is filled from DateAdded, so both times are equal on insert.
                cmd.Parameters.Add("DateUpdated", OleDbType.VarWChar, 24, "DateUpdated").Value = blog.DateAdded.ToString();

                cnn.Open();
                cmd.ExecuteNonQuery();
                cmd.CommandText = "Select  @@Identity";
                // @@Identity on the same connection gives the new post's ID, used by every
                // statement below.
                int postID = (int)cmd.ExecuteScalar();
                // Comments and friend posts count as feedback on ParentID; the parent's
                // FeedBackCount goes up by one here and DelPost lowers it again.
                if (blog.PostType == PostType.Comment || blog.PostType == PostType.FriendBlog)
                {
                    cmd.CommandText = string.Format(@"Update Blog_Content Set FeedBackCount = FeedBackCount + 1 where [ID] ={0}", blog.ParentID);
                    cmd.ExecuteNonQuery();
                }
                if (list.Count > 0)	//The number of inserted rows
                {
                    // Each entry of list links the new post to one category; its own PostID is
                    // ignored and postID used instead.
                    foreach (Spaces.Blog.Link l in list)
                    {
                        cmd.CommandText = String.Format
                            (
                            "INSERT INTO [blog_Links]([CategoryID], [BlogID], [PostID]) VALUES({0},{1},{2})",
                            l.CategoryID, l.BlogID, postID
                            );

                        cmd.ExecuteNonQuery();
                    }
                }
                // Tags are handled as in UpdatePost: find or create the tag, then link it,
                // ignoring a failed link insert.
                foreach (string s in blog.Tags)
                {
                    cmd.CommandText = string.Format("SELECT [TagID] FROM [tbl_Tags] where [TagName]='{0}'",
                        Utils.SqlInput(s));
                    using (OleDbDataReader dr = cmd.ExecuteReader())
                    {
                        int TagID = 0;
                        if (dr.Read())
                        {
                            TagID = (int)dr["TagID"];
                            dr.Close();
                        }
                        else
                        {
                            dr.Close();
                            cmd.CommandText = String.Format("INSERT INTO [tbl_Tags]([TagName]) VALUES('{0}')",
                                Utils.SqlInput(s));
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = "Select  @@Identity";
                            TagID = (int)cmd.ExecuteScalar();
                        }
                        if (TagID > 0)
                        {
                            cmd.CommandText = String.Format("INSERT INTO [tbl_PostToTag]([PostID], [TagID]) VALUES({0},{1})",
                                postID, TagID);
                            try
                            {
                                cmd.ExecuteNonQuery();
                            }
                            catch
                            {
                                TagID = -1;
                            }
                        }
                    }
                }
                // Returned only after the links and tags are written, so a failure there throws
                // instead of returning the ID.
                return postID;
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
        }

        /// <summary>
        /// Loads a post with its owner account and one page of its child rows, newest first;
        /// TotalRecords counts all children of any type.
        /// </summary>
        public Spaces.Blog.BlogTopic GetBlogTopic(Spaces.Blog.PagedFeedBack p, out int TotalRecords)
        {
            Spaces.Blog.BlogTopic bt = new Spaces.Blog.BlogTopic();
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                OleDbCommand cmd = new OleDbCommand("", cnn);

                List<int> IDs = new List<int>();

                cnn.Open();


                // p.ParentID is the ID of the post being shown; if no such post exists, bt.Topic
                // is left as BlogTopic's constructor set it.
                cmd.CommandText = string.Format(@"SELECT 
	c.*,bc.Account,c.Text as Content 
	FROM  blog_Content c inner join blog_Config bc on (c.blogID=bc.blogID)
	WHERE 
		c.ID={0}", p.ParentID);
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        bt.Topic = DataHelp.LoadDayBook(dr);
                    }

                }
                // WebCount and WebLastUpdated change only when the first page is requested, so
                // paging through later pages adds no views.
                if (p.PageIndex == 1)
                {

                    cmd.CommandText = string.Format(@"UPDATE Blog_Content
SET    Blog_Content.WebCount=Blog_Content.WebCount+1   , Blog_Content.WebLastUpdated=now()
WHERE Blog_Content.ID={0}", p.ParentID);
                    cmd.ExecuteNonQuery();
                }
                // All child IDs are read to get the count and the page slice; the page's rows are
                // fetched by a second query.
                string sql = string.Format("select  [ID] from blog_Content where  ParentID ={0}  order by [DateAdded] desc",
                    p.ParentID);
                cmd.CommandText = sql;

                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        IDs.Add((int)dr[0]);
                    }
                }
                // With no children the topic is returned at once with no comments.
                TotalRecords = IDs.Count;
                if (TotalRecords < 1) return bt;


                // Page n of size s covers positions s*(n-1) to s*n-1: PageIndex 3 with PageSize 10
                // takes IDs[20] through IDs[29], or fewer if the list ends sooner.
                int startIndex = p.PageSize * p.PageIndex - p.PageSize;
                int endIndex = startIndex + p.PageSize;
                StringBuilder ids = new StringBuilder();
                // A page past the end returns the topic with no comments; TotalRecords is already
                // set.
                if (TotalRecords > startIndex)
                {
                    for (int i = startIndex; i < TotalRecords && i < endIndex; i++)
                    {
                        ids.AppendFormat("{0},", IDs[i]);
                    }

                }
                else return bt;
                // Drops the trailing comma, turning "5,7," into "5,7".
                if (ids.Length > 1)
                    ids.Remove(ids.Length - 1, 1);



                // The IN list holds only the page's IDs; the rows are ordered again by date
                // because IN keeps no order.
                cmd.CommandText =
                    string.Format
                    (@"SELECT b.* ,b.Text as Content,bc.Account as Account FROM blog_Content b inner join blog_Config bc 
	on (b.blogID=bc.blogID) where  
	b.[ID] in ({0}) order by b.dateadded desc", ids.ToString());
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // Child rows are mapped with LoadBlogComment, with the owner account from
                        // blog_Config.
                        bt.Comments.Add(DataHelp.LoadBlogComment(dr));
                    }

                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return bt;
        }

        public void CreateDisallowedWords(List<string> list, Spaces.CheckType check)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public List<string> GetDisallowedWords(Spaces.CheckType ct)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Runs through ExeSql, so it joins an open transaction; the result is 1 however many rows
        /// change, and failures throw.
        /// </summary>
        public int ExecuteNonQuery(string sql)
        {
            ExeSql(sql);
            return 1;
        }




        /// <summary>
        /// Runs the given SQL as it is on its own connection and maps each row with
        /// DataHelp.LoadUserFile.
        /// </summary>
        public List<UserFile> GetFilesBySql(string sql)
        {
            List<UserFile> files = new List<UserFile>();
            OleDbConnection cnn = GetOleDbConnection();
            try
            {

                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                cnn.Open();

                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        files.Add(DataHelp.LoadUserFile(dr));
                    }

                }

            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return files;
        }
        #endregion

        #region ISpacesData 成员

        public int CreateFile(UserFile uf)
        {
            int fileID;
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                cnn.Open();

                // The @names are placeholders that OleDb binds by position, so the Parameters.Add
                // order below must match the VALUES order; Created and Updated come from Jet's
                // Now().
                string sql = @"INSERT INTO [SelroRel_Resource]
([DirectoryID], [Attribute], [SourceName], 
[Name], [Description], [FileSize], 
[Hits], [Price], [Created], [Updated])
VALUES(@DirectoryID,@Attribute,@SourceName,
@Name,@Description,
@FileSize,@Hits,@Price,Now(),Now())";

                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                cmd.Parameters.Add("DirectoryID", OleDbType.Integer, 4, "DirectoryID");
                cmd.Parameters.Add("Attribute", OleDbType.Integer, 4, "Attribute");
                cmd.Parameters.Add("SourceName", OleDbType.VarWChar, 255, "SourceName");
                cmd.Parameters.Add("Name", OleDbType.VarWChar, 255, "Name");
                cmd.Parameters.Add("Description", OleDbType.VarWChar, 8000, "Description");
                cmd.Parameters.Add("FileSize", OleDbType.Integer, 4, "FileSize");
                cmd.Parameters.Add("Hits", OleDbType.Integer, 4, "Hits");
                cmd.Parameters.Add("Price", OleDbType.Integer, 4, "Price");

                // Values are set by name after the parameters exist; this does not change their
                // binding order.
                cmd.Parameters["DirectoryID"].Value = uf.DirectoryID;
                cmd.Parameters["Attribute"].Value = (int)uf.Attribute;
                cmd.Parameters["SourceName"].Value = uf.SourceName;
                cmd.Parameters["Name"].Value = uf.Name;
                cmd.Parameters["Description"].Value = uf.Description;
                cmd.Parameters["FileSize"].Value = uf.FileSize;
                // A new file always starts with 0 hits.
                cmd.Parameters["Hits"].Value = 0;
                cmd.Parameters["Price"].Value = uf.Price;


                cmd.ExecuteNonQuery();
                cmd.CommandText = "Select  @@Identity";
                // The cast expects an Integer AutoNumber from @@Identity.
                fileID = (int)cmd.ExecuteScalar();

            }
            return fileID;
        }

        /// <summary>
        /// Inserts each file in list with one parameter set whose values are replaced per row; no
        /// IDs are returned, and an empty list only opens and closes the connection.
        /// </summary>
        public void CreateFiles(List<UserFile> list)
        {
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                cnn.Open();

                string sql = @"INSERT INTO [SelroRel_Resource]
([DirectoryID], [Attribute], [SourceName], 
[Name], [Description], [FileSize], 
[Hits], [Price], [Created], [Updated])
VALUES(@DirectoryID,@Attribute,@SourceName,
@Name,@Description,
@FileSize,@Hits,@Price,Now(),Now())";

                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                cmd.Parameters.Add("DirectoryID", OleDbType.Integer, 4, "DirectoryID");
                cmd.Parameters.Add("Attribute", OleDbType.Integer, 4, "Attribute");
                cmd.Parameters.Add("SourceName", OleDbType.VarWChar, 255, "SourceName");
                cmd.Parameters.Add("Name", OleDbType.VarWChar, 255, "Name");
                cmd.Parameters.Add("Description", OleDbType.VarWChar, 8000, "Description");
                cmd.Parameters.Add("FileSize", OleDbType.Integer, 4, "FileSize");
                cmd.Parameters.Add("Hits", OleDbType.Integer, 4, "Hits");
                cmd.Parameters.Add("Price", OleDbType.Integer, 4, "Price");
                // A failure stops the loop at that file; files inserted before it stay, since
                // there is no transaction.
                foreach (UserFile uf in list)
                {

                    cmd.Parameters["DirectoryID"].Value = uf.DirectoryID;
                    cmd.Parameters["Attribute"].Value = (int)uf.Attribute;
                    cmd.Parameters["SourceName"].Value = uf.SourceName;
                    cmd.Parameters["Name"].Value = uf.Name;
                    cmd.Parameters["Description"].Value = uf.Description;
                    cmd.Parameters["FileSize"].Value = uf.FileSize;
                    cmd.Parameters["Hits"].Value = 0;
                    cmd.Parameters["Price"].Value = uf.Price;
                    cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }

        }

        /// <summary>
        /// Overwrites a file row by FileID; Hits is written as 0 and Updated is the text form of
        /// uf.Updated.
        /// </summary>
        public void UpdateFile(UserFile uf)
        {
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                cnn.Open();

                string sql = @"UPDATE [SelroRel_Resource]
SET  [DirectoryID]=?, [Attribute]=?, 
[SourceName]=?, [Name]=?, [Description]=?, 
[FileSize]=?, [Hits]=?, [Price]=?, 
 [Updated]=?
WHERE [FileID]=?";

                OleDbCommand cmd = new OleDbCommand(sql, cnn);

                // Parameters are added in the SET order and end with FileID for the WHERE; values
                // are then assigned by name, which does not change the binding order.
                cmd.Parameters.Add("DirectoryID", OleDbType.Integer, 4, "DirectoryID");
                cmd.Parameters.Add("Attribute", OleDbType.Integer, 4, "Attribute");
                cmd.Parameters.Add("SourceName", OleDbType.VarWChar, 255, "SourceName");
                cmd.Parameters.Add("Name", OleDbType.VarWChar, 255, "Name");
                cmd.Parameters.Add("Description", OleDbType.VarWChar, 8000, "Description");
                cmd.Parameters.Add("FileSize", OleDbType.Integer, 4, "FileSize");
                cmd.Parameters.Add("Hits", OleDbType.Integer, 4, "Hits");
                cmd.Parameters.Add("Price", OleDbType.Integer, 4, "Price");
                cmd.Parameters.Add("Updated", OleDbType.VarWChar, 25, "Updated");


                cmd.Parameters.Add("FileID", OleDbType.Integer, 4, "FileID");

                cmd.Parameters["DirectoryID"].Value = uf.DirectoryID;
                cmd.Parameters["Attribute"].Value = (int)uf.Attribute;
                cmd.Parameters["SourceName"].Value = uf.SourceName;
                cmd.Parameters["Name"].Value = uf.Name;
                cmd.Parameters["Description"].Value = uf.Description;
                cmd.Parameters["FileSize"].Value = uf.FileSize;
                cmd.Parameters["Hits"].Value = 0;
                cmd.Parameters["Price"].Value = uf.Price;
                cmd.Parameters["Updated"].Value = uf.Updated.ToString();
                cmd.Parameters["FileID"].Value = uf.FileID;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes the listed files one statement at a time; a failure stops at that ID with the
        /// earlier deletes done.
        /// </summary>
        public void DelFiles(List<int> IDs)
        {
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                string sql = "DELETE FROM [SelroRel_Resource] WHERE [FileID]=?";
                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                cmd.Parameters.Add("FileID", OleDbType.Integer, 4, "FileID");
                cnn.Open();
                // The one FileID parameter is rebound for each ID; an empty list runs no DELETE.
                foreach (int fileID in IDs)
                {
                    cmd.Parameters["FileID"].Value = fileID;

                    cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }

        }

        /// <summary>
        /// Deletes one file row by ID; an unknown ID deletes nothing and raises no error.
        /// </summary>
        public void DelFile(int fileID)
        {
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                string sql = "DELETE FROM [SelroRel_Resource] WHERE [FileID]=?";
                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                cmd.Parameters.Add("FileID", OleDbType.Integer, 4, "FileID");
                cnn.Open();
                cmd.Parameters["FileID"].Value = fileID;
                cmd.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Returns the file with its folder's path, password, attribute and limits, or null when
        /// the file or its folder row is missing, because of the inner join.
        /// </summary>
        public UserFile GetFile(int fileID)
        {
            UserFile uf = null;
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                string sql = @"SELECT f.*, d.[Directory], d.[Password], d.[Attribute] AS FolderAttribute, d.limits
FROM SelroRel_Resource AS f INNER JOIN SelroRel_Directory AS d ON f.DirectoryID=d.DirectoryID
WHERE f.[FileID]=?";
                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                cmd.Parameters.Add("FileID", OleDbType.Integer, 4, "FileID");
                cnn.Open();
                cmd.Parameters["FileID"].Value = fileID;
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    // DataHelp.LoadUserFile reads the folder columns too, which is why the join
                    // adds them under these names.
                    if (dr.Read())
                        uf = DataHelp.LoadUserFile(dr);
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return uf;

        }

        /// <summary>
        /// Lists the files of one folder with the same joined folder columns as GetFile; a folder
        /// without files gives an empty list.
        /// </summary>
        public List<UserFile> GetFiles(int directoryID)
        {
            List<UserFile> files = new List<UserFile>();
            OleDbConnection cnn = GetOleDbConnection();
            try
            {

                string sql = @"SELECT f.*, d.[Directory], d.[Password], d.[Attribute] AS FolderAttribute, d.limits
FROM SelroRel_Resource AS f INNER JOIN SelroRel_Directory AS d ON f.DirectoryID=d.DirectoryID
WHERE  f.[DirectoryID]=?";
                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                cmd.Parameters.Add("DirectoryID", OleDbType.Integer, 4, "DirectoryID");
                cnn.Open();
                cmd.Parameters["DirectoryID"].Value = directoryID;


                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        files.Add(DataHelp.LoadUserFile(dr));
                    }

                }

            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return files;

        }


  

        #endregion

        #region ISpacesData 成员

        /// <summary>
        /// Registers a member: inserts the Users row, the blog config, the domain row and the user
        /// config in the default group on one connection, then publishes a welcome post through
        /// CreatePost; it returns 1 when all of this succeeds.
        /// </summary>
        public int CreateUser(User u)
        {
            StringBuilder s = new StringBuilder();

            // The account, email, password and other strings are quoted into the text rather than
            // bound as parameters.
            s.Append(@"INSERT INTO [Users](
 [Account], [Email],[Password],[NickName], [Gender], [City], [Address],[IDNumber],[Birthday],[Question],[Answer],[Active],[RegIP], [LastIP], [DateLastLogin], [Created])");
            // Dates go in as Jet #...# literals, Active is fixed at 1, RegIP fills both RegIP and
            // LastIP ({11} twice), and the current time fills both DateLastLogin and Created ({12}
            // twice).
            s.AppendFormat(
@"VALUES('{0}','{1}','{2}','{3}',{4},'{5}','{6}','{7}',#{8}#,'{9}','{10}',1,'{11}','{11}',#{12}#,#{12}#)",
             SqlText(u.Account),
             SqlText(u.Email),
             SqlText(u.Password),
             Utils.SqlInput(u.NickName),
             (int)u.Gender,
             SqlText(u.City),
             Utils.SqlInput(u.Address),
             Utils.SqlInput(u.IdNumber),
             u.Birthday.ToString(),
             Utils.SqlInput(u.Question),
             Utils.SqlInput(u.Answer),
             SqlText(u.RegIP),
             DateTime.Now.ToString()
                                 );

            int blogID;

            using (OleDbConnection cnn = GetOleDbConnection())
            {
                cnn.Open();
                OleDbCommand cmd = new OleDbCommand(s.ToString(), cnn);

                // The Users row is inserted first; every later statement refers to the member by
                // this account.
                cmd.ExecuteNonQuery();
                string nickName = string.Empty;
                // A NickName that is blank or only spaces gives a title built from the account;
                // otherwise NickName is used; the same title feeds the domain and user config
                // rows.
                if (u.NickName.Trim() == string.Empty)
                {
                    nickName = $"{u.Account} 的空间";
                }
                else
                {
                    nickName = $"{u.NickName}的空间";
                }

                // ShowPostCount and ShowCommentCount both start at 10.
                string sql = string.Format(@"INSERT INTO [Blog_Config]([Account], [ShowPostCount], [ShowCommentCount]) VALUES('{0}', 10,10)",
                    SqlText(u.Account)
                    );
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                cmd.CommandText = "Select  @@Identity";
                // The new BlogID, read right after the Blog_Config insert on the same connection,
                // ties the welcome post to this blog.
                blogID = (int)cmd.ExecuteScalar();

                // The domain row starts with Advertise 1 and Type 1, its RedirectURL coming from
                // the site's URL settings for this account.
                sql = string.Format(@"INSERT INTO [SelroRel_Domain](
 [Account], [Title], [Advertise], [RedirectURL], [Type]) 
VALUES('{0}','{1}', 1, '{2}', 1)",
SqlText(u.Account),SqlText(nickName),SqlText(Globals.GetSiteUrls().Default(u.Account))
);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                //用户配置
                int groupID = 1;
                // The first group with DefaultGroup=1 becomes the member's group; with none an
                // ApplicationException is thrown after the Users, blog config and domain rows are
                // already written, since no transaction wraps them.
                sql = @"SELECT top 1 [GroupID] FROM  [User_Group] where DefaultGroup=1";
                cmd.CommandText = sql;
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        // This overwrites the starting value 1 only when a default group exists;
                        // otherwise the method throws above.
                        groupID = (int)dr[0];
                    }
                    else
                    {
                        throw new ApplicationException("您没有设置默认用户组!");
                    }

                }
                sql = @"INSERT INTO [User_UserConfig]([Account], [GroupID],[Title],[Description]) 
VALUES('{0}',{1},'{2}','{3}')";
                // The config Title is the same text as the domain title, and Description is built
                // from it.
                sql = string.Format(sql, SqlText(u.Account), groupID, SqlText(nickName), SqlText($"{nickName}说明"));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

            }
            // 发布第一条消息
            DayBook db = new DayBook();
            // The welcome post is a Message with one tag and the fixed Author text that
            // GetNewPosts leaves out; it is created after the connection above is disposed,
            // through CreatePost on a new one.
            db.Account = u.Account;
            db.AggCount = db.WebCount = 0;
            db.Author = "系统";
            db.BlogID = blogID;
            DateTime now;
            // DateAdded and DateUpdated share one timestamp.
            db.DateUpdated = db.DateAdded = now = DateTime.Now;
            db.EnableComment = true;
            db.FeedBackCount = 0;
            db.Hiding = false;
            db.ParentID = 0;
            db.PostType = PostType.Message;
            db.Price = 0;
            db.Tags.Add("系统消息");
            db.Title = "嗨！亲爱的朋友们，欢迎您光临我的空间";
            string m = @"我已经在这儿安家了，欢迎你时常过来做客，大家多多交流哦。我会把一些新鲜有趣的东西记录下来一块与你分享。也希望你记住我的BLOG地址，你可以把她添加到你的收藏夹，也可以把她复制下来告诉你的朋友们。 <BR>
<BR>
　　 ：）<BR>
<BR>";
            db.SourceName = string.Empty;
            db.TitleUrl = string.Empty;
            db.Text = m;
            // CreatePost's returned post ID is not used; the method reports 1 whatever the ID.
            this.CreatePost(db);

            return 1;
        }

        /// <summary>
        /// Updates a member's profile by Account and returns the number of rows changed, 0 for an
        /// unknown account; the parameter order follows the SET list.
        /// </summary>
        public int UpdateUser(User u)
        {

            string sql = @"UPDATE [Users]
SET 
[NickName]=?, 
[Email]=?, 
[Gender]=?,
[Password]=?, 
[IDNumber]=?, 
[Phone]=?, 
[Address]=?,
[City]=?, 
[Answer]=?,
[Question]=?,
[Birthday]=?,
[LastIP]=?, 
[DateLastLogin]=?
WHERE [Account]=?";
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                cmd.Parameters.Add("NickName", OleDbType.VarWChar, 255, "NickName").Value = u.NickName;
                cmd.Parameters.Add("Email", OleDbType.VarWChar, 255, "Email").Value = u.Email;
                cmd.Parameters.Add("Gender", OleDbType.Integer, 1, "Gender").Value = (int)u.Gender;
                cmd.Parameters.Add("Password", OleDbType.VarWChar, 255, "Password").Value = u.Password;
                cmd.Parameters.Add("IDNumber", OleDbType.VarWChar, 255, "IDNumber").Value = u.IdNumber;
                cmd.Parameters.Add("Phone", OleDbType.VarWChar, 255, "Phone").Value = u.Phone;
                cmd.Parameters.Add("Address", OleDbType.VarWChar, 255, "Address").Value = u.Address;
                cmd.Parameters.Add("City", OleDbType.VarWChar, 255, "City").Value = u.City;
                cmd.Parameters.Add("Answer", OleDbType.VarWChar, 255, "Answer").Value = u.Answer;
                cmd.Parameters.Add("Question", OleDbType.VarWChar, 255, "Question").Value = u.Question;
                // Birthday, LastIP and DateLastLogin are sent as text parameters for Jet to
                // convert.
                cmd.Parameters.Add("Birthday", OleDbType.VarWChar, 30, "Birthday").Value = u.Birthday;
                cmd.Parameters.Add("LastIP", OleDbType.VarWChar, 30, "LastIP").Value = u.LastIP;
                cmd.Parameters.Add("DateLastLogin", OleDbType.VarWChar, 30, "DateLastLogin").Value = u.DateLastLogin;
                // Account comes last because it fills the WHERE placeholder.
                cmd.Parameters.Add("Account", OleDbType.VarWChar, 30, "Account").Value = u.Account;
                cnn.Open();
                return cmd.ExecuteNonQuery();

            }
        }
        /// <summary>
        /// Overwrites the listed config columns, including Layout as a VarBinary parameter, and
        /// returns the rows changed; unlike CreateUserConfig it always writes Layout.
        /// </summary>
        public int UpdateUserConfig(UserConfig uc)
        {
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                string sql = @"UPDATE [User_UserConfig] SET  [GroupID]=?, [GuestLimits]=?, [Encoding]=?, 
 [Server]=?, [Title]=?, 
[Theme]=?,
[Language]=?, 
[EnableDisk]=?,
[PictureID]=?,
[Description]=?,
[Layout] =?  WHERE [Account]=?";

                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                // Added in SET order, ending with Account for the WHERE, since OleDb binds by
                // position.
                cmd.Parameters.Add("GroupID", OleDbType.Integer, 4, "GroupID").Value = uc.GroupID;
                cmd.Parameters.Add("GuestLimits", OleDbType.VarWChar, 20, "GuestLimits").Value = uc.GuestLimits;
                cmd.Parameters.Add("Encoding", OleDbType.VarWChar, 4, "MyComm").Value = uc.Encoding;
                cmd.Parameters.Add("Server", OleDbType.VarWChar, 255, "Server").Value = uc.Server;
                cmd.Parameters.Add("Title", OleDbType.VarWChar, 255, "Title").Value = uc.Title;
                cmd.Parameters.Add("Theme", OleDbType.VarWChar, 255, "Theme").Value = uc.Theme;
                cmd.Parameters.Add("Language", OleDbType.VarWChar, 255, "Language").Value = uc.Language;
                cmd.Parameters.Add("EnableDisk", OleDbType.Boolean, 1, "EnableDisk").Value = uc.EnableDisk;
                cmd.Parameters.Add("PictureID", OleDbType.Integer, 4, "PictureID").Value = uc.PictureID;
                cmd.Parameters.Add("Description", OleDbType.VarWChar, 2000, "Description").Value = uc.Description;
                cmd.Parameters.Add("Layout", OleDbType.VarBinary, 7500, "Layout").Value = uc.SerializeLayout();
                cmd.Parameters.Add("Account", OleDbType.VarWChar, 255, "Account").Value = uc.Account;
                cnn.Open();

                return cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Returns the member's Users row mapped by DataHelp.LoadUser, or null when the account is
        /// not found.
        /// </summary>
        public User GetUser(string account)
        {
            User u = null;
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                OleDbCommand myCommand = new OleDbCommand("SELECT * FROM [Users] where  [Account]=?", cnn);

                myCommand.Parameters.Add("Account", OleDbType.VarWChar, 255, "Account").Value = account;

                cnn.Open();
                using (OleDbDataReader dr = myCommand.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        u = DataHelp.LoadUser(dr);
                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return u;

        }


        /// <summary>
        /// Loads the full Users row to answer; true exactly when GetUser finds it.
        /// </summary>
        public bool AccountExists(string account)
        {
            User u = GetUser(account);
            if (u != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The comma join works as an inner join, so the config comes back only when the member has
        /// a group, a blog config and a root folder (ParentID 0); otherwise the result is null.
        /// </summary>
        public UserConfig GetUserConfig(string account)
        {
            UserConfig uc = null;
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                string sql = @"SELECT uc.*, ng.GroupName, ng.TotalSize, bc.BlogID, bc.ShowPostCount, bc.ShowCommentCount, dir.DirectoryID AS RootDirID
FROM User_UserConfig AS uc, User_Group AS ng, Blog_Config AS bc, SelroRel_Directory AS dir
WHERE (((uc.Account)=?) AND ((uc.GroupID)=[ng].[GroupID]) AND ((bc.Account)=[uc].[Account]) AND ((dir.Account)=? And (dir.Account)=[uc].[Account]) AND ((dir.ParentID)=0))";
                OleDbCommand myCommand = new OleDbCommand(sql, cnn);
                myCommand.Parameters.Add("Account", OleDbType.VarWChar, 255, "Account").Value = account;
                // The account is needed twice, once for each ? in the WHERE; the duplicate name
                // does not matter because binding is by position.
                myCommand.Parameters.Add("Account", OleDbType.VarWChar, 255, "Account").Value = account;
                cnn.Open();
                using (OleDbDataReader dr = myCommand.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        uc = DataHelp.LoadUserConfig(dr);
                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return uc;
        }

        /// <summary>
        /// Finds the blog's account first; "as string" gives null for no row or a DBNull account,
        /// and null is then returned without a second query.
        /// </summary>
        public UserConfig GetUserConfigByBlogID(int blogID)
        {
            string account;
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand("SELECT [Account] FROM [Blog_Config] WHERE [BlogID]=?", cnn);
                SetParameters(cmd, blogID);
                cnn.Open();
                account = cmd.ExecuteScalar() as string;
            }
            // The config itself is loaded by GetUserConfig on a new connection, with that method's
            // join rules.
            return account == null ? null : GetUserConfig(account);
        }

        public int CreateUserList(UserList ul)
        {
            using (OleDbConnection cnn = GetOleDbConnection())
            {

                string sql = @"INSERT INTO [User_List]([Account], [ListType], [Title], [Parameter], [SourceUrl],[Description])
VALUES(?,?,?,?,?,?)";

                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                cmd.Parameters.Add("Account", OleDbType.VarWChar, 255, "Account").Value = ul.Account;
                cmd.Parameters.Add("ListType", OleDbType.Integer, 4, "ListType").Value = ul.ListType;
                cmd.Parameters.Add("Title", OleDbType.VarWChar, 255, "Title").Value = ul.Title;
                cmd.Parameters.Add("Parameter", OleDbType.VarWChar, 255, "Parameter").Value = ul.Parameter;
                cmd.Parameters.Add("SourceUrl", OleDbType.VarWChar, 255, "SourceUrl").Value = ul.SourceUrl;
                cmd.Parameters.Add("Description", OleDbType.VarWChar, 255, "Description").Value = ul.Description;
                cnn.Open();
                cmd.ExecuteNonQuery();
                cmd.CommandText = "Select  @@Identity";
                return (int)cmd.ExecuteScalar();

            }
        }

        public int UpdateUserList(UserList ul)
        {
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                string sql = @"UPDATE [User_List]
SET  [Account]=?, [ListType]=?, 
    [Title]=?, 
    [Parameter]=?, 
    [SourceUrl]=?,
    [Description]=?
WHERE [ID]=@ID";

                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                cmd.Parameters.Add("Account", OleDbType.VarWChar, 255, "Account").Value = ul.Account;
                cmd.Parameters.Add("ListType", OleDbType.Integer, 4, "ListType").Value = ul.ListType;
                cmd.Parameters.Add("Title", OleDbType.VarWChar, 255, "Title").Value = ul.Title;
                cmd.Parameters.Add("Parameter", OleDbType.VarWChar, 255, "Parameter").Value = ul.Parameter;
                cmd.Parameters.Add("SourceUrl", OleDbType.VarWChar, 255, "SourceUrl").Value = ul.SourceUrl;
                cmd.Parameters.Add("Description", OleDbType.VarWChar, 255, "Description").Value = ul.Description;
                cmd.Parameters.Add("ID", OleDbType.Integer, 4, "ID").Value = ul.ID;
                cnn.Open();
                return cmd.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// Deletes one entry by ID and returns the number of rows removed.
        /// </summary>
        public int DelUserList(int ID)
        {
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand(@"  DELETE FROM [User_List] WHERE [ID]=?", cnn);
                {
                    cmd.Parameters.Add("ID", OleDbType.VarWChar, 4, "ID").Value = ID;
                    cnn.Open();
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns every User_List row of the account, mapped by DataHelp.LoadUserList; an account
        /// with none gives an empty list.
        /// </summary>
        public List<UserList> GetUserListByAccount(string account)
        {
            List<UserList> uls = new List<UserList>();
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                string sql = @"SELECT * FROM [User_List] where [Account]=?";
                OleDbCommand myCommand = new OleDbCommand(sql, cnn);
                myCommand.Parameters.Add("Account", OleDbType.VarWChar, 255, "Account").Value = account;
                cnn.Open();
                using (OleDbDataReader dr = myCommand.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        uls.Add(DataHelp.LoadUserList(dr));
                    }
                }

                // Closed before returning; the finally block still disposes the connection.
                cnn.Close();
                return uls;
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
        }
        #endregion



        #region ISpacesData 成员

        /// <summary>
        /// 发表信息
        /// </summary>
        /// <param name="blog"></param>
        /// <returns></returns>
        public int CreatePost(DayBook blog)
        {
            // Same insert and tag steps as the overload that takes links, but the Tags column is
            // built here and no category links are written; CreateUser uses this overload for the
            // welcome post.
            OleDbConnection cnn = this.GetOleDbConnection();
            try
            {
                StringBuilder tags = new StringBuilder();
                // Tags "a" and "b" become "a,b": each tag gets a trailing comma and the last comma
                // is removed; no tags give "".
                if (blog.Tags.Count > 0)
                {
                    for (int i = 0; i < blog.Tags.Count; i++)
                    {
                        tags.AppendFormat("{0},", blog.Tags[i]);
                    }
                    tags.Remove(tags.Length - 1, 1);
                }

                string sql = @"INSERT INTO [Blog_Content]([BlogID], [Author],[PostType],[EnableComment],[Hiding],[Price], [Title], [Text], [TitleUrl],[SourceName], [ParentID],[Tags], [FeedBackCount], [DateAdded], [DateUpdated]) VALUES(?,?,?,?,?,?,?,?,?, ?,?,?,?, ?,?)";


                OleDbCommand cmd = new OleDbCommand(sql, cnn);

                cmd.Parameters.Add("BlogID", OleDbType.Integer, 4, "BlogID").Value = blog.BlogID;
                cmd.Parameters.Add("Author", OleDbType.VarWChar, 50, "Author").Value = blog.Author;
                cmd.Parameters.Add("PostType", OleDbType.Integer, 4, "PostType").Value = (int)blog.PostType;
                cmd.Parameters.Add("EnableComment", OleDbType.Boolean, 1, "EnableComment").Value = blog.EnableComment;
                cmd.Parameters.Add("Hiding", OleDbType.Boolean, 1, "Hiding").Value = blog.Hiding;
                cmd.Parameters.Add("Price", OleDbType.Integer, 4, "Price").Value = blog.Price;
                cmd.Parameters.Add("Title", OleDbType.VarWChar, 255, "Title").Value = blog.Title;
                cmd.Parameters.Add("Text", OleDbType.VarWChar, 8000, "Text").Value = blog.Text;
                cmd.Parameters.Add("TitleUrl", OleDbType.VarWChar, 255, "TitleUrl").Value = blog.TitleUrl;
                cmd.Parameters.Add("SourceName", OleDbType.VarWChar, 255, "SourceName").Value = blog.SourceName;
                cmd.Parameters.Add("ParentID", OleDbType.Integer, 4, "ParentID").Value = blog.ParentID;
                cmd.Parameters.Add("Tags", OleDbType.VarWChar, 255, "Tags").Value = tags.ToString();
                // New posts start with no feedback, and DateUpdated below is filled from
                // DateAdded.
                cmd.Parameters.Add("FeedBackCount", OleDbType.Integer, 4, "FeedBackCount").Value = 0;

                cmd.Parameters.Add("DateAdded", OleDbType.VarWChar, 24, "DateAdded").Value = blog.DateAdded.ToString();
                cmd.Parameters.Add("DateUpdated", OleDbType.VarWChar, 24, "DateUpdated").Value = blog.DateAdded.ToString();

                cnn.Open();
                cmd.ExecuteNonQuery();
                cmd.CommandText = "Select  @@Identity";
                // @@Identity on the same connection returns the new post's ID for the statements
                // below.
                int postID = (int)cmd.ExecuteScalar();
                // Comment and FriendBlog posts raise the FeedBackCount of the post named by
                // ParentID, which DelPost lowers again.
                if (blog.PostType == PostType.Comment || blog.PostType == PostType.FriendBlog)
                {
                    cmd.CommandText = string.Format(@"Update Blog_Content Set FeedBackCount = FeedBackCount + 1 where [ID] ={0}", blog.ParentID);
                    cmd.ExecuteNonQuery();
                }
                // Each tag is found or created, then linked to the post; a failing link insert is
                // dropped and the loop goes on.
                foreach (string s in blog.Tags)
                {
                    cmd.CommandText = string.Format("SELECT [TagID] FROM [tbl_Tags] where [TagName]='{0}'",
                        Utils.SqlInput(s));
                    using (OleDbDataReader dr = cmd.ExecuteReader())
                    {
                        int TagID = 0;
                        if (dr.Read())
                        {
                            TagID = (int)dr["TagID"];
                            dr.Close();
                        }
                        else
                        {
                            dr.Close();
                            cmd.CommandText = String.Format("INSERT INTO [tbl_Tags]([TagName]) VALUES('{0}')",
                                Utils.SqlInput(s));
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = "Select  @@Identity";
                            TagID = (int)cmd.ExecuteScalar();
                        }
                        if (TagID > 0)
                        {
                            cmd.CommandText = String.Format("INSERT INTO [tbl_PostToTag]([PostID], [TagID]) VALUES({0},{1})",
                                postID, TagID);
                            try
                            {
                                cmd.ExecuteNonQuery();
                            }
                            catch
                            {
                                TagID = -1;
                            }
                        }
                    }
                }
                return postID;
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }

        }



        /// <summary>
        /// Rewrites a post and its tag links; the post's blog_Links rows are deleted and, unlike
        /// the overload taking a list, none are added back here.
        /// </summary>
        public int UpdatePost(DayBook blog)
        {
            // The Tags column text is built the same way as in CreatePost: "a,b" for the tags a
            // and b.
            StringBuilder tags = new StringBuilder();
            if (blog.Tags.Count > 0)
            {
                for (int i = 0; i < blog.Tags.Count; i++)
                {
                    tags.AppendFormat("{0},", blog.Tags[i]);
                }
                tags.Remove(tags.Length - 1, 1);
            }
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                // Old tag links and category links are removed before the update, and tag links
                // are written again below.
                string sql = string.Format("DELETE FROM [tbl_PostToTag] WHERE  [PostID]={0}", blog.ID);
                OleDbCommand cmd = new OleDbCommand(sql, cnn);

                cnn.Open();
                cmd.ExecuteNonQuery();

                sql = string.Format("DELETE FROM [blog_Links] WHERE [PostID]={0}", blog.ID);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                sql = @"UPDATE [Blog_Content]
SET   
       [BlogID]=?,
[Author]=?,
[PostType]=?,
      [EnableComment]=?,
       [Hiding]=?,
       [Price]=?,
      [Title]=?,
      [Text]=?, 
       [TitleUrl]=?,
      [SourceName]=?,
        [ParentID]=?,     
[Tags]=?,
[FeedBackCount]=?,
      [DateAdded]=?,

      [DateUpdated]=?
WHERE [ID]=?";

                cmd.CommandText = sql;
                // Bound in SET order, with ID last for the WHERE.
                cmd.Parameters.Add("BlogID", OleDbType.Integer, 4, "BlogID").Value = blog.BlogID;
                cmd.Parameters.Add("Author", OleDbType.VarWChar, 255, "Author").Value = blog.Author;
                cmd.Parameters.Add("PostType", OleDbType.Integer, 4, "PostType").Value = (int)blog.PostType;
                cmd.Parameters.Add("EnableComment", OleDbType.Boolean, 1, "EnableComment").Value = blog.EnableComment;
                cmd.Parameters.Add("Hiding", OleDbType.Boolean, 1, "Hiding").Value = blog.Hiding;
                cmd.Parameters.Add("Price", OleDbType.Integer, 4, "Price").Value = blog.Price;
                cmd.Parameters.Add("Title", OleDbType.VarWChar, 255, "Title").Value = blog.Title;
                cmd.Parameters.Add("Text", OleDbType.VarWChar, 8000, "Text").Value = blog.Text;
                cmd.Parameters.Add("TitleUrl", OleDbType.VarWChar, 255, "TitleUrl").Value = blog.TitleUrl;
                cmd.Parameters.Add("SourceName", OleDbType.VarWChar, 255, "SourceName").Value = blog.SourceName;
                cmd.Parameters.Add("ParentID", OleDbType.Integer, 4, "ParentID").Value = blog.ParentID;
                cmd.Parameters.Add("Tags", OleDbType.VarWChar, 255, "Tags").Value = tags.ToString();
                cmd.Parameters.Add("FeedBackCount", OleDbType.Integer, 4, "FeedBackCount").Value = blog.FeedBackCount;
                cmd.Parameters.Add("DateAdded", OleDbType.VarWChar, 30, "DateAdded").Value = blog.DateAdded.ToString();
                cmd.Parameters.Add("DateUpdated", OleDbType.VarWChar, 30, "DateUpdated").Value = blog.DateUpdated.ToString();
                cmd.Parameters.Add("ID", OleDbType.Integer, 4, "ID").Value = blog.ID;
                cmd.ExecuteNonQuery();

                int postID = blog.ID;

                // Tags are handled as in the other overloads: find or create each tag, then link
                // it to the post.
                foreach (string s in blog.Tags)
                {
                    cmd.CommandText = string.Format("SELECT [TagID] FROM [tbl_Tags] where [TagName]='{0}'",
                        Utils.SqlInput(s));
                    using (OleDbDataReader dr = cmd.ExecuteReader())
                    {
                        int TagID = 0;
                        if (dr.Read())
                        {
                            TagID = (int)dr["TagID"];
                        }
                        else
                        {
                            dr.Close();
                            cmd.CommandText = String.Format("INSERT INTO [tbl_Tags]([TagName]) VALUES('{0}')",
                                Utils.SqlInput(s));
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = "Select  @@Identity";
                            TagID = (int)cmd.ExecuteScalar();
                        }
                        dr.Close();
                        if (TagID > 0)
                        {
                            cmd.CommandText = String.Format("INSERT INTO [tbl_PostToTag]([PostID], [TagID]) VALUES({0},{1})",
                                postID, TagID);
                            try
                            {
                                cmd.ExecuteNonQuery();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            // 1 is returned whenever no exception escapes.
            return 1;
        }

        /// <summary>
        /// 获取最近N条信息
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<DayBook> GetNewPosts(int count)
        {
            List<DayBook> blogs = new List<DayBook>();
            // count is formatted into TOP; only PostType 1 rows are returned, rows with the fixed
            // author CreateUser gives its welcome post are left out, and the highest IDs come
            // first.
            string sql = "select top {0} * from view_Content where postType=1 and Author<>'系统' order by [ID] desc";

            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                // count must be a positive number for TOP to be valid SQL.
                OleDbCommand cmd = new OleDbCommand(string.Format(sql, count), cnn);
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        blogs.Add(DataHelp.LoadDayBook(dr));
                    }
                }

            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return blogs;
        }

        /// <summary>
        /// 获取文章
        /// </summary>
        /// <param name="postID">文章的ID</param>
        /// <param name="blogID">blog的ID</param>
        /// <returns></returns>
        public DayBook GetPost(int postID, int blogID)
        {
            // Counts a view before reading, so a missing post still runs the UPDATE, which changes
            // nothing; null is returned when the post or its blog config is missing.
            DayBook blog = null;
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                string sql = @"UPDATE [blog_Content]
SET   [WebCount]=[WebCount]+1,[WebLastUpdated]=now()
WHERE [ID]={0}";
                OleDbCommand cmd = new OleDbCommand(string.Format(sql, postID), cnn);
                cnn.Open();
                cmd.ExecuteNonQuery();

                cmd.CommandText =
                    string.Format(@"SELECT b.* , c.Account as Account FROM blog_Content b, Blog_Config  c 
where b.BlogID=c.BlogID and b.ID={0}",
                    postID);
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        blog = DataHelp.LoadDayBook(dr);
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return blog;
        }

        /// <summary>
        /// 删除一条信息
        /// </summary>
        /// <param name="postID"></param>
        /// <returns></returns>
        public int DelPost(int postID)
        {
            // Returns -1 for an unknown post and 1 otherwise; what else is deleted depends on the
            // post's type, read first.
            string sql = "";
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                OleDbCommand cmd = new OleDbCommand(string.Format(sql, postID), cnn);
                cnn.Open();

                // ParentID and PostType are read before anything is deleted, since the branches
                // below need them.
                cmd.CommandText = string.Format(@"SELECT  [ParentID],[PostType] FROM [Blog_Content] where [ID]={0}",
                    postID);
                int ParentID = 0;
                PostType pt;
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        ParentID = (int)dr[0];
                        // The stored int is cast back to PostType, so an unknown number gives an
                        // enum value outside the named ones, which takes the else branch.
                        pt = (PostType)(int)dr[1];
                    }
                    else
                    {
                        return -1;
                    }
                    // The reader is closed before the same command runs the deletes.
                    dr.Close();
                    if (pt == PostType.Comment || pt == PostType.FriendBlog)
                    {
                        // A comment or friend post lowers its parent's FeedBackCount; the ">0"
                        // guard keeps the count from going below 0.
                        cmd.CommandText = string.Format(@"UPDATE [Blog_Content] SET  [FeedBackCount]=[FeedBackCount]-1 WHERE [ID]={0} and [FeedBackCount]>0",
                            ParentID);
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        // Any other post loses its category links, its tag links and its direct
                        // child rows before its own row is deleted.
                        cmd.CommandText = string.Format("DELETE FROM [blog_Links] WHERE [PostID]={0}", postID);
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = string.Format("DELETE FROM [tbl_PostToTag] WHERE  [PostID]={0}", postID);
                        cmd.ExecuteNonQuery();
                        // Only rows whose ParentID is this post are removed.
                        cmd.CommandText = string.Format("DELETE FROM [Blog_Content] WHERE [ParentID]={0}", postID);
                        cmd.ExecuteNonQuery();
                    }
                    // The post's own row is deleted last, in both branches.
                    cmd.CommandText = string.Format("DELETE FROM [Blog_Content] WHERE [ID]={0}", postID);
                    cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }

            return 1;
        }

        /// <summary>
        /// Returns every comment on parentID, oldest first, by reading all rows through ReadPage
        /// with page 1 and size int.MaxValue.
        /// </summary>
        public List<DayBook> GetFeedBack(int parentID)
        {
            List<DayBook> list = new List<DayBook>();
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand("SELECT * FROM [view_Content] WHERE [ParentID]=? AND [PostType]=? ORDER BY [ID]", cnn);
                SetParameters(cmd, parentID, (int)PostType.Comment);
                cnn.Open();
                // With pageIndex 1 the skip count is 0 and the size is int.MaxValue, so every row
                // is kept; the returned total is not needed here.
                ReadPage(cmd, 1, int.MaxValue, list, DataHelp.LoadDayBook);
            }
            return list;
        }



        /// <summary>
        /// 分页获取信息
        /// </summary>
        /// <param name="p"></param>
        /// <param name="TotalRecords"></param>
        /// <returns></returns>
        public List<DayBook> GetPagedPost(Spaces.Blog.PagedPost p, out int TotalRecords)
        {
            // Pages a blog's posts by most recent update: every matching ID is collected first,
            // then the slice for the page is loaded.
            List<DayBook> blogs = new List<DayBook>();
            OleDbConnection cnn = GetOleDbConnection();
            try
            {

                StringBuilder s = new StringBuilder();
                s.AppendFormat("select  [ID] from blog_Content as p ");
                // With a category, posts are joined to blog_Links and blog_Categories; the format
                // puts BlogID in {0} and CategoryID in {1}.
                if (p.CategoryID > 0)
                {
                    s.AppendFormat(
                        ",blog_Categories AS c, blog_Links AS l WHERE c.CategoryID=l.CategoryID and (p.ID=l.PostID ) and c.CategoryID={1} and p.BlogID={0}  ",

                    p.BlogID, p.CategoryID);
                }
                else
                {
                    // Without a category only the blog filter applies, so the type and hiding
                    // filters below can start with "and".
                    s.AppendFormat(" where p.blogID={0} ", p.BlogID);
                }
                if (p.PostType != PostType.Share)//分享类型不在此列，包括公开的日记,心情
                {
                    // Any other PostType filters on its number.
                    s.AppendFormat(" and p.PostType={0} ",
                        (int)p.PostType);
                }
                // When p.Hiding is true the filter is p.hiding=False, as the bool formats as
                // False, so hidden posts are left out; when false, no hiding filter is added.
                if (p.Hiding)
                {
                    s.AppendFormat(" and p.hiding={0}",
                        !p.Hiding);
                }
                // The ID list is ordered by DateUpdated, which decides which posts fall on which
                // page.
                s.Append(" order by p.[DateUpdated] desc");

                OleDbCommand cmd = new OleDbCommand(s.ToString(), cnn);
                List<int> IDs = new List<int>();
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        IDs.Add((int)dr[0]);
                    }
                }
                TotalRecords = IDs.Count;
                if (TotalRecords < 1) return blogs;


                // PageIndex 2 with PageSize 10 takes IDs[10] through IDs[19]; a page past the end
                // returns an empty list with TotalRecords still set.
                int startIndex = p.PageSize * p.PageIndex - p.PageSize;
                int endIndex = (startIndex + p.PageSize);
                StringBuilder ids = new StringBuilder();
                if (TotalRecords > startIndex)
                {
                    for (int i = startIndex; i < TotalRecords && i < endIndex; i++)
                    {
                        ids.AppendFormat("{0},", IDs[i]);
                    }
                }
                else return blogs;
                if (ids.Length > 1)
                    ids.Remove(ids.Length - 1, 1);

                // Within the page the rows are ordered by DateAdded, which can differ from the
                // DateUpdated order that chose them.
                cmd.CommandText = string.Format(
                        @"SELECT b.* , c.Account as Account FROM blog_Content b, Blog_Config  c 
where b.BlogID=c.BlogID and b.[ID] in ({0}) order by b.dateadded desc"
                        , ids.ToString());

                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        blogs.Add(DataHelp.LoadDayBook(dr));

                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return blogs;
        }

        /// <summary>
        /// 分页获取回复信息
        /// </summary>
        /// <param name="p"></param>
        /// <param name="TotalRecords"></param>
        /// <returns></returns>
        public List<DayBook> GetPagedFeedBack(Spaces.Blog.PagedFeedBack p, out int TotalRecords)
        {
            // Pages the child rows of p.ParentID newest first; the rows have no owner account
            // column, unlike GetBlogTopic and GetAllPagedFeedBack.
            List<DayBook> blogs = new List<DayBook>();
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                string sql = string.Format(
                        "select  [ID] from blog_Content where  ParentID ={0}  order by [DateAdded] desc",
                        p.ParentID);
                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                List<int> IDs = new List<int>();
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        IDs.Add((int)dr[0]);
                    }
                }
                TotalRecords = IDs.Count;
                if (TotalRecords < 1) return blogs;


                // Same slice rule as GetPagedPost: positions PageSize*(PageIndex-1) up to, not
                // including, PageSize*PageIndex.
                int startIndex = p.PageSize * p.PageIndex - p.PageSize;
                int endIndex = (startIndex + p.PageSize);
                StringBuilder ids = new StringBuilder();
                if (TotalRecords > startIndex)
                {
                    for (int i = startIndex; i < TotalRecords && i < endIndex; i++)
                    {
                        ids.AppendFormat("{0},", IDs[i]);
                    }
                }
                else return blogs;
                // Removes the trailing comma so the IN list is valid.
                if (ids.Length > 1)
                    ids.Remove(ids.Length - 1, 1);
                cmd.CommandText =
                    string.Format(@"SELECT b.* ,b.Text as Content FROM blog_Content b where  b.[ID] in ({0}) order by b.dateadded desc"
                                     , ids.ToString());

               
                        using (OleDbDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                blogs.Add(DataHelp.LoadDayBook(dr));

                            }
                        }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return blogs;

        }

        /// <summary>
        /// 搜索发表过的信息,评论意外
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns></returns>
        public List<DayBook> FindPosts(string sql)
        {
            return null;
        }


        /// <summary>
        /// 创建分类
        /// </summary>
        /// <param name="bc"></param>
        /// <returns></returns>
        public int CreateBlogCategory(Spaces.Blog.BlogCategory bc)
        {
            // Inserts a category and returns its new ID, read through @@Identity on the same
            // connection.
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                string sql = @"INSERT INTO blog_Categories ( Title, Active, CategoryType, [Description], BlogID,ParentID,UpdateTime )
VALUES (?,?, ?, ?, ?,?,?)";

                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                cmd.Parameters.Add("Title", OleDbType.VarWChar, 255, "Title").Value = bc.Title;

                // IsActive is bound as a Boolean; the values are bound in the order of the column
                // list.
                cmd.Parameters.Add("Active", OleDbType.Boolean, 4, "@Active").Value = bc.IsActive;
                cmd.Parameters.Add("CategoryType", OleDbType.Integer, 4, "CategoryType").Value = bc.CategoryType;
                cmd.Parameters.Add("Description", OleDbType.VarWChar, 255, "Description").Value = bc.Description;
                cmd.Parameters.Add("BlogID", OleDbType.Integer, 4, "BlogID").Value = bc.BlogID;
                cmd.Parameters.Add("ParentID", OleDbType.Integer, 4, "ParentID").Value = bc.ParentID;
                // UpdateTime is the current time as text in the current culture's format.
                cmd.Parameters.Add("UpdateTime", OleDbType.VarWChar, 255, "UpdateTime").Value = DateTime.Now.ToString();

                cnn.Open();
                cmd.ExecuteNonQuery();
                cmd.CommandText = "Select  @@Identity";
                return (int)cmd.ExecuteScalar();
            }
        }
        /// <summary>
        /// 更新分类
        /// </summary>
        /// <param name="bc"></param>
        /// <returns></returns>
        public int UpdateBlogCategory(Spaces.Blog.BlogCategory bc)
        {
            // Single quotes are removed from Title and Description rather than doubled, so "it's"
            // is stored as "its"; the statement runs through ExeSql, so it joins an open
            // transaction, and 1 is always returned.
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                string sql = @"UPDATE [blog_Categories]
SET  [Title]='{2}', [Active]={3}, [BlogID]={0}, 
[CategoryType]={4}, [Description]='{5}',
 [ParentID]={6}
WHERE [CategoryID]={1}";

                // IsActive formats as True or False in the text; CategoryType is written as its
                // int value.
                sql = string.Format(sql, bc.BlogID, bc.CategoryID, bc.Title.Replace("'", ""), bc.IsActive,
                    (int)bc.CategoryType, bc.Description.Replace("'", ""), bc.ParentID);
                ExeSql(sql);
                return 1;


            }
        }
        /// <summary>
        /// 删除分类
        /// </summary>
        /// <param name="categoryID"></param>
        /// <returns></returns>
        public int DelBlogCategory(int categoryID)
        {
            // Deletes the category, then its link rows, and returns the number of link rows
            // removed.
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                string sql = @" DELETE FROM [blog_Categories] WHERE [CategoryID]=? ";

                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                cnn.Open();
                cmd.Parameters.Add("CategoryID", OleDbType.Integer, 4, "CategoryID").Value = categoryID;

                cmd.ExecuteNonQuery();
                // The CategoryID parameter added above still binds the ? of this second statement.
                cmd.CommandText = "DELETE FROM [blog_Links] WHERE [CategoryID]=?";
                return cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// 获取某个blog所有分类
        /// </summary>
        /// <param name="blogID"></param>
        /// <returns></returns>
        public List<Spaces.Blog.BlogCategory> GetBlogCategoryByBlogID(int blogID)
        {

            // Returns every category of one blog, in the order Jet returns them.
            List<Spaces.Blog.BlogCategory> list = new List<Spaces.Blog.BlogCategory>();

            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                string sql = @"SELECT * FROM [blog_Categories] where [blogID]=?";

                OleDbCommand myCommand = new OleDbCommand(sql, cnn);
                myCommand.Parameters.Add("blogID", OleDbType.Integer, 4, "blogID").Value = blogID;
                cnn.Open();

                using (OleDbDataReader dr = myCommand.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadBlogCategory(dr));
                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return list;
        }

        //根据blog获取某文章的分类
        public List<Spaces.Blog.BlogCategory> GetBlogCategoryByPostID(int postID)
        {

            // A category appears once for each link row joining it to the post.
            string sql = @"SELECT c.* FROM [blog_Categories] c 
inner join [blog_Links] l 
on (c.CategoryID=l.CategoryID and PostID=?)";
            List<Spaces.Blog.BlogCategory> list = new List<Spaces.Blog.BlogCategory>();

            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                OleDbCommand myCommand = new OleDbCommand(sql, cnn);
                myCommand.Parameters.Add("PostID", OleDbType.Integer, 4, "PostID").Value = postID;
                cnn.Open();

                using (OleDbDataReader dr = myCommand.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadBlogCategory(dr));
                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return list;
        }




        /// <summary>
        /// 获取某个用户的所有分类
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public List<Spaces.Blog.BlogCategory> GetBlogCategoryByAccount(string account)
        {
            List<Spaces.Blog.BlogCategory> list = new List<Spaces.Blog.BlogCategory>();

            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                // Finds the account's categories through its blog config, newest category ID
                // first.
                string sql = @"SELECT bc.*,con.BlogID as BlogID
FROM blog_Categories AS bc INNER JOIN Blog_Config AS con ON bc.blogID=con.BlogID
WHERE con.[Account]=? order by bc.CategoryID desc";

                OleDbCommand myCommand = new OleDbCommand(sql, cnn);

                myCommand.Parameters.Add("Account", OleDbType.VarWChar, 255, "Account").Value = account;
                cnn.Open();
                using (OleDbDataReader dr = myCommand.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadBlogCategory(dr));
                    }
                }
                // Closed before the finally block, which still disposes it.
                cnn.Close();
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return list;

        }
        /// <summary>
        /// 获取一个分类
        /// </summary>
        /// <param name="categoryID"></param>
        /// <returns></returns>
        public Spaces.Blog.BlogCategory GetBlogCategory(int categoryID)
        {
            // Returns the category with this ID, or null when none exists.
            Spaces.Blog.BlogCategory bc = null;

            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                string sql = @"SELECT * FROM [blog_Categories] where [CategoryID]=?";

                OleDbCommand myCommand = new OleDbCommand(sql, cnn);
                myCommand.Parameters.Add("CategoryID", OleDbType.Integer, 4, "CategoryID").Value = categoryID;
                cnn.Open();

                using (OleDbDataReader dr = myCommand.ExecuteReader())
                {
                    if (dr.Read())
                        bc = DataHelp.LoadBlogCategory(dr);
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return bc;
        }
        /// <summary>
        /// 文章添加进分类
        /// </summary>
        /// <param name="l"></param>
        /// <returns></returns>
        public int CreateLink(Spaces.Blog.Link l)
        {
            // Booleans format as True or False, and Updated comes from Jet's Now(); the statement
            // goes through ExeSql, so it joins an open transaction, and 1 is returned.
            string formatStr =
                @"INSERT INTO [blog_Links]([CategoryID], [BlogID], [PostID], [NewWindow], [Active], [Updated])
VALUES({0},{1},{2},{3},{4}, now())";
            this.ExeSql(string.Format
            (
            formatStr,
            l.CategoryID, l.BlogID, l.PostID, l.NewWindow, l.IsActive
            ));
            return 1;
        }
        /// <summary>
        /// 分页显示留言
        /// </summary>
        /// <param name="p"></param>
        /// <param name="TotalRecords"></param>
        /// <returns></returns>
        public List<DayBook> GetAllPagedFeedBack(Spaces.Blog.PagedFeedBack p, out int TotalRecords)
        {

            // Pages the PostType 8 rows of p.BlogID, newest first, mapped with LoadBlogComment and
            // carrying the blog owner's account.
            List<DayBook> blogs = new List<DayBook>();
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                string sql =
                    string.Format("select  [ID] from blog_Content where blog_Content.BlogID = {0} and PostType=8 order by [DateAdded] desc",
                       p.BlogID);
                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                List<int> IDs = new List<int>();
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        IDs.Add((int)dr[0]);
                    }
                }
                TotalRecords = IDs.Count;
                if (TotalRecords < 1) return blogs;


                // The same page slice as in GetPagedPost; a page past the end returns an empty
                // list with TotalRecords set.
                int startIndex = p.PageSize * p.PageIndex - p.PageSize;
                int endIndex = (startIndex + p.PageSize);
                StringBuilder ids = new StringBuilder();
                if (TotalRecords > startIndex)
                {
                    for (int i = startIndex; i < TotalRecords && i < endIndex; i++)
                    {
                        ids.AppendFormat("{0},", IDs[i]);
                    }
                }
                else return blogs;
                if (ids.Length > 1)
                    ids.Remove(ids.Length - 1, 1);
                cmd.CommandText =
                    string.Format(@"SELECT b.*,b.Text as Content ,bc.Account as Account FROM blog_Content b , blog_Config bc 
 where b.blogID=bc.blogID and b.[ID] in ({0}) order by b.dateadded desc"
                                     , ids.ToString());

                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        blogs.Add(DataHelp.LoadBlogComment(dr));
                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return blogs;

        }

        /// <summary>
        /// 根据标签获取信息列表
        /// </summary>
        /// <param name="p"></param>
        /// <param name="TotalRecords"></param>
        /// <returns></returns>
        public List<DayBook> GetPagedPostsByTag(Spaces.Blog.PagedTag p, out int TotalRecords)
        {
            // Pages the visible PostType 1 posts carrying p.TagName, highest ID first; a BlogID
            // above 0 limits the search to that blog.
            List<DayBook> blogs = new List<DayBook>();
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                string sql = string.Empty;
                if (p.BlogID > 0)
                {
                    sql = @"SELECT DISTINCT [ID]
FROM blog_Content
WHERE [ID] in(
SELECT pt.PostID  FROM [tbl_Tags] tag , [tbl_PostToTag] pt,blog_Content bc  where tag.TagID=pt.TagID and tag.TagName='{1}' and bc.ID=pt.PostID and  bc.BlogID={0} and PostType=1 and bc.hiding=0
)
ORDER BY [ID] DESC";
                    // The tag name is quoted with Utils.SqlInput; {0} is the blog ID.
                    sql = string.Format(sql, p.BlogID, Utils.SqlInput(p.TagName));
                }
                else
                {
                    sql = @"SELECT DISTINCT [ID]
FROM blog_Content
WHERE [ID] in(
SELECT pt.PostID  FROM [tbl_Tags] tag , [tbl_PostToTag] pt,blog_Content bc  where tag.TagID=pt.TagID and tag.TagName='{1}' and bc.ID=pt.PostID and   PostType=1 and bc.hiding=0
)
ORDER BY [ID] DESC";
                    // This form has no {0}, so BlogID has no effect and every blog's posts are
                    // searched.
                    sql = string.Format(sql, p.BlogID, Utils.SqlInput(p.TagName));
                }

                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                List<int> IDs = new List<int>();
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        IDs.Add((int)dr[0]);
                    }
                }
                TotalRecords = IDs.Count;
                // With no tagged posts the empty list returns and TotalRecords is 0.
                if (TotalRecords < 1) return blogs;


                int startIndex = p.PageSize * p.PageIndex - p.PageSize;
                int endIndex = (startIndex + p.PageSize);
                StringBuilder ids = new StringBuilder();
                if (TotalRecords > startIndex)
                {
                    for (int i = startIndex; i < TotalRecords && i < endIndex; i++)
                    {
                        ids.AppendFormat("{0},", IDs[i]);
                    }

                }
                else return blogs;
                if (ids.Length > 1)
                    ids.Remove(ids.Length - 1, 1);

                // The page is then ordered by DateAdded, which can differ from the ID order used
                // to slice it.
                cmd.CommandText = string.Format(
                        @"SELECT b.* , c.Account as Account FROM blog_Content b, Blog_Config  c where b.BlogID=c.BlogID and b.[ID] in ({0}) order by b.dateadded desc"
                        , ids.ToString());

                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        blogs.Add(DataHelp.LoadDayBook(dr));
                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return blogs;
        }

        /// <summary>
        /// 分页获取标签
        /// </summary>
        /// <param name="blogID"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<Spaces.TagItem> GetTagTop(int blogID, int count)
        {
            // Returns the count most used tags with their number of uses; blogID 0 makes "{0}=0"
            // true and counts every blog, any other value counts one blog.
            string sql = @"SELECT top {1} tag.TagName as TagName, Count(tag.TagID) AS RefCount
FROM (tbl_Tags AS tag INNER JOIN tbl_PostToTag AS pt ON tag.TagID=pt.TagID) INNER JOIN Blog_Content AS bc ON bc.ID=pt.PostID
WHERE ({0}=0 OR bc.BlogID={0})
GROUP BY tagName
ORDER BY Count(tag.TagID) DESC";
            List<Spaces.TagItem> list = new List<Spaces.TagItem>();
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                // blogID fills {0} and count fills {1}, the TOP value.
                OleDbCommand cmd = new OleDbCommand(string.Format(sql, blogID, count), cnn);
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadTagItem(dr));
                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return list;
        }

        public SiteStatus GetSiteStatus()
        {
            // One query returns every count as a column of a single row; IIf turns a Sum over no
            // rows, which is null, into 0.
            SiteStatus ss = new SiteStatus();
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand(@"SELECT (SELECT Count(*) FROM [Users]) AS UserCount,
(SELECT Count(*) FROM [Blog_Content] WHERE [PostType] IN (1,2)) AS PostCount,
(SELECT Count(*) FROM [Blog_Content] WHERE [PostType]=8) AS CommentCount,
(SELECT IIf(Sum([WebCount]+[AggCount]) Is Null, 0, Sum([WebCount]+[AggCount])) FROM [Blog_Content]) AS PostHitCount,
(SELECT Count(*) FROM [blog_Categories]) AS BlogCategoryCount,
(SELECT Count(*) FROM [blog_Links]) AS LinkCount,
(SELECT Count(*) FROM [tbl_Tags]) AS TagCount,
(SELECT Count(*) FROM [tbl_PostToTag]) AS TagRefCount,
(SELECT Count(*) FROM [SelroRel_Directory]) AS DirectoryCount,
(SELECT Count(*) FROM [SelroRel_Resource]) AS FileCount,
(SELECT IIf(Sum([FileSize]) Is Null, 0, Sum([FileSize])) FROM [SelroRel_Resource]) AS FileSize,
(SELECT Count(*) FROM [SelroRel_FileKey]) AS FileKeyCount,
(SELECT Count(*) FROM [User_List]) AS ListCount", cnn);
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    // If no row is read, the SiteStatus created above is returned with its default
                    // values.
                    if (dr.Read())
                        ss = DataHelp.LoadSiteStatus(dr);
                }
            }
            return ss;

        }

        /// <summary>
        /// 彻底删除某个用户.数据无法恢复
        /// </summary>
        /// <param name="Account"></param>
        public void DelUser(string Account)
        {
            // Removes a member and their content in an order where each subquery still finds the
            // rows it needs; there is no transaction, so a failure leaves the earlier deletes
            // done.
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                int blogID = 0;
                // Without a blog config the method returns before deleting anything.
                string sql = string.Format("Select [BlogID] from Blog_Config WHERE [Account]='{0}'"
                     , SqlText(Account));
                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        blogID = (int)dr[0];
                    else
                        return;
                }
                // Tag links of the blog's PostType 1 posts go first, while those posts still exist
                // for the subquery.
                sql = string.Format(@"delete From Tbl_PostToTag where PostID 
in( Select [ID] from blog_Content where postType=1 and BlogID={0})", blogID);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                sql = string.Format("DELETE FROM [blog_Links] WHERE BlogID={0}"
                    , blogID);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                sql = string.Format("DELETE FROM [blog_Categories] WHERE BlogID={0}"
                     , blogID);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                // Removes the blog's own rows and every row whose parent is one of its PostType 1
                // posts, including replies stored under other blogs.
                sql = string.Format(@"delete From blog_Content where   [ParentID] 
in (Select [ID] from blog_Content where postType=1 and BlogID={0}) 
or BlogID={0} ", blogID);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                // Files are deleted before the folders, because the subquery finds them through
                // SelroRel_Directory.
                sql = string.Format(@"delete From SelroRel_Resource where 
DirectoryID in(SELECT [DirectoryID] FROM [SelroRel_Directory] where [Account]='{0}')"
                  , SqlText(Account));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                sql = string.Format(@"delete From [SelroRel_Directory] where [Account]='{0}'"
                    , SqlText(Account));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                sql = string.Format("DELETE FROM [User_Links] WHERE [Account]='{0}' "
                , SqlText(Account));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                sql = string.Format("DELETE FROM [SelroRel_filekey] WHERE [Account]='{0}'"
                    , SqlText(Account));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                sql = string.Format("DELETE FROM [User_List] WHERE  [Account]='{0}'"
                    , SqlText(Account));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                sql = string.Format("DELETE FROM [SelroRel_Domain] WHERE [Account]='{0}'"
                    , SqlText(Account));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                sql = string.Format("Delete From [User_UserConfig] WHERE [Account]='{0}'"
                      , SqlText(Account));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                // The Users row goes last, after every table that refers to the account.
                sql = string.Format("DELETE FROM [Users] WHERE [Account]='{0}'", SqlText(Account));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
        }

        /// <summary>
        /// 分页用户配置
        /// </summary>
        /// <param name="p"></param>
        /// <param name="TotalRecords"></param>
        /// <returns></returns>
        public List<UserConfig> GetUserConfigPaged(PagedUser p, out int TotalRecords)
        {
            // Pages member configs by collecting UserIDs, optionally of one group, then loading
            // the slice with the config, blog, group and root folder columns.
            List<UserConfig> userConfigs = new List<UserConfig>();

            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                string sql = string.Empty;
                if (p.GroupID > 0)
                {
                    sql = string.Format(@"SELECT [UserID] FROM [Users] u Inner Join [User_UserConfig] uc on uc.Account=u.Account where uc.GroupID={0}", p.GroupID);
                }
                else
                {
                    // GroupID 0 or below selects every user.
                    sql = @"SELECT [UserID] from [Users] ";
                }
                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                List<int> IDs = new List<int>();
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        IDs.Add((int)dr[0]);
                    }
                }
                TotalRecords = IDs.Count;
                if (TotalRecords < 1) return userConfigs;


                // Same slice rule as the other paged reads: PageSize*(PageIndex-1) up to
                // PageSize*PageIndex.
                int startIndex = p.PageSize * p.PageIndex - p.PageSize;
                int endIndex = (startIndex + p.PageSize);
                StringBuilder ids = new StringBuilder();
                if (TotalRecords > startIndex)
                {
                    for (int i = startIndex; i < TotalRecords && i < endIndex; i++)
                    {
                        ids.AppendFormat("{0},", IDs[i]);
                    }

                }
                else return userConfigs;
                if (ids.Length > 1)
                    ids.Remove(ids.Length - 1, 1);

                // The inner joins drop users lacking a config, blog config or group, so a page can
                // hold fewer rows than its IDs; the LEFT JOIN keeps users without a root folder.
                cmd.CommandText = string.Format(
                            @"SELECT u.UserID, c.Account, c.AvatarImage, c.Created, c.GroupID, c.GuestLimits, c.Encoding, c.Server, c.Title, c.Theme, c.Language, c.EnableBlog, c.EnableDisk, c.PictureID, c.Description, c.Layout, bc.BlogID, bc.ShowPostCount, bc.ShowCommentCount, ug.TotalSize, ug.GroupName, dir.DirectoryID AS RootDirID
FROM (((Users AS u INNER JOIN User_UserConfig AS c ON u.Account=c.Account) INNER JOIN blog_Config AS bc ON bc.Account=u.Account) INNER JOIN User_Group AS ug ON c.GroupID=ug.GroupID) LEFT JOIN SelroRel_Directory AS dir ON (dir.Account=u.Account and dir.ParentID=0)
 WHERE u.UserID In ({0})"
                           , ids.ToString());

                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        userConfigs.Add(DataHelp.LoadUserConfig(dr));
                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return userConfigs;
        }

        public List<DayBook> Blog_GetAllPostsByMonth(int blogID, int Year, int Month)
        {
            List<DayBook> list = new List<DayBook>();
            // Month 12 covers the first of December up to the first of January of the next year
            // through AddMonths; a Month outside 1 to 12 throws ArgumentOutOfRangeException.
            DateTime start = new DateTime(Year, Month, 1);
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                OleDbCommand cmd = new OleDbCommand(@"SELECT * FROM [view_Content] WHERE [BlogID]=? AND [PostType] IN (1,2)
AND [DateAdded]>=? AND [DateAdded]<? ORDER BY [ID] DESC", cnn);
                // The range is half-open: from the start of the month, inclusive, to the start of
                // the next month, exclusive.
                SetParameters(cmd, blogID, start, start.AddMonths(1));
                cnn.Open();
                // Page 1 with int.MaxValue keeps every matching row.
                ReadPage(cmd, 1, int.MaxValue, list, DataHelp.LoadDayBook);
            }
            return list;
        }

        /// <summary>
        /// Sets the command's ? parameters, in order, to the values.
        /// </summary>
        private static void SetParameters(OleDbCommand cmd, params object[] values)
        {
            // Clearing first lets one command run several statements, each with its own values.
            cmd.Parameters.Clear();
            for (int i = 0; i < values.Length; i++)
            {
                // int maps to Integer, bool to Boolean, byte[] to VarBinary, and everything else,
                // strings, dates and null included, to VarWChar.
                OleDbType type = values[i] is int ? OleDbType.Integer : values[i] is bool ? OleDbType.Boolean
                    : values[i] is byte[] ? OleDbType.VarBinary : OleDbType.VarWChar;
                // The names p0, p1, ... are only labels since OleDb binds by position; size 0 lets
                // the provider take the size from the value.
                cmd.Parameters.Add("p" + i, type, 0, "p" + i).Value = values[i];
            }
        }

        /// <summary>
        /// Reads one page of the command's rows; returns the count of all its rows.
        /// </summary>
        private static int ReadPage<T>(OleDbCommand cmd, int pageIndex, int pageSize, List<T> list, Func<IDataReader, T> load)
        {
            int total = 0;
            using (OleDbDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    // Page 2 of size 10 keeps rows 10 to 19: total counts every row, a row is kept
                    // once 10 earlier rows were seen and while fewer than 10 are kept; a pageIndex
                    // below 1 behaves like 1.
                    if (total++ >= (pageIndex - 1) * pageSize && list.Count < pageSize)
                        list.Add(load(dr));
                }
            }
            // Every row is read to count them, so the total covers the whole result, not just the
            // page.
            return total;
        }

        /// <summary>
        /// Makes the member's forum profile if they have none; returns the command, open on cnn.
        /// </summary>
        private static OleDbCommand CreateForumUser(OleDbConnection cnn, string account)
        {
            // INSERT ... SELECT adds the row only when the account exists in Users and has no
            // profile yet, so repeated calls add no second row and an unknown account adds none.
            OleDbCommand cmd = new OleDbCommand(@"INSERT INTO [bbs_UserConfig]([Account], [Created])
SELECT [Account], Now() FROM [Users] WHERE [Account]=? AND [Account] NOT IN (SELECT [Account] FROM [bbs_UserConfig])", cnn);
            SetParameters(cmd, account);
            cmd.ExecuteNonQuery();
            // The command keeps its account parameter, which callers whose next statement has one
            // ? for the account can use as is.
            return cmd;
        }
        #endregion

        #region 用户磁盘文件管理 ------------------华丽的分割线------------------

        /// <summary>
        /// 获取用户磁盘目录
        /// </summary>
        /// <param name="account"></param>
        /// <param name="DirectoryID"></param>
        /// <returns></returns>
        public UserDirectory GetUserDirectory(string account, int DirectoryID)
        {
            // Returns one folder: by ID when DirectoryID is above 0, otherwise the account's root
            // folder, the one whose path is "/"; null when none matches.
            UserDirectory md = null;
            string sql;
            if (DirectoryID > 0)
            {
                sql = string.Format("SELECT * FROM [SelroRel_Directory] where  DirectoryID={0}"
                     , DirectoryID);
            }
            else
            {
                sql = string.Format("SELECT * FROM [SelroRel_Directory] where  [Account]='{0}' and Directory='/'"
                     , SqlText(account));
            }
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                cnn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        md = DataHelp.LoadUserDirectory(dr);
                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return md;
        }

        /// <summary>
        /// Lists the direct subfolders of a folder; a DirectoryID below 1 means the account's root
        /// folder, and an account without one gives an empty list.
        /// </summary>
        public List<UserDirectory> GetUserDirectorys(string Account, int DirectoryID)
        {
            List<UserDirectory> mds = new List<UserDirectory>();
            int dirID = 0;
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                cnn.Open();
                string sql = "";
                OleDbCommand cmd = new OleDbCommand(sql, cnn);
                if (DirectoryID < 1)
                {
                    sql = string.Format(@"SELECT [DirectoryID] FROM [SelroRel_Directory] where  [Account]='{0}' and Directory='/'",
                        SqlText(Account));
                    cmd.CommandText = sql;
                    using (OleDbDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            dirID = (int)dr[0];
                        }
                        else
                        {
                            return mds;
                        }
                    }
                }
                else
                {
                    dirID = DirectoryID;
                }
                // Only direct children are listed, those whose ParentID is dirID.
                cmd.CommandText = string.Format("SELECT * FROM [SelroRel_Directory] where   [ParentID]={0}"
                     , dirID);
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        mds.Add(DataHelp.LoadUserDirectory(dr));
                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return mds;

        }
        /// <summary>
        /// 删除磁盘文件夹
        /// </summary>
        /// <param name="directoryID"></param>
        /// <returns></returns>
        public int DelFolder(int directoryID)
        {
            // Deletes the one folder row by ID and returns the number of rows removed.
            string sql = "DELETE FROM [SelroRel_Directory] WHERE  [DirectoryID]={0}";
            using (OleDbConnection cnn = GetOleDbConnection())
            {
                cnn.Open();
                OleDbCommand cmd = new OleDbCommand(string.Format(sql, directoryID), cnn);
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates the listed folders in order, skipping any path the account already has; a
        /// non-root folder with no ParentID is placed under the account's root folder.
        /// </summary>
        public void CreateDirectorys(List<UserDirectory> dirList)
        {
            int parentID = 0;

            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                cnn.Open();
                string sql = string.Empty;
                OleDbCommand cmd = new OleDbCommand("", cnn);
                foreach (UserDirectory d in dirList)
                {
                    // A ParentID below 1 on a path other than "/" means the folder goes under the
                    // account's root, found by its "/" path.
                    if (d.ParentID < 1)
                    {
                        if (d.Directory != "/")
                        {
                            sql = "SELECT DirectoryID FROM [SelroRel_Directory] where [Account]='{0}' and Directory='/'";
                            cmd.CommandText = string.Format(sql, SqlText(d.Account));
                            using (OleDbDataReader dr = cmd.ExecuteReader())
                            {
                                if (dr.Read())
                                {
                                    parentID = (int)dr[0];
                                }
                                else
                                {
                                    // Without a root folder this entry is skipped and the loop
                                    // goes on with the next one.
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // The root folder keeps its own ParentID, 0 or below.
                            parentID = d.ParentID;
                        }
                    }
                    else
                    {
                        parentID = d.ParentID;
                    }
                    // A folder is skipped when the same account already has this exact path, so
                    // calling again with the same list adds nothing.
                    sql = "SELECT DirectoryID FROM [SelroRel_Directory] where [Account]='{0}' and [Directory]='{1}'";
                    cmd.CommandText = string.Format(sql, SqlText(d.Account), Utils.SqlInput(d.Directory));
                    using (OleDbDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.Read())
                            continue;
                        dr.Close();
                        sql = @"INSERT INTO [SelroRel_Directory]([Account], [Directory], [ParentID], [Attribute],[Password], 
[Description],  [limits], [Created], [Updated])
VALUES(?, ?, ?,?,?,?,? ,?,?)";
                        // The command is reused across entries, so the parameters are cleared and
                        // added again before each insert.
                        cmd.Parameters.Clear();
                        cmd.CommandText = sql;
                        cmd.Parameters.Add("Account", OleDbType.VarWChar, 255, "Account");
                        cmd.Parameters.Add("Directory", OleDbType.VarWChar, 255, "Directory");
                        cmd.Parameters.Add("ParentID", OleDbType.Integer, 4, "ParentID");
                        cmd.Parameters.Add("Attribute", OleDbType.Integer, 4, "Attribute");
                        cmd.Parameters.Add("Password", OleDbType.VarWChar, 255, "Password");
                        cmd.Parameters.Add("Description", OleDbType.VarWChar, 1000, "Description");
                        cmd.Parameters.Add("limits", OleDbType.VarWChar, 255, "limits");
                        cmd.Parameters.Add("Created", OleDbType.VarWChar, 25, "Created");
                        cmd.Parameters.Add("Updated", OleDbType.VarWChar, 25, "Updated");

                        cmd.Parameters["Account"].Value = d.Account;
                        cmd.Parameters["Directory"].Value = d.Directory;
                        cmd.Parameters["ParentID"].Value = parentID;
                        cmd.Parameters["Attribute"].Value = (int)d.Attribute;
                        cmd.Parameters["Password"].Value = d.Password;
                        cmd.Parameters["Description"].Value = d.Description;

                        cmd.Parameters["limits"].Value = d.Limits;
                        cmd.Parameters["Created"].Value = (d.Created).ToString();
                        // Updated is set from Created, so both are equal on a new folder.
                        cmd.Parameters["Updated"].Value = (d.Created).ToString();

                        cmd.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
        }

        /// <summary>
        /// Renames or moves a folder and returns 1, or -1 when its ID is unknown; a new path is
        /// first carried over to the folder and all its subfolders.
        /// </summary>
        public int UpdateDirectory(UserDirectory ud)
        {
            string currentDir = string.Empty;
            int parentID = 0;
            string sqlFormat = string.Format("Select Directory, ParentID FROM [SelroRel_Directory] where [DirectoryID]={0}"
                  , ud.DirectoryID);
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                cnn.Open();
                OleDbCommand cmd = new OleDbCommand(sqlFormat, cnn);
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        // The current path and parent are read before any change, since the prefix
                        // rewrite needs the old path.
                        currentDir = (string)dr[0];
                        parentID = (int)dr[1];
                    }
                    else
                    {
                        return -1;
                    }
                    dr.Close();
                }
                // The stored path is compared with the new path after Utils.SqlInput; when equal,
                // no prefix rewrite runs.
                if (currentDir != Utils.SqlInput(ud.Directory))
                {
                    // Old "/a" and new "/b": "/a/c" becomes "/b" plus Right("/a/c", 4-2), that is
                    // "/b/c". Only the folder itself and paths starting with "/a/" match, so "/ab"
                    // is left alone.
                    sqlFormat = @"UPDATE [SelroRel_Directory] 
Set [Directory]='{0}'+Right(Directory,len(Directory)-len(left(Directory,Len('{1}'))))
WHERE Account='{2}' and (Directory='{1}' or left(Directory,len('{1}')+1)='{1}/')";
                    cmd.CommandText = string.Format(sqlFormat, Utils.SqlInput(ud.Directory), SqlText(currentDir), SqlText(ud.Account));
                    cmd.ExecuteNonQuery();
                }

                sqlFormat = @"UPDATE [SelroRel_Directory]
SET  [ParentID]=?, [Directory]=?,
[Attribute]=?, [Password]=?, [Description]=?, 
[limits]=?,  [Updated]=?
WHERE [DirectoryID]=?";
                cmd.CommandText = sqlFormat;
                // Added in SET order, ending with DirectoryID for the WHERE; values are assigned
                // by name below, which does not change binding.
                cmd.Parameters.Add("ParentID", OleDbType.Integer, 4, "ParentID");
                cmd.Parameters.Add("Directory", OleDbType.VarWChar, 255, "Directory");
                cmd.Parameters.Add("Attribute", OleDbType.Integer, 4, "Attribute");
                cmd.Parameters.Add("Password", OleDbType.VarWChar, 255, "Password");
                cmd.Parameters.Add("Description", OleDbType.VarWChar, 1000, "Description");
                cmd.Parameters.Add("limits", OleDbType.VarWChar, 255, "limits");
                cmd.Parameters.Add("Updated", OleDbType.VarWChar, 25, "Updated");
                cmd.Parameters.Add("DirectoryID", OleDbType.Integer, 4, "DirectoryID");

                cmd.Parameters["Directory"].Value = ud.Directory;
                cmd.Parameters["ParentID"].Value = ud.ParentID;
                cmd.Parameters["Attribute"].Value = (int)ud.Attribute;
                cmd.Parameters["Password"].Value = ud.Password;
                cmd.Parameters["Description"].Value = ud.Description;
                cmd.Parameters["limits"].Value = ud.Limits;
                cmd.Parameters["Updated"].Value = DateTime.Now.ToString();
                cmd.Parameters["DirectoryID"].Value = ud.DirectoryID;

                cmd.ExecuteNonQuery();

                // For the root folder the limits are copied into the member's GuestLimits too.
                if (ud.Directory == "/")
                {
                    sqlFormat = @"UPDATE [User_UserConfig]
SET  [GuestLimits]=?
WHERE [Account]=?";
                    cmd.CommandText = sqlFormat;
                    // The previous statement's parameters are cleared before the two new ones are
                    // added.
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("GuestLimits", OleDbType.VarWChar, 20, "GuestLimits").Value = ud.Limits;
                    cmd.Parameters.Add("Account", OleDbType.VarWChar, 50, "Account").Value = ud.Account;
                    cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return 1;
        }

        /// <summary>
        /// Finds a subfolder by parent ID and exact path, then loads it through GetUserDisk; when
        /// none matches, folderID stays 0 and GetUserDisk(0) runs with it.
        /// </summary>
        public UserDisk GetUserDiskByName(int parentID, string directory)
        {
            string sql = @" SELECT DirectoryID FROM [SelroRel_Directory] where 
ParentID={0} and Directory='{1}'";
            int folderID = 0;
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                OleDbCommand cmd = new OleDbCommand(string.Format(sql, parentID, SqlText(directory)), cnn);
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        folderID = (int)dr[0];
                    }
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            // GetUserDisk opens its own connection, after the lookup's connection is disposed.
            return GetUserDisk(folderID);
        }

        /// <summary>
        /// Loads a folder, its direct subfolders and its files, newest file first, in three queries
        /// on one connection.
        /// </summary>
        public UserDisk GetUserDisk(int folderID)
        {
            UserDisk md = new UserDisk();
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                string sql = "SELECT * FROM [SelroRel_Directory] where  DirectoryID={0}";
                OleDbCommand cmd = new OleDbCommand(string.Format(sql, folderID), cnn);
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    // With an unknown folderID CurrentFolder keeps whatever UserDisk's constructor
                    // set.
                    if (dr.Read())
                        md.CurrentFolder = DataHelp.LoadUserDirectory(dr);
                }

                // folderID 0 selects the rows whose ParentID is 0, the root folders.
                sql = "SELECT * FROM [SelroRel_Directory] where   [ParentID]={0}";
                cmd.CommandText = string.Format(sql, folderID);
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        md.Folders.Add(DataHelp.LoadUserDirectory(dr));
                    }
                }
                sql = @"SELECT f.*, d.[Directory], d.[Password], d.[Attribute] AS FolderAttribute, d.limits
FROM SelroRel_Resource AS f INNER JOIN SelroRel_Directory AS d ON f.DirectoryID=d.DirectoryID
WHERE d.[DirectoryID]={0}
ORDER BY f.Created DESC";
                cmd.CommandText = string.Format(sql, folderID);
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        md.Files.Add(DataHelp.LoadUserFile(dr));
                    }
                }

            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return md;
        }

        /// <summary>
        /// Returns the files of the folder named defaultCategory under parentID, newest first; a
        /// missing folder gives an empty list.
        /// </summary>
        public List<UserFile> GetDefaultRes(int parentID, string defaultCategory, int count)
        {
            List<UserFile> uds = new List<UserFile>();

            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                string sql = @"  SELECT [DirectoryID] FROM [SelroRel_Directory]
where ParentID={0} and [Directory]='{1}'";
                int directoryID = 0;

                OleDbCommand cmd = new OleDbCommand(string.Format(sql, parentID, SqlText(defaultCategory)), cnn);
                cnn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        directoryID = (int)dr[0];
                    }
                    else
                    {
                        return uds;
                    }
                }

                // The folder ID is put into the join condition, so only its files are joined.
                sql = @"SELECT f.*,d.Directory,d.[Password],d.Attribute as FolderAttribute,d.limits FROM [SelroRel_Resource] f inner join
[SelroRel_Directory] d on(d.[DirectoryID]={0} and  f.DirectoryID=d.DirectoryID)
order by f.Created desc";
                cmd.CommandText = string.Format(sql, directoryID);
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        uds.Add(DataHelp.LoadUserFile(dr));
                    }
                }
                // Closed here; the finally block still disposes the connection.
                cnn.Close();
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
            return uds;
        }

        #endregion

        #region 用户链接 ------------------------------ 华丽的分割线 -------------------------------------

        /// <summary>
        /// Adds a link through ExeSql, so it joins an open transaction; single quotes are removed
        /// from the name and URL, the account is quoted with SqlText, and 1 is returned.
        /// </summary>
        public int CreateUserLink(UserLink ul)
        {
            string sql = @" INSERT INTO [User_Links](
 [Account], [LinkName],[UrlAddress], [NewWindow], [LinkType])
VALUES('{0}','{1}','{2}',{3},{4})";

            // NewWindow formats as True or False and LinkType as its int value.
            this.ExeSql(string.Format(sql,
                SqlText(ul.Account),
                ul.LinkName.Replace("'", ""),
                ul.UrlAddress.Replace("'", ""),
                ul.NewWindow,
                (int)ul.LinkType
            ));
            return 1;

        }

        /// <summary>
        /// Rewrites a link by LinkID through ExeSql with the same quoting as CreateUserLink,
        /// returning 1 even when no row matched.
        /// </summary>
        public int UpdateUserLink(UserLink ul)
        {
            string sql = @"UPDATE [User_Links] SET  [Account]='{0}',
[LinkName] ='{1}', [UrlAddress]='{2}', [NewWindow]={3}, [LinkType]={4}
WHERE [LinkID]={5}";

            this.ExeSql(string.Format(sql,

                SqlText(ul.Account),
                ul.LinkName.Replace("'", ""),
                ul.UrlAddress.Replace("'", ""),
                ul.NewWindow,
                (int)ul.LinkType,
                ul.LinkID
            ));
            return 1;

        }

        /// <summary>
        /// Deletes the listed links one statement at a time on one connection; an empty list runs
        /// no DELETE.
        /// </summary>
        public void DelUserLinks(List<int> IDs)
        {
            List<UserLink> userLinks = new List<UserLink>();
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                OleDbCommand cmd = new OleDbCommand("DELETE FROM [User_Links] WHERE [LinkID]=?", cnn);
                cmd.Parameters.Add("LinkID", OleDbType.Integer, 4, "LinkID");
                cnn.Open();
                foreach (int i in IDs)
                {
                    // The one LinkID parameter is rebound for each ID.
                    cmd.Parameters["LinkID"].Value = i;
                    cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }

        }

        /// <summary>
        /// Returns every link of the account, mapped by DataHelp.LoadUserLink; an account with none
        /// gives an empty list.
        /// </summary>
        public List<UserLink> GetUserLinks(string account)
        {
            List<UserLink> userLinks = new List<UserLink>();
            OleDbConnection cnn = GetOleDbConnection();
            try
            {
                OleDbCommand myCommand = new OleDbCommand("SELECT * FROM [User_Links] where [Account]=?", cnn);

                myCommand.Parameters.Add("Account", OleDbType.VarWChar, 255, "Account").Value = account;
                cnn.Open();

                using (OleDbDataReader dr = myCommand.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        userLinks.Add(DataHelp.LoadUserLink(dr));
                    }
                }
                // Closed before returning; the finally block still disposes the connection.
                cnn.Close();
                return userLinks;

            }
            finally
            {
                if (cnn != null) cnn.Dispose();
            }
        }
        #endregion


    }
}
