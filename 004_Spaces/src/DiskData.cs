/*
 * Wraps SQL Server access for user accounts, per-user folders and files, file download keys, blog
 * posts with tags and categories, domains, links and forum topics and replies. Most methods open a
 * fresh SqlConnection from GetSqlConnection, run one stored procedure, and return its row count,
 * an output parameter, or rows mapped by the DataHelp loaders. The only shared state is the
 * connection string read once in the constructor; the FileKey, Domain and raw-table methods pass
 * it to WSqlCommand instead. Paged reads collect rows first and take the @Count output afterwards,
 * and multi-step writes run several commands on one open connection without a transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Spaces
{
    /// <summary>
    /// Holds no connection or command between calls, so instances can be created freely; every
    /// public method acquires and releases its own connection inside a using block.
    /// </summary>
    public class DiskData
    {
        /// <summary>
        /// Connection string used by every method, both for SqlConnection and for WSqlCommand; it
        /// is set only in the constructor and never changes afterwards.
        /// </summary>
        string connection = String.Empty;
		/// <summary>
		/// Reads the connection string from Config.GetConfig() once per instance, so a
		/// configuration change is seen only by instances created after it.
		/// </summary>
		public DiskData()
		{
            // Any failure in Config.GetConfig() surfaces here, at construction, before any
            // database call is attempted.
            connection = Config.GetConfig().ConnectionString;
		}

        /// <summary>
        /// Returns a brand-new DiskData on each call rather than a shared object, so each call
        /// repeats the configuration lookup done by the constructor.
        /// </summary>
        public static DiskData Instance()
        {
            return new DiskData();
        }

        /// <summary>
        /// Runs caller-supplied SQL text as a plain command and returns the affected row count that
        /// SqlCommand.ExecuteNonQuery reports, which is -1 for statements that count no rows.
        /// </summary>
        public int ExecuteNonQuery(string sql)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                // CommandType is left at its default of Text, so the string is sent to the server
                // as written, with no parameters.
                SqlCommand cmd = new SqlCommand(sql, con);
                con.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs caller-built SQL text and maps every returned row through DataHelp.LoadUserFile, so
        /// the query must produce the columns that loader reads; no rows gives an empty list.
        /// </summary>
        public System.Collections.Generic.List<UserFile> GetFilesBySql(string sql)
        {
            System.Collections.Generic.List<UserFile> list = new System.Collections.Generic.List<UserFile>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(sql, con);
                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each row is converted while the reader is positioned on it; the list
                        // holds plain objects that stay usable after the reader and connection
                        // close.
                        list.Add(DataHelp.LoadUserFile(reader));
                    }
                }

                return list;
            }
        }

        #region 网盘处理
        public int CreateFile(UserFile uf)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("SelroRel_CreateFile", con);
                cmd.CommandType = CommandType.StoredProcedure;

                // Output-only parameter; the procedure assigns the new ID, which is readable only
                // after the command has executed.
                cmd.Parameters.Add("@FileID", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@DirectoryID", SqlDbType.Int, 4).Value = uf.DirectoryID;
                cmd.Parameters.Add("@Attribute", SqlDbType.Int, 4).Value = uf.Attribute;
                cmd.Parameters.Add("@SourceName", SqlDbType.NVarChar, 255).Value = uf.SourceName;
                cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 255).Value = uf.Name;
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1000).Value = uf.Description;
                // FileSize is sent as a 32-bit Int, so file sizes must fit within Int32 for this
                // insert.
                cmd.Parameters.Add("@FileSize", SqlDbType.Int).Value = uf.FileSize;
                cmd.Parameters.Add("@Hits", SqlDbType.Int, 4).Value = uf.Hits;
                cmd.Parameters.Add("@Price", SqlDbType.Int, 4).Value = uf.Price;

                con.Open();
                // The row count from ExecuteNonQuery is kept only briefly and replaced on the next
                // line by the generated ID.
                int ret = cmd.ExecuteNonQuery();

                // If the procedure leaves @FileID NULL, the value is DBNull and the (int) cast
                // throws InvalidCastException.
                ret = (int)cmd.Parameters["@FileID"].Value;

                return ret;
            }
        }

        /// <summary>
        /// Inserts many file records with one prepared command over one open connection, changing
        /// only the parameter values per item; generated IDs are not returned.
        /// </summary>
        public void CreateFiles(System.Collections.Generic.List<UserFile> list)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("SelroRel_CreateFile", con);
                cmd.CommandType = CommandType.StoredProcedure;

                // The @FileID output is declared because the procedure expects it, but its value
                // is never read in this method.
                cmd.Parameters.Add("@FileID", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@DirectoryID", SqlDbType.Int, 4);
                cmd.Parameters.Add("@Attribute", SqlDbType.Int, 4);
                cmd.Parameters.Add("@SourceName", SqlDbType.NVarChar, 255);
                cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 255);
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1000);
                cmd.Parameters.Add("@FileSize", SqlDbType.Int);
                cmd.Parameters.Add("@Hits", SqlDbType.Int, 4);
                cmd.Parameters.Add("@Price", SqlDbType.Int, 4);
                // The connection opens before the loop, so an empty list still costs one open and
                // close and inserts nothing.
                con.Open();

                // Each insert commits on its own; an exception stops the loop, and rows inserted
                // for earlier items remain in the database.
                foreach (UserFile uf in list)
                {
                    cmd.Parameters["@DirectoryID"].Value = uf.DirectoryID;
                    cmd.Parameters["@Attribute"].Value = uf.Attribute;
                    cmd.Parameters["@SourceName"].Value = uf.SourceName;
                    cmd.Parameters["@Name"].Value = uf.Name;
                    cmd.Parameters["@Description"].Value = uf.Description;
                    cmd.Parameters["@FileSize"].Value = uf.FileSize;
                    cmd.Parameters["@Hits"].Value = uf.Hits;
                    cmd.Parameters["@Price"].Value = uf.Price;

                    cmd.ExecuteNonQuery();
                }

            }
           
        }

        /// <summary>
        /// Writes every field of an existing file record, keyed by uf.FileID, including the Created
        /// and Updated timestamps taken from the object as they are.
        /// </summary>
        public void UpdateFile(UserFile uf)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("SelroRel_UPDATEFile", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@FileID", SqlDbType.Int, 4).Value = uf.FileID;
                cmd.Parameters.Add("@DirectoryID", SqlDbType.Int, 4).Value = uf.DirectoryID;
                cmd.Parameters.Add("@Attribute", SqlDbType.Int, 4).Value = uf.Attribute;
                cmd.Parameters.Add("@SourceName", SqlDbType.NVarChar, 255).Value = uf.SourceName;
                cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 255).Value = uf.Name;
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1000).Value = uf.Description;
                cmd.Parameters.Add("@FileSize", SqlDbType.Int).Value = uf.FileSize;
                cmd.Parameters.Add("@Hits", SqlDbType.Int, 4).Value = uf.Hits;
                cmd.Parameters.Add("@Price", SqlDbType.Int, 4).Value = uf.Price;
                // A default DateTime (DateTime.MinValue) lies outside SQL Server's DateTime range,
                // so an object whose Created or Updated was never set makes this call throw.
                cmd.Parameters.Add("@Created", SqlDbType.DateTime).Value = uf.Created;
                cmd.Parameters.Add("@Updated", SqlDbType.DateTime).Value = uf.Updated;
                con.Open();
                cmd.ExecuteNonQuery();
            }
           
        }

        /// <summary>
        /// Deletes files one ID at a time with a single reused command; an empty list opens the
        /// connection and deletes nothing.
        /// </summary>
        public void DelFiles(System.Collections.Generic.List<int> IDs)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("SelroRel_DelFile", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@FileID", SqlDbType.Int, 4);
                con.Open();
                // Deletes are independent statements; a failure part-way leaves the earlier IDs
                // already deleted.
                foreach (int id in IDs)
                {
                    cmd.Parameters["@FileID"].Value = id;
                    cmd.ExecuteNonQuery();
                }
                // The explicit Close is followed by Dispose at the end of the using block, which
                // also closes the connection.
                con.Close();
            }
        }

        /// <summary>
        /// Deletes a single file by ID through the same procedure that DelFiles calls repeatedly;
        /// the affected row count is discarded.
        /// </summary>
        public void DelFile(int fileID)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("SelroRel_DelFile", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@FileID", SqlDbType.Int, 4);
                con.Open();

                cmd.Parameters["@FileID"].Value = fileID;
                cmd.ExecuteNonQuery();
                con.Close();
            }
        }

        /// <summary>
        /// Looks up one file by ID and returns null when the procedure yields no row; only the
        /// first row is read if several come back.
        /// </summary>
        public UserFile GetFile(int fileID)
        {
            UserFile uf = null;
            using (SqlConnection con = GetSqlConnection())
            {

                SqlCommand cmd = new SqlCommand("SelroRel_GetFile", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@FileID", SqlDbType.Int, 4).Value = fileID;


                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        uf = DataHelp.LoadUserFile(reader);
                    }
                }

                return uf;
            }
        }

        /// <summary>
        /// Lists the files of one directory through a procedure keyed by directory ID; an unknown
        /// ID gives an empty list, not null.
        /// </summary>
        public System.Collections.Generic.List<UserFile> GetFiles(int directoryID)
        {
            System.Collections.Generic.List<UserFile> list = new System.Collections.Generic.List<UserFile>();
            using (SqlConnection con = GetSqlConnection())
            {

                SqlCommand cmd = new SqlCommand("SelroRel_GetFiles", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@DirectoryID", SqlDbType.Int, 4).Value = directoryID;

                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadUserFile(reader));
                    }
                }

                return list;
            }
        }

        #endregion

        #region User

        /// <summary>
        /// Registers a new user account from the User object and returns the raw ExecuteNonQuery
        /// count, which is -1 when the procedure suppresses row counts.
        /// </summary>
        public int CreateUser(User u)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("User_Create", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = u.Account;
                cmd.Parameters.Add("@Email", SqlDbType.NVarChar, 50).Value = u.Email;
                cmd.Parameters.Add("@Password", SqlDbType.NVarChar, 50).Value = u.Password;
                cmd.Parameters.Add("@NickName", SqlDbType.NVarChar, 20).Value = u.NickName;
                cmd.Parameters.Add("@Gender", SqlDbType.Int).Value = u.Gender;
                cmd.Parameters.Add("@City", SqlDbType.NVarChar, 50).Value = u.City;
                cmd.Parameters.Add("@Address", SqlDbType.NVarChar, 255).Value = u.Address;
                cmd.Parameters.Add("@IDNumber", SqlDbType.NVarChar, 20).Value = u.IdNumber;
                // Birthday goes as SmallDateTime, whose range is narrower than .NET DateTime; a
                // default DateTime value is outside it and the call throws.
                cmd.Parameters.Add("@Birthday", SqlDbType.SmallDateTime).Value = u.Birthday;
                cmd.Parameters.Add("@Question", SqlDbType.NVarChar, 255).Value = u.Question;
                cmd.Parameters.Add("@Answer", SqlDbType.NVarChar, 255).Value = u.Answer;
                // No size is declared for @RegIP and @GoToAddress, so SqlClient infers the size
                // from each value actually sent.
                cmd.Parameters.Add("@RegIP", SqlDbType.NVarChar).Value = u.RegIP;
                // The procedure parameter is @GoToAddress but the value comes from u.UrlAddress;
                // the name mapping is fixed here.
                cmd.Parameters.Add("@GoToAddress", SqlDbType.NVarChar).Value = u.UrlAddress; 

                con.Open();

                return cmd.ExecuteNonQuery();

            }
        }

        public System.Collections.Generic.List<User> GetUserInAlphabetical(PagedUser p, out int totalRecords)
        {
            System.Collections.Generic.List<User> list = new System.Collections.Generic.List<User>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("user_GetUserInAlphabetical", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@PageIndex", SqlDbType.Int, 4).Value = p.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int, 4).Value = p.PageSize;
                // The parameter is declared one character wide, so SqlParameter cuts a longer
                // value to its first character: a Letter of "Ab" is sent as "A".
                cmd.Parameters.Add("@Letter", SqlDbType.NVarChar, 1).Value = p.Letter;

                // Output parameter the procedure fills with the total row count across all pages,
                // used by callers to work out page counts.
                cmd.Parameters.Add("@Count", SqlDbType.Int).Direction = ParameterDirection.Output;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadUser(reader));
                    }
                    // Moves past the row set; SQL Server sends output parameter values after the
                    // result rows, so @Count is read only once the rows have been consumed.
                    reader.NextResult();
                    // If the procedure leaves @Count NULL, the (int) cast throws
                    // InvalidCastException and totalRecords is never assigned by a normal return.
                    totalRecords = (int)cmd.Parameters["@Count"].Value;
                }

                return list;
            }
        }

        /// <summary>
        /// Runs the same alphabetical paging procedure as GetUserInAlphabetical but maps rows with
        /// DataHelp.LoadUserConfig, so the procedure's rows must also carry the columns that loader
        /// reads.
        /// </summary>
        public System.Collections.Generic.List<UserConfig> GetUserConfigInAlphabetical(PagedUser p, out int totalRecords)
        {
            System.Collections.Generic.List<UserConfig> list = new System.Collections.Generic.List<UserConfig>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("user_GetUserInAlphabetical", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@PageIndex", SqlDbType.Int, 4).Value = p.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int, 4).Value = p.PageSize;
                cmd.Parameters.Add("@Letter", SqlDbType.NVarChar, 1).Value = p.Letter;

                cmd.Parameters.Add("@Count", SqlDbType.Int).Direction = ParameterDirection.Output;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadUserConfig(reader));
                    }
                    reader.NextResult();
                    totalRecords = (int)cmd.Parameters["@Count"].Value;
                }

                return list;
            }
        }

        public System.Collections.Generic.List<User> GetUserPaged(PagedUser p, out int totalRecords)
        {
            System.Collections.Generic.List<User> list = new System.Collections.Generic.List<User>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_GetUserPaged", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@PageIndex", SqlDbType.Int, 4).Value = p.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int, 4).Value = p.PageSize;
                cmd.Parameters.Add("@GroupID", SqlDbType.Int, 4).Value = p.GroupID;

                cmd.Parameters.Add("@Count", SqlDbType.Int).Direction = ParameterDirection.Output;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadUser(reader));
                    }
                    reader.NextResult();
                    totalRecords = (int)cmd.Parameters["@Count"].Value;
                }

                return list;
            }
        }

        /// <summary>
        /// Pages user configuration records of one group; the count logic matches GetUserPaged,
        /// only the procedure and row loader differ.
        /// </summary>
        public System.Collections.Generic.List<UserConfig> GetUserConfigPaged(PagedUser p, out int totalRecords)
        {
            System.Collections.Generic.List<UserConfig> list = new System.Collections.Generic.List<UserConfig>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_GetUserConfigPaged", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@PageIndex", SqlDbType.Int, 4).Value = p.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int, 4).Value = p.PageSize;
                cmd.Parameters.Add("@GroupID", SqlDbType.Int, 4).Value = p.GroupID;

                cmd.Parameters.Add("@Count", SqlDbType.Int).Direction = ParameterDirection.Output;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadUserConfig(reader));
                    }
                    reader.NextResult();
                    totalRecords = (int)cmd.Parameters["@Count"].Value;
                }

                return list;
            }
        }

        /// <summary>
        /// Updates an existing user identified by Account and returns the raw row count; unlike
        /// CreateUser it also sends Phone, LastIP and DateLastLogin but not RegIP.
        /// </summary>
        public int UpdateUser(User u)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("User_Update", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = u.Account;
                cmd.Parameters.Add("@Email", SqlDbType.NVarChar, 50).Value = u.Email;
                cmd.Parameters.Add("@Password", SqlDbType.NVarChar, 50).Value = u.Password;
                cmd.Parameters.Add("@Gender", SqlDbType.Int).Value = u.Gender;
                cmd.Parameters.Add("@NickName", SqlDbType.NVarChar, 20).Value = u.NickName;
                cmd.Parameters.Add("@City", SqlDbType.NVarChar, 50).Value = u.City;
                cmd.Parameters.Add("@Phone", SqlDbType.NVarChar, 50).Value = u.Phone;
                cmd.Parameters.Add("@Address", SqlDbType.NVarChar, 255).Value = u.Address;
                cmd.Parameters.Add("@IDNumber", SqlDbType.NVarChar, 20).Value = u.IdNumber;
                cmd.Parameters.Add("@Birthday", SqlDbType.SmallDateTime).Value = u.Birthday;
                cmd.Parameters.Add("@Question", SqlDbType.NVarChar, 255).Value = u.Question;
                cmd.Parameters.Add("@Answer", SqlDbType.NVarChar, 255).Value = u.Answer;
                cmd.Parameters.Add("@LastIP", SqlDbType.NVarChar).Value = u.LastIP;
                // DateLastLogin must hold a real date; a default DateTime lies outside SQL
                // DateTime's range and makes the call throw.
                cmd.Parameters.Add("@DateLastLogin", SqlDbType.DateTime).Value = u.DateLastLogin;
                con.Open();
                return cmd.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// Inserts a user configuration row from the UserConfig object and returns the raw
        /// ExecuteNonQuery count.
        /// </summary>
        public int CreateUserConfig(UserConfig uc)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("User_CreateUserConfig", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = uc.Account;
                cmd.Parameters.Add("@GroupID", SqlDbType.Int).Value = uc.GroupID;
                cmd.Parameters.Add("@GuestLimits", SqlDbType.NVarChar, 20).Value = uc.GuestLimits;
                cmd.Parameters.Add("@Encoding", SqlDbType.Int, 4).Value = uc.Encoding;
                cmd.Parameters.Add("@Active", SqlDbType.Int, 4).Value = uc.Active;
                cmd.Parameters.Add("@Server", SqlDbType.NVarChar, 1000).Value = uc.Server;
                cmd.Parameters.Add("@EnableBlog", SqlDbType.Bit).Value = uc.EnableBlog;
                cmd.Parameters.Add("@EnableDisk", SqlDbType.Bit).Value = uc.EnableDisk;
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1000).Value = uc.Description;
                cmd.Parameters.Add("@Created", SqlDbType.DateTime).Value = uc.Created;
                cmd.Parameters.Add("@Title", SqlDbType.NVarChar, 255).Value = uc.Title;
                cmd.Parameters.Add("@AvatarImage", SqlDbType.NVarChar, 255).Value = uc.AvatarImage;
                cmd.Parameters.Add("@Theme", SqlDbType.NVarChar, 50).Value = uc.Theme;
                cmd.Parameters.Add("@Language", SqlDbType.NVarChar, 50).Value = uc.Language;
                // Layout is passed as the object's Layout value with a declared size of 7500
                // bytes, so a longer binary value is cut to 7500 bytes.
                cmd.Parameters.Add("@Layout", SqlDbType.VarBinary, 7500).Value = uc.Layout;


                con.Open();

                return cmd.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// Updates a user configuration keyed by Account; Active and Created are not sent, so this
        /// call supplies no new values for them.
        /// </summary>
        public int UpdateUserConfig(UserConfig uc)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("User_UpdateUserConfig", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = uc.Account;
                cmd.Parameters.Add("@GroupID", SqlDbType.Int).Value = uc.GroupID;
                cmd.Parameters.Add("@GuestLimits", SqlDbType.NVarChar, 20).Value = uc.GuestLimits;
                cmd.Parameters.Add("@Encoding", SqlDbType.Int, 4).Value = uc.Encoding;
                cmd.Parameters.Add("@Server", SqlDbType.NVarChar, 1000).Value = uc.Server;
                cmd.Parameters.Add("@EnableBlog", SqlDbType.Bit).Value = uc.EnableBlog;
                cmd.Parameters.Add("@EnableDisk", SqlDbType.Bit).Value = uc.EnableDisk;
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1000).Value = uc.Description;
                cmd.Parameters.Add("@Title", SqlDbType.NVarChar, 255).Value = uc.Title;
                cmd.Parameters.Add("@AvatarImage", SqlDbType.NVarChar, 255).Value = uc.AvatarImage;
                cmd.Parameters.Add("@Theme", SqlDbType.NVarChar, 50).Value = uc.Theme;
                cmd.Parameters.Add("@Language", SqlDbType.NVarChar, 50).Value = uc.Language;
                // Layout here is produced by uc.SerializeLayout() at call time, while
                // CreateUserConfig sends uc.Layout as it stands.
                cmd.Parameters.Add("@Layout", SqlDbType.VarBinary, 7500).Value = uc.SerializeLayout();

                con.Open();

                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Fetches one user by account name and returns null when no row matches; only the first
        /// row is mapped.
        /// </summary>
        public User GetUser(string account)
        {
            User u = null;
            using (SqlConnection con = GetSqlConnection())
            {

                SqlCommand cmd = new SqlCommand("User_Get", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = account;



                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        u = DataHelp.LoadUser(reader);
                    }
                }
                // Close before returning is followed by Dispose when the using block ends; the
                // mapped User stays valid either way.
                con.Close();
                return u;
            }
        }

        /// <summary>
        /// Decides existence by loading the whole user record through GetUser, so it costs one full
        /// user query and returns false exactly when GetUser returns null.
        /// </summary>
        public bool AccountExists(string account)
        {
            User u = this.GetUser(account);
            if (u != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the configuration for one account and returns null when no row comes back.
        /// </summary>
        public UserConfig GetUserConfig(string account)
        {
            UserConfig uc = null;
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("SelroRel_GetUserConfig", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = account;

                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        uc = DataHelp.LoadUserConfig(reader);
                    }
                }
                con.Close();
                return uc;
            }
        }

        /// <summary>
        /// Finds the configuration owning a given blog ID; null when no row matches.
        /// </summary>
        public UserConfig GetUserConfigByBlogID(int blogID)
        {
            UserConfig uc = null;
            using (SqlConnection con = GetSqlConnection())
            {

                SqlCommand cmd = new SqlCommand("SelroRel_GetUserConfigByBlogID", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@BlogID", SqlDbType.Int).Value = blogID;

                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        uc = DataHelp.LoadUserConfig(reader);
                    }
                }
                con.Close();
                return uc;
            }
        }

        public int CreateUserList(UserList ul)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("User_CreateList", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;
                // These NVarChar parameters declare no size, so each is sized from the value sent.
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar).Value = ul.Account;
                cmd.Parameters.Add("@ListType", SqlDbType.Int).Value = ul.ListType;
                cmd.Parameters.Add("@Title", SqlDbType.NVarChar).Value = ul.Title;
                cmd.Parameters.Add("@Parameter", SqlDbType.NVarChar).Value = ul.Parameter;
                cmd.Parameters.Add("@SourceUrl", SqlDbType.NVarChar).Value = ul.SourceUrl;
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar).Value = ul.Description;

                con.Open();
                cmd.ExecuteNonQuery();

                // A NULL @ID from the procedure makes this cast throw InvalidCastException.
                return (int)cmd.Parameters["@ID"].Value;
            }
        }

        /// <summary>
        /// Updates the list entry identified by ul.ID and returns the raw row count.
        /// </summary>
        public int UpdateUserList(UserList ul)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("User_UpdateList", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ID", SqlDbType.Int).Value = ul.ID;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar).Value = ul.Account;
                cmd.Parameters.Add("@ListType", SqlDbType.Int).Value = ul.ListType;
                cmd.Parameters.Add("@Title", SqlDbType.NVarChar).Value = ul.Title;
                cmd.Parameters.Add("@Parameter", SqlDbType.NVarChar).Value = ul.Parameter;
                cmd.Parameters.Add("@SourceUrl", SqlDbType.NVarChar).Value = ul.SourceUrl;
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar).Value = ul.Description;

                con.Open();

                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes one list entry by ID and returns the raw row count, which may be -1 when the
        /// procedure suppresses counts.
        /// </summary>
        public int DelUserList(int ID)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("User_delList", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ID", SqlDbType.Int).Value = ID;

                con.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns every list entry of one account mapped through DataHelp.LoadUserList; an account
        /// with no lists gives an empty list.
        /// </summary>
        public System.Collections.Generic.List<UserList> GetUserListByAccount(string account)
        {
            System.Collections.Generic.List<UserList> list = new System.Collections.Generic.List<UserList>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("User_GetListByAccount", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = account;


                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadUserList(reader));
                    }
                }
                con.Close();

                return list;
            }
        }

        /// <summary>
        /// Deletes a user by account name; the row count is discarded, so the caller gets no signal
        /// when the account did not exist.
        /// </summary>
        public void DelUser(string account)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("user_delUser", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar).Value = account;

                con.Open();
                cmd.ExecuteNonQuery();
            }
        }

        #endregion

        #region 博客

        /// <summary>
        /// Inserts a post, reads its generated ID, then adds each tag linked to that ID on the same
        /// connection, and returns the post ID.
        /// </summary>
        public int CreatePost(DayBook blog)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("Blog_Insert_Content", con);
                cmd.CommandType = CommandType.StoredProcedure;

                // Output-only; the procedure assigns the new post ID, which is needed before any
                // tag rows can be written.
                cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@BlogID", SqlDbType.Int, 4).Value = blog.BlogID;
                cmd.Parameters.Add("@Title", SqlDbType.NVarChar, 255).Value = blog.Title;
                cmd.Parameters.Add("@TitleUrl", SqlDbType.NVarChar, 1000).Value = blog.TitleUrl;
                cmd.Parameters.Add("@SourceName", SqlDbType.NVarChar, 255).Value = blog.SourceName;
                cmd.Parameters.Add("@Text", SqlDbType.Text).Value = blog.Text;
                cmd.Parameters.Add("@PostType", SqlDbType.Int).Value = blog.PostType;
                cmd.Parameters.Add("@EnableComment", SqlDbType.Bit).Value = blog.EnableComment;
                cmd.Parameters.Add("@Hiding", SqlDbType.Bit).Value = blog.Hiding;
                cmd.Parameters.Add("@Price", SqlDbType.Int).Value = blog.Price;
                cmd.Parameters.Add("@Author", SqlDbType.NVarChar, 255).Value = blog.Author;
                // DateAdded must be a real date; DateTime.MinValue is outside SQL DateTime's range
                // and the insert throws before any tag is written.
                cmd.Parameters.Add("@DateAdded", SqlDbType.DateTime).Value = blog.DateAdded;
                cmd.Parameters.Add("@ParentID", SqlDbType.Int).Value = blog.ParentID;

                con.Open();
                cmd.ExecuteNonQuery();
                // Read right after the insert; a NULL value here throws InvalidCastException and
                // no tags are added.
                int postID = (int)cmd.Parameters["@ID"].Value;

                // Clearing lets the same command and open connection run the tag procedure with a
                // different parameter set.
                cmd.Parameters.Clear();
                // Tags must not be null; with zero tags the command is left cleared and only the
                // post is created.
                if (blog.Tags.Count > 0)
                {
                    cmd.CommandText = "blog_CreateTag";
                    cmd.Parameters.Add("@Tag", SqlDbType.NVarChar);
                    cmd.Parameters.Add("@PostID", SqlDbType.Int);
                    // One call per tag, in list order, so duplicate tags in the list are sent
                    // twice; with no transaction, a failure leaves the post and earlier tags
                    // stored.
                    for (int i = 0; i < blog.Tags.Count; i++)
                    {
                        cmd.Parameters["@Tag"].Value = blog.Tags[i];
                        cmd.Parameters["@PostID"].Value = postID;
                        cmd.ExecuteNonQuery();
                    }
                }

                return postID;
            }
        }

        /// <summary>
        /// Replaces the tags of an existing post and then rewrites its content fields, all on one
        /// connection, returning only the content update's row count.
        /// </summary>
        public int UpdatePost(DayBook blog)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                // The command starts as the tag-delete procedure: existing tags of the post are
                // removed first so the new set replaces rather than adds to them.
                SqlCommand cmd = new SqlCommand("blog_DelPostTag", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = blog.ID;

                con.Open();
                cmd.ExecuteNonQuery();

                // After clearing, an empty Tags list leaves the post with no tags at all, since
                // the old ones were already deleted.
                cmd.Parameters.Clear();
                if (blog.Tags.Count > 0)
                {
                    cmd.CommandText = "blog_CreateTag";
                    cmd.Parameters.Add("@Tag", SqlDbType.NVarChar);
                    cmd.Parameters.Add("@PostID", SqlDbType.Int);
                    // Same per-tag insert as in CreatePost, keyed by blog.ID instead of a freshly
                    // generated ID.
                    for (int i = 0; i < blog.Tags.Count; i++)
                    {
                        cmd.Parameters["@Tag"].Value = blog.Tags[i];
                        cmd.Parameters["@PostID"].Value = blog.ID;
                        cmd.ExecuteNonQuery();
                    }
                }

                // Switches the reused command to the content update; the tag steps above have
                // already committed whether or not this one succeeds.
                cmd.Parameters.Clear();
                cmd.CommandText = "Blog_Update_Content";

                cmd.Parameters.Add("@ID", SqlDbType.Int).Value = blog.ID;
                cmd.Parameters.Add("@BlogID", SqlDbType.Int, 4).Value = blog.BlogID;
                cmd.Parameters.Add("@Title", SqlDbType.NVarChar, 255).Value = blog.Title;
                cmd.Parameters.Add("@TitleUrl", SqlDbType.NVarChar, 1000).Value = blog.TitleUrl;
                cmd.Parameters.Add("@SourceName", SqlDbType.NVarChar, 255).Value = blog.SourceName;
                cmd.Parameters.Add("@Text", SqlDbType.Text).Value = blog.Text;
                cmd.Parameters.Add("@PostType", SqlDbType.Int).Value = blog.PostType;
                cmd.Parameters.Add("@EnableComment", SqlDbType.Bit).Value = blog.EnableComment;
                cmd.Parameters.Add("@Hiding", SqlDbType.Bit).Value = blog.Hiding;
                cmd.Parameters.Add("@Price", SqlDbType.Int).Value = blog.Price;
                cmd.Parameters.Add("@Author", SqlDbType.NVarChar, 255).Value = blog.Author;
                cmd.Parameters.Add("@DateAdded", SqlDbType.DateTime).Value = blog.DateAdded;
                cmd.Parameters.Add("@ParentID", SqlDbType.Int).Value = blog.ParentID;
                // DateUpdated is sent alongside the original DateAdded, so both must hold dates
                // within SQL DateTime's range.
                cmd.Parameters.Add("@DateUpdated", SqlDbType.DateTime).Value = blog.DateUpdated;

                // The returned count reflects only the content update, not the tag delete or tag
                // inserts.
                return cmd.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// Returns the newest posts, limited by the count passed to the procedure; rows map through
        /// DataHelp.LoadDayBook.
        /// </summary>
        public System.Collections.Generic.List<DayBook> GetNewPosts(int count)
        {
            System.Collections.Generic.List<DayBook> list = new System.Collections.Generic.List<DayBook>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_getNewPostes", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Count", SqlDbType.Int, 4).Value = count;

                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(reader));
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Fetches one post by post ID and blog ID together, returning null when no row matches
        /// both.
        /// </summary>
        public DayBook GetPost(int postID, int blogID)
        {
            DayBook blog = null;
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_GetPostByID", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PostID", SqlDbType.Int, 4).Value = postID;
                cmd.Parameters.Add("@BlogID", SqlDbType.Int, 4).Value = blogID;

                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        blog = DataHelp.LoadDayBook(reader);
                    }
                }

                return blog;
            }
        }

        /// <summary>
        /// Removes a post's tags first and then the post itself, reusing one command; the returned
        /// count comes from the content delete only.
        /// </summary>
        public int DelPost(int postID)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_DelPostTag", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;

                con.Open();
                cmd.ExecuteNonQuery();

                // Clears the @PostID parameter so the content-delete procedure receives only its
                // own @ID parameter.
                cmd.Parameters.Clear();
                cmd.CommandText = "blog_DelContent";
                cmd.Parameters.Add("@ID", SqlDbType.Int, 4).Value = postID;


                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Lists the replies whose parent is the given post ID; a post without replies gives an
        /// empty list.
        /// </summary>
        public System.Collections.Generic.List<DayBook> GetFeedBack(int parentID)
        {
            System.Collections.Generic.List<DayBook> list = new System.Collections.Generic.List<DayBook>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_GetFeedBack", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ParentID", SqlDbType.Int, 4).Value = parentID;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(reader));
                    }
                }

                return list;
            }
        }

        public System.Collections.Generic.List<DayBook> GetPagedPost(Blog.PagedPost p, out int TotalRecords)
        {
            System.Collections.Generic.List<DayBook> list = new System.Collections.Generic.List<DayBook>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_GetPagedPosts", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int, 4).Value = p.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int, 4).Value = p.PageSize;
                cmd.Parameters.Add("@BlogID", SqlDbType.Int, 4).Value = p.BlogID;
                cmd.Parameters.Add("@PostType", SqlDbType.Int, 4).Value = p.PostType;
                cmd.Parameters.Add("@Hiding", SqlDbType.Bit).Value = p.Hiding;
                cmd.Parameters.Add("@CategoryID", SqlDbType.Int, 4).Value = p.CategoryID;

                cmd.Parameters.Add("@Count", SqlDbType.Int).Direction = ParameterDirection.Output;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(reader));
                    }
                    // Output values arrive after the row set, so the rows are consumed and the
                    // reader advanced before @Count is read.
                    reader.NextResult();
                    TotalRecords = (int)cmd.Parameters["@Count"].Value;
                }

                return list;
            }
        }

        /// <summary>
        /// Pages the replies under one parent post and reports their total through TotalRecords.
        /// </summary>
        public System.Collections.Generic.List<DayBook> GetPagedFeedBack(Blog.PagedFeedBack p, out int TotalRecords)
        {
            System.Collections.Generic.List<DayBook> list = new System.Collections.Generic.List<DayBook>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_GetPagedFeedBack", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int, 4).Value = p.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int, 4).Value = p.PageSize;
                cmd.Parameters.Add("@ParentID", SqlDbType.Int, 4).Value = p.ParentID;

                cmd.Parameters.Add("@Count", SqlDbType.Int).Direction = ParameterDirection.Output;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(reader));
                    }
                    reader.NextResult();
                    TotalRecords = (int)cmd.Parameters["@Count"].Value;
                }

                return list;
            }
        }

        /// <summary>
        /// Runs caller-built SQL text and maps each row with DataHelp.LoadDayBook, so the query
        /// must return the post columns that loader expects.
        /// </summary>
        public System.Collections.Generic.List<DayBook> FindPosts(string sql)
        {
            System.Collections.Generic.List<DayBook> list = new System.Collections.Generic.List<DayBook>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(sql, con);
                cmd.CommandType = CommandType.Text;

                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(reader));
                    }
                }

                return list;
            }
        }

        public int CreateBlogCategory(Blog.BlogCategory bc)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_InsertCategory", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@CategoryID", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@BlogID", SqlDbType.Int, 4).Value = bc.BlogID;
                cmd.Parameters.Add("@Title", SqlDbType.NVarChar, 255).Value = bc.Title;
                cmd.Parameters.Add("@Active", SqlDbType.Bit).Value = bc.IsActive;
                // TinyInt holds 0 through 255, so a CategoryType outside that range fails when
                // sent.
                cmd.Parameters.Add("@CategoryType", SqlDbType.TinyInt).Value = bc.CategoryType;
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1000).Value = bc.Description;
                cmd.Parameters.Add("@ParentID", SqlDbType.Int).Value = bc.ParentID;



                con.Open();
                cmd.ExecuteNonQuery();

                // Cast of the output value; a NULL value throws InvalidCastException.
                return (int)cmd.Parameters["@CategoryID"].Value;
            }
        }

        /// <summary>
        /// Updates the category identified by bc.CategoryID with all its fields and returns the raw
        /// row count.
        /// </summary>
        public int UpdateBlogCategory(Blog.BlogCategory bc)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_UpdateCategory", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@CategoryID", SqlDbType.Int).Value = bc.CategoryID;
                cmd.Parameters.Add("@BlogID", SqlDbType.Int, 4).Value = bc.BlogID;
                cmd.Parameters.Add("@Title", SqlDbType.NVarChar, 255).Value = bc.Title;
                cmd.Parameters.Add("@Active", SqlDbType.Bit).Value = bc.IsActive;
                cmd.Parameters.Add("@CategoryType", SqlDbType.TinyInt).Value = bc.CategoryType;
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1000).Value = bc.Description;
                cmd.Parameters.Add("@ParentID", SqlDbType.Int).Value = bc.ParentID;

                con.Open();
                return cmd.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// Deletes one category by ID and returns the raw row count.
        /// </summary>
        public int DelBlogCategory(int categoryID)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_DelCategory", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@CategoryID", SqlDbType.Int).Value = categoryID;

                con.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Lists the categories of one blog; an unknown blog ID gives an empty list.
        /// </summary>
        public System.Collections.Generic.List<Blog.BlogCategory> GetBlogCategoryByBlogID(int blogID)
        {
            System.Collections.Generic.List<Blog.BlogCategory> list = new System.Collections.Generic.List<Blog.BlogCategory>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_GetBlogCategoryByBlogID", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@BlogID", SqlDbType.Int, 4).Value = blogID;

                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadBlogCategory(reader));
                    }
                }

                return list;
            }
        }


        /// <summary>
        /// Lists the categories attached to one post, mapped with the same loader as the blog-level
        /// lookup.
        /// </summary>
        public System.Collections.Generic.List<Blog.BlogCategory> GetBlogCategoryByPostID(int postID)
        {
            System.Collections.Generic.List<Blog.BlogCategory> list = new System.Collections.Generic.List<Blog.BlogCategory>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_GetBlogCategoryByPostID", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PostID", SqlDbType.Int, 4).Value = postID;

                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadBlogCategory(reader));
                    }
                }

                return list;
            }
        }



        /// <summary>
        /// Lists categories by owning account name; the procedure name is used exactly as spelled.
        /// </summary>
        public System.Collections.Generic.List<Blog.BlogCategory> GetBlogCategoryByAccount(string account)
        {
            System.Collections.Generic.List<Blog.BlogCategory> list = new System.Collections.Generic.List<Blog.BlogCategory>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_GetBlogCategoryByAccout", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = account;

                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadBlogCategory(reader));
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Loads one category by ID and returns null when no row matches.
        /// </summary>
        public Blog.BlogCategory GetBlogCategory(int categoryID)
        {
            Blog.BlogCategory bc = null;
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_GetBlogCategory", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@CategoryID", SqlDbType.Int).Value = categoryID;

                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        bc = DataHelp.LoadBlogCategory(reader);
                    }
                }

                return bc;
            }
        }

        /// <summary>
        /// Records a link from a category to a post within a blog, with new-window and active
        /// flags, and returns the raw row count.
        /// </summary>
        public int CreateLink(Blog.Link l)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("Blog_CreateLink", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@CategoryID", SqlDbType.Int).Value = l.CategoryID;
                cmd.Parameters.Add("@BlogID", SqlDbType.Int).Value = l.BlogID;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = l.PostID;
                cmd.Parameters.Add("@NewWindow", SqlDbType.Bit).Value = l.NewWindow;
                cmd.Parameters.Add("@Active", SqlDbType.Bit).Value = l.IsActive;

                con.Open();

                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Pages all replies within one blog, rather than under one parent post, with the total
        /// reported through TotalRecords.
        /// </summary>
        public System.Collections.Generic.List<DayBook> GetAllPagedFeedBack(Blog.PagedFeedBack p, out int TotalRecords)
        {
            System.Collections.Generic.List<DayBook> list = new System.Collections.Generic.List<DayBook>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_GetAllPagedFeedBack", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int, 4).Value = p.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int, 4).Value = p.PageSize;
                cmd.Parameters.Add("@BlogID", SqlDbType.Int, 4).Value = p.BlogID;

                cmd.Parameters.Add("@Count", SqlDbType.Int).Direction = ParameterDirection.Output;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(reader));
                    }
                    reader.NextResult();
                    TotalRecords = (int)cmd.Parameters["@Count"].Value;
                }

                return list;
            }
        }

        /// <summary>
        /// Pages a blog's posts carrying a given tag name, honouring the hidden flag, and reports
        /// the total match count.
        /// </summary>
        public System.Collections.Generic.List<DayBook> GetPagedPostsByTag(Blog.PagedTag p, out int TotalRecords)
        {
            System.Collections.Generic.List<DayBook> list = new System.Collections.Generic.List<DayBook>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_GetPagedByTag", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int, 4).Value = p.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int, 4).Value = p.PageSize;
                cmd.Parameters.Add("@BlogID", SqlDbType.Int, 4).Value = p.BlogID;
                cmd.Parameters.Add("@Hiding", SqlDbType.Bit).Value = p.Hiding;
                // Tag names longer than 255 characters are cut to 255 by the declared parameter
                // size before matching.
                cmd.Parameters.Add("@TagName", SqlDbType.NVarChar, 255).Value = p.TagName;

                cmd.Parameters.Add("@Count", SqlDbType.Int).Direction = ParameterDirection.Output;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(reader));
                    }
                    reader.NextResult();
                    TotalRecords = (int)cmd.Parameters["@Count"].Value;
                }

                return list;
            }
        }

        /// <summary>
        /// Returns up to count tag items for one blog through DataHelp.LoadTagItem; how they are
        /// ranked is decided by the procedure.
        /// </summary>
        public System.Collections.Generic.List<TagItem> GetTagTop(int blogID, int count)
        {
            System.Collections.Generic.List<TagItem> list = new System.Collections.Generic.List<TagItem>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_getTagTop", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@BlogID", SqlDbType.Int, 4).Value = blogID;
                cmd.Parameters.Add("@Count", SqlDbType.Int, 4).Value = count;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadTagItem(reader));
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Creates, but does not open, a connection from the stored string; callers open it
        /// themselves and dispose it through their using blocks.
        /// </summary>
        private SqlConnection GetSqlConnection()
        {
            try
            {
                return new SqlConnection(connection); ;
            }
            catch
            {
                // Any exception from the SqlConnection constructor, such as a malformed connection
                // string, is replaced by one with this fixed message, and the original is not
                // attached as inner exception.
                throw new Exception("SQL Connection String is invalid.");
            }
        }

        #endregion

        #region FileKey
        /// <summary>
        /// Stores a download key for a file after rejecting an empty Key or Account, and turns a
        /// non-empty ErrorText returned by the procedure into an exception.
        /// </summary>
        public void AddFileKey(FileKey fk)
        {
            // This check and the next one run before any database work, so a rejected key costs no
            // connection.
            if (fk.Key == String.Empty)
            {
                throw new Exception("FileKey不能为空");
            }

            if (fk.Account == String.Empty)
            {
                throw new Exception("用户帐号不能为空");
            }

            // WSqlCommand receives the raw connection string and procedure name; connection
            // handling for these calls is inside that class.
            using (WSqlCommand cmd = new WSqlCommand(connection, "SelroRel_AddFileKey"))
            {
                cmd.AddParameter("@FileKey", SqlDbType.NVarChar, fk.Key);
                cmd.AddParameter("@Account", SqlDbType.NVarChar, fk.Account);
                // FileID is declared as NVarChar here, while FileKeyExists sends FileID as Int.
                cmd.AddParameter("@FileID", SqlDbType.NVarChar, fk.FileID);
                cmd.AddParameter("@DownCount", SqlDbType.Int, fk.DownCount);
                cmd.AddParameter("@EndTime", SqlDbType.DateTime, fk.EndTime);

                DataSet ds = cmd.Execute();
                // Naming the first result table lets the following lines address it by name; a
                // result with no tables makes Tables[0] throw.
                ds.Tables[0].TableName = "FileKey";
                // Only the first row's ErrorText is checked; an empty text, or no row at all,
                // counts as success.
                if (ds.Tables["FileKey"].Rows.Count > 0 && ds.Tables["FileKey"].Rows[0]["ErrorText"].ToString().Length > 0)
                {
                    throw new Exception(ds.Tables["FileKey"].Rows[0]["ErrorText"].ToString());
                }

            }
        }
        /// <summary>
        /// Returns the existing download key for an account and file, or an empty string when the
        /// procedure returns no row.
        /// </summary>
        public string FileKeyExists(string Account, int fileID)
        {
            using (WSqlCommand cmd = new WSqlCommand(connection, "SelroRel_FileKeyExists"))
            {
                cmd.AddParameter("@Account", SqlDbType.NVarChar, Account);
                cmd.AddParameter("@FileID", SqlDbType.Int, fileID);

                DataSet ds = cmd.Execute();
                ds.Tables[0].TableName = "FileKey";
                if (ds.Tables["FileKey"].Rows.Count > 0)
                {
                    // Only the first row's key is returned even if several match.
                    return ds.Tables["FileKey"].Rows[0]["Filekey"].ToString();
                }
            }

            // Reached when no rows came back; callers treat an empty string as no key.
            return string.Empty;
        }

        /// <summary>
        /// Resolves a download key to the file path rows returned by the procedure, as a view of
        /// the first result table.
        /// </summary>
        public DataView FileKeyToFilePath(string FileKey)
        {
            using (WSqlCommand cmd = new WSqlCommand(connection, "SelroRel_GetFilePath"))
            {
                cmd.AddParameter("@FileKey", System.Data.SqlDbType.NVarChar, FileKey);

                DataSet ds = cmd.Execute();
                if (ds.Tables.Count > 0)
                {
                    ds.Tables[0].TableName = "FileKey";
                    return ds.Tables["FileKey"].DefaultView;
                }
            }
            // When the procedure returns no table, an empty DataView with no table behind it is
            // returned instead of null.
            return new DataView();
        }
        #endregion

        #region Domain

        /// <summary>
        /// Creates a domain record and returns true unless WSqlCommand.ExecuteNonQuery reports -1;
        /// a count of 0 still returns true.
        /// </summary>
        public Boolean CreateDomain(Domain d)
        {
            using (WSqlCommand cmd = new WSqlCommand(connection, "Domain_Create"))
            {
                cmd.AddParameter("@Account", System.Data.SqlDbType.NVarChar, d.Account);
                cmd.AddParameter("@Title", System.Data.SqlDbType.NVarChar, d.Title);
                cmd.AddParameter("@Advertise", System.Data.SqlDbType.NVarChar, d.Advertise);
                cmd.AddParameter("@RedirectURL", System.Data.SqlDbType.NVarChar, d.RedirectURL);
                cmd.AddParameter("@Type", System.Data.SqlDbType.Int, d.Type);

                if (cmd.ExecuteNonQuery() != -1)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Loads the domain of an account and builds it with FillDomain from the first result
        /// table; returns null when there is no table or no row.
        /// </summary>
        public Domain GetDomain(string account)
        {
            using (WSqlCommand cmd = new WSqlCommand(connection, "Domain_Get"))
            {
                cmd.AddParameter("@Account", System.Data.SqlDbType.NVarChar, account);

                DataSet ds = cmd.Execute();

                // The three checks run left to right, so Tables is never touched when the DataSet
                // is null.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    Domain d = this.FillDomain(ds.Tables[0]);
                    return d;
                }
                return null;
            }
        }

        /// <summary>
        /// Updates an account's domain fields and applies the same -1 rule as CreateDomain to
        /// decide the boolean result.
        /// </summary>
        public bool UpdateDomain(Domain d)
        {
            using (WSqlCommand cmd = new WSqlCommand(connection, "Domain_Update"))
            {
                cmd.AddParameter("@Account", SqlDbType.NVarChar, d.Account);
                cmd.AddParameter("@Title", SqlDbType.NVarChar, d.Title);
                cmd.AddParameter("@Advertise", SqlDbType.NVarChar, d.Advertise);
                cmd.AddParameter("@RedirectURL", SqlDbType.NVarChar, d.RedirectURL);
                cmd.AddParameter("@Type", SqlDbType.Int, d.Type);
                if (cmd.ExecuteNonQuery() != -1)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Runs caller-built SQL text through WSqlCommand and returns the first result table; a
        /// statement returning no result set makes Tables[0] throw.
        /// </summary>
        public DataTable GetTable(string sql)
        {
            using (WSqlCommand cmd = new WSqlCommand(connection, sql))
            {
                cmd.CommandType = CommandType.Text;
                DataSet ds = cmd.Execute();
                return ds.Tables[0];
            }
        }

        /// <summary>
        /// Same as GetTable but returns the first table's DefaultView, so sorting and filtering can
        /// be applied by the caller.
        /// </summary>
        public DataView GetDataView(string sql)
        {
            using (WSqlCommand cmd = new WSqlCommand(connection, sql))
            {
                cmd.CommandType = CommandType.Text;
                DataSet ds = cmd.Execute();
                return ds.Tables[0].DefaultView;
            }
        }

        /// <summary>
        /// Runs caller-built SQL text and returns the first row of the first table, or null when
        /// there is no table or no row.
        /// </summary>
        public DataRow GetDataRow(string sql)
        {
            using (WSqlCommand cmd = new WSqlCommand(connection, sql))
            {
                cmd.CommandType = CommandType.Text;
                DataSet ds = cmd.Execute();
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        return ds.Tables[0].Rows[0];
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Builds a Domain from the first row of a table; a null or empty table yields a Domain
        /// with default field values rather than null.
        /// </summary>
        public Domain FillDomain(DataTable dt)
        {
            Domain domain = new Domain();
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                domain.Account = GetValue(dr, "Account");
                domain.Advertise = GetValue(dr, "Advertise");
                // Integer fields go through a string and back: a DomainID of 42 becomes "42" and
                // then 42, while a NULL column becomes an empty string and Convert.ToInt32 throws
                // FormatException.
                domain.DomainID = Convert.ToInt32(GetValue(dr, "DomainID"));
                domain.RedirectURL = GetValue(dr, "RedirectURL");
                domain.Title = GetValue(dr, "Title");
                domain.Type = Convert.ToInt32(GetValue(dr, "Type"));

            }
            return domain;
        }

        /// <summary>
        /// Reads one column as a string: a null row gives String.Empty, a DBNull value gives
        /// String.Empty through Convert.ToString, and an unknown column name makes the DataRow
        /// indexer throw ArgumentException.
        /// </summary>
        public static String GetValue(DataRow dr, String Key)
        {
            if (dr != null)
            {
                return Convert.ToString(dr[Key]);
            }
            return String.Empty;
        }
        #endregion

        # region 论坛处理

        /// <summary>
        /// Deletes one forum reply by ID; the row count is discarded.
        /// </summary>
        public void Bbs_DelReply(int id)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("BBS_DelReply", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ID", SqlDbType.Int, 4).Value = id;

                con.Open();
                cmd.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// Deletes one forum topic by ID; what happens to its replies is decided by the procedure.
        /// </summary>
        public void Bbs_DelTopic(int id)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("BBS_DelTopic", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ID", SqlDbType.Int, 4).Value = id;

                con.Open();
                cmd.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// Changes a topic's status to the given BbsPostStatus value and discards the row count.
        /// </summary>
        public void Bbs_SetTopicStatus(int topicID, BBS.BbsPostStatus s)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("Bbs_AlterTopicStatus", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@ID", SqlDbType.Int, 4).Value = topicID;
                // The enum is assigned as the parameter value directly, while Bbs_CreateTopic
                // casts its status to int before sending.
                cmd.Parameters.Add("@Status", SqlDbType.Int, 4).Value = s;

                con.Open();
                cmd.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// Adds an account as a manager of a forum; duplicates are handled, or not, by the
        /// procedure.
        /// </summary>
        public void Bbs_AddManage(int forumID, string account)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("bbs_AddManage", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ForumID", SqlDbType.Int, 4).Value = forumID;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = account;

                con.Open();
                cmd.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// Writes an account's forum profile, including rank, signature, theme, topic and reply
        /// counters and approval flag.
        /// </summary>
        public void Bbs_UpdateUserForumConfig(BBS.UserForumConfig ufc)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("bbs_UpdateUserConfig", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = ufc.Account;
                cmd.Parameters.Add("@RankID", SqlDbType.Int, 4).Value = ufc.RankID;
                // The @Signature parameter is fed from the property named Singnature, as it is
                // spelled on the type.
                cmd.Parameters.Add("@Signature", SqlDbType.NVarChar, 1000).Value = ufc.Singnature;
                cmd.Parameters.Add("@Theme", SqlDbType.NVarChar, 50).Value = ufc.Theme;
                cmd.Parameters.Add("@NumTopics", SqlDbType.Int).Value = ufc.NumTopics;
                cmd.Parameters.Add("@NumReply", SqlDbType.Int).Value = ufc.NumReply;
                cmd.Parameters.Add("@Approved", SqlDbType.Bit).Value = ufc.Approved;

                con.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates a forum topic and returns the first column of the first row the procedure
        /// selects, used as the new topic's ID.
        /// </summary>
        public int Bbs_CreateTopic(BBS.Topic t)
        {
            using (SqlConnection con = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("bbs_CreateTopic", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ForumID", SqlDbType.Int, 4).Value = t.ForumID;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = t.Account;
                cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 255).Value = t.Subject;
                cmd.Parameters.Add("@Content", SqlDbType.NText).Value = t.Content;
                cmd.Parameters.Add("@PublishDate", SqlDbType.DateTime).Value = t.PublishDate;
                cmd.Parameters.Add("@PersonalForumID", SqlDbType.Int, 4).Value = t.PersonalForumID;
                // PostStatus is cast to its integer value before sending, so the database stores
                // the enum's numeric value.
                cmd.Parameters.Add("@Status", SqlDbType.Int, 4).Value = (int)t.PostStatus;

                con.Open();

                // ExecuteScalar returns null when the procedure selects nothing, and the unboxing
                // cast then throws; the selected value must also be a boxed int, since another
                // numeric type makes the cast throw.
                return (int)cmd.ExecuteScalar();
            }
        }

        public void Bbs_AddReply(BBS.PostItem p)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("BBS_AddReply", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@TopicID", SqlDbType.Int, 4).Value = p.TopicID;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = p.Account;
                cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 255).Value = p.Title;
                cmd.Parameters.Add("@Content", SqlDbType.NText).Value = p.Content;
                cmd.Parameters.Add("@ReplyDate", SqlDbType.DateTime).Value = p.PublishDate;

                con.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Pages the topics of one forum using the paging object's Index and Size, with the total
        /// topic count returned through TotalRecords.
        /// </summary>
        public System.Collections.Generic.List<BBS.Topic> Bbs_GetPostPaged(BBS.BbsPostPaged p, out int TotalRecords)
        {
            System.Collections.Generic.List<BBS.Topic> list = new System.Collections.Generic.List<BBS.Topic>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("bbs_GetTopicPaged", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int, 4).Value = p.Index;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int, 4).Value = p.Size;
                cmd.Parameters.Add("@ForumID", SqlDbType.Int, 4).Value = p.ForumID;
                // Filled by the procedure with the full topic count and read only after the row
                // set has been consumed.
                cmd.Parameters.Add("@Count", SqlDbType.Int).Direction = ParameterDirection.Output;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadBbsPost(reader));
                    }
                    reader.NextResult();
                    TotalRecords = (int)cmd.Parameters["@Count"].Value;
                }

                return list;
            }
        }

        /// <summary>
        /// Lists the forums beneath a given parent ID, each mapped through DataHelp.LoadForum.
        /// </summary>
        public System.Collections.Generic.List<BBS.Forum> Bbs_GetForums(int parentID)
        {
            System.Collections.Generic.List<BBS.Forum> list = new System.Collections.Generic.List<BBS.Forum>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("bbs_GetForums", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ID", SqlDbType.Int, 4).Value = parentID;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadForum(reader));
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Pages the posts shown for one topic view, with the total returned through TotalRecords.
        /// </summary>
        public System.Collections.Generic.List<BBS.PostItem> Bbs_GetPostViewPaged(BBS.BbsPostPaged p, out int TotalRecords)
        {
            System.Collections.Generic.List<BBS.PostItem> list = new System.Collections.Generic.List<BBS.PostItem>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("bbs_GetPostViewPaged", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int, 4).Value = p.Index;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int, 4).Value = p.Size;
                // The paging object's ForumID is passed as the procedure's @ID, so callers put the
                // identifier the procedure expects in that field.
                cmd.Parameters.Add("@ID", SqlDbType.Int, 4).Value = p.ForumID;

                cmd.Parameters.Add("@Count", SqlDbType.Int).Direction = ParameterDirection.Output;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadPostItem(reader));
                    }
                    reader.NextResult();
                    TotalRecords = (int)cmd.Parameters["@Count"].Value;
                }

                return list;
            }
        }

        /// <summary>
        /// Loads a topic or a reply by ID depending on isReply; when no row comes back it returns a
        /// new, empty PostItem instead of null.
        /// </summary>
        public BBS.PostItem bbs_GetPostItem(int id, bool isReply)
        {
            // Starting with a new object rather than null is what makes a missing post come back
            // as an empty item.
            BBS.PostItem item = new BBS.PostItem();
            using (SqlConnection con = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("bbs_GetPostItem", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ID", SqlDbType.Int, 4).Value = id;
                cmd.Parameters.Add("@IsReply", SqlDbType.Bit).Value = isReply;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        item = DataHelp.LoadPostItem(reader);
                    }
                }

                return item;
            }
        }

        /// <summary>
        /// Loads an account's forum profile and returns null when no row matches.
        /// </summary>
        public BBS.UserForumConfig Bbs_GetUserForumConfig(string account)
        {
            BBS.UserForumConfig ufc = null;
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("bbs_GetUserForumConfig", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = account;

                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        ufc = DataHelp.LoadUserForumConfig(reader);
                    }
                }
                return ufc;
            }
        }

        #endregion

        /// <summary>
        /// Returns every post of one blog in the given year and month; SqlClient binds stored
        /// procedure parameters by name, so the Month-before-Year order below has no effect.
        /// </summary>
        public System.Collections.Generic.List<DayBook> Blog_GetAllPostsByMonth(int blogID, int Year, int Month)
        {
            System.Collections.Generic.List<DayBook> list = new System.Collections.Generic.List<DayBook>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("blog_GetAllPostsByMonth", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@BlogID", SqlDbType.Int, 4).Value = blogID;
                cmd.Parameters.Add("@Month", SqlDbType.Int, 4).Value = Month;
                cmd.Parameters.Add("@Year", SqlDbType.Int, 4).Value = Year;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(reader));
                    }
                }
                con.Close();
                return list;
            }
        }

        /// <summary>
        /// Loads one directory by ID for a given account and returns null when no row matches both.
        /// </summary>
        public UserDirectory GetUserDirectory(string account, int DirectoryID)
        {
            UserDirectory ud = null;
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("SelroRel_GetDirectory", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@DirectoryID", SqlDbType.Int, 4).Value = DirectoryID;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = account;

                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        ud = DataHelp.LoadUserDirectory(reader);
                    }
                }
                con.Close();
                return ud;
            }
        }

        /// <summary>
        /// Lists directories for an account and directory ID, each mapped with
        /// DataHelp.LoadUserDirectory; no rows gives an empty list.
        /// </summary>
        public System.Collections.Generic.List<UserDirectory> GetUserDirectorys(string Account, int DirectoryID)
        {
            System.Collections.Generic.List<UserDirectory> list = new System.Collections.Generic.List<UserDirectory>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("SelroRel_GetDirectorys", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 255).Value = Account;
                cmd.Parameters.Add("@DirectoryID", SqlDbType.Int, 4).Value = DirectoryID;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadUserDirectory(reader));
                    }
                }
                con.Close();
                return list;
            }
        }

        /// <summary>
        /// Deletes one directory by ID and returns the raw row count; handling of its contents is
        /// up to the procedure.
        /// </summary>
        public int DelFolder(int directoryID)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("SelroRel_DelDirectory", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@DirectoryID", SqlDbType.Int).Value = directoryID;

                con.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates many directories with one reused command on one open connection; each insert
        /// commits on its own and an exception stops the loop part-way.
        /// </summary>
        public void CreateDirectorys(System.Collections.Generic.List<UserDirectory> dirList)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("SelroRel_CreateDirectory", con);
                cmd.CommandType = CommandType.StoredProcedure;

                // Parameters are added after Open here; either order works because they are only
                // sent on execution.
                con.Open();
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50);
                cmd.Parameters.Add("@Directory", SqlDbType.NVarChar, 255);
                cmd.Parameters.Add("@ParentID", SqlDbType.Int, 4);
                cmd.Parameters.Add("@Attribute", SqlDbType.Int);
                cmd.Parameters.Add("@Password", SqlDbType.NVarChar, 50);
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1000);
                // @limits is declared 10 characters wide here but 1000 in UpdateDirectory, so a
                // longer value is cut to 10 characters only on creation.
                cmd.Parameters.Add("@limits", SqlDbType.NVarChar, 10);

                foreach (UserDirectory ud in dirList)
                {
                    cmd.Parameters["@Account"].Value = ud.Account;
                    cmd.Parameters["@Directory"].Value = ud.Directory;
                    cmd.Parameters["@ParentID"].Value = ud.ParentID;
                    cmd.Parameters["@Attribute"].Value = ud.Attribute;
                    cmd.Parameters["@Password"].Value = ud.Password;
                    cmd.Parameters["@Description"].Value = ud.Description;
                    cmd.Parameters["@limits"].Value = ud.Limits;
                    cmd.ExecuteNonQuery();
                }

                con.Close();
            }
        }

        /// <summary>
        /// Updates a directory identified by DirectoryID with all its fields and returns the raw
        /// row count.
        /// </summary>
        public int UpdateDirectory(UserDirectory ud)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("SelroRel_UpdateDirectory", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 50).Value = ud.Account;
                cmd.Parameters.Add("@Directory", SqlDbType.NVarChar, 1000).Value = ud.Directory;
                cmd.Parameters.Add("@DirectoryID", SqlDbType.Int).Value = ud.DirectoryID;
                cmd.Parameters.Add("@ParentID", SqlDbType.Int, 4).Value = ud.ParentID;
                cmd.Parameters.Add("@Attribute", SqlDbType.Int, 4).Value = ud.Attribute;
                cmd.Parameters.Add("@Password", SqlDbType.NVarChar, 1000).Value = ud.Password;
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1000).Value = ud.Description;
                cmd.Parameters.Add("@limits", SqlDbType.NVarChar, 1000).Value = ud.Limits;

                con.Open();

                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads a folder by parent ID and name along with its contents from three result sets: the
        /// folder itself, its subfolders, then its files.
        /// </summary>
        public UserDisk GetUserDiskByName(int parentID, string directory)
        {
            // The returned UserDisk is never null; an unmatched name leaves CurrentFolder unset
            // and the lists empty, and the Folders and Files lists are expected to exist on a new
            // UserDisk.
            UserDisk ud = new UserDisk();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("SelroRel_GetUserDiskByName", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ParentID", SqlDbType.Int).Value = parentID;
                cmd.Parameters.Add("@Directory", SqlDbType.NVarChar).Value = directory;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        // Only the first row of the first result set is taken as the current
                        // folder.
                        ud.CurrentFolder = DataHelp.LoadUserDirectory(reader);
                    }

                    // Each NextResult moves to the following result set and returns false when
                    // none is left, so missing sets simply leave the lists empty.
                    if (reader.NextResult())
                    {
                        while (reader.Read())
                        {
                            ud.Folders.Add(DataHelp.LoadUserDirectory(reader));
                        }
                    }

                    // The third result set must carry file columns because it is read with
                    // LoadUserFile rather than the directory loader.
                    if (reader.NextResult())
                    {
                        while (reader.Read())
                        {
                            ud.Files.Add(DataHelp.LoadUserFile(reader));
                        }
                    }

                }
                con.Close();

                return ud;
            }
        }

        /// <summary>
        /// Same three-part read as GetUserDiskByName, but the folder is chosen directly by its
        /// directory ID.
        /// </summary>
        public UserDisk GetUserDisk(int folderID)
        {
            UserDisk ud = new UserDisk();
            using (SqlConnection con = GetSqlConnection())
            {

                SqlCommand cmd = new SqlCommand("SelroRel_GetUserDisk", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@DirectoryID", SqlDbType.Int).Value = folderID;

                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    //当前文件夹
                    if (reader.Read())
                    {
                        ud.CurrentFolder = DataHelp.LoadUserDirectory(reader);
                    }

                    //跳转
                    if (reader.NextResult())
                    {
                        while (reader.Read())
                        {
                            ud.Folders.Add(DataHelp.LoadUserDirectory(reader));
                        }
                    }

                    //跳转
                    if (reader.NextResult())
                    {
                        while (reader.Read())
                        {
                            ud.Files.Add(DataHelp.LoadUserFile(reader));
                        }
                    }

                }
                con.Close();

                return ud;
            }
        }

        /// <summary>
        /// Returns up to count files from the folder named defaultCategory under parentID; the
        /// selection itself is made by the procedure.
        /// </summary>
        public System.Collections.Generic.List<UserFile> GetDefaultRes(int parentID, string defaultCategory, int count)
        {
            System.Collections.Generic.List<UserFile> list = new System.Collections.Generic.List<UserFile>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("SelroRel_GetDefaultRes", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ParentID", SqlDbType.Int).Value = parentID;
                cmd.Parameters.Add("@Directory", SqlDbType.NVarChar).Value = defaultCategory;
                cmd.Parameters.Add("@Count", SqlDbType.Int).Value = count;

                con.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadUserFile(reader));
                    }
                }
                con.Close();

                return list;

            }
        }

        /// <summary>
        /// Creates a user link from the UserLink fields and returns the raw row count.
        /// </summary>
        public int CreateUserLink(UserLink ul)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("User_CreateLink", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 100).Value = ul.Account;
                cmd.Parameters.Add("@UrlAddress", SqlDbType.NVarChar).Value = ul.UrlAddress;
                cmd.Parameters.Add("@NewWindow", SqlDbType.Bit).Value = ul.NewWindow;
                cmd.Parameters.Add("@LinkType", SqlDbType.Int, 4).Value = ul.LinkType;
                cmd.Parameters.Add("@LinkName", SqlDbType.NVarChar).Value = ul.LinkName;
                
                con.Open();
                return cmd.ExecuteNonQuery();
              
            }
        }

        /// <summary>
        /// Updates the link identified by ul.LinkID and returns the raw row count.
        /// </summary>
        public int UpdateUserLink(UserLink ul)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("User_UpdateLink", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@LinkID", SqlDbType.Int, 4).Value = ul.LinkID;
                cmd.Parameters.Add("@Account", SqlDbType.NVarChar, 100).Value = ul.Account;
                cmd.Parameters.Add("@UrlAddress", SqlDbType.NVarChar).Value = ul.UrlAddress;
                cmd.Parameters.Add("@NewWindow", SqlDbType.Bit).Value = ul.NewWindow;
                cmd.Parameters.Add("@LinkType", SqlDbType.Int, 4).Value = ul.LinkType;
                cmd.Parameters.Add("@LinkName", SqlDbType.NVarChar).Value = ul.LinkName;

                con.Open();
                return cmd.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// Deletes user links one ID at a time with a reused command; each delete commits
        /// independently and an empty list deletes nothing.
        /// </summary>
        public void DelUserLinks(System.Collections.Generic.List<int> IDs)
        {
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("User_DelLink", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@LinkID", SqlDbType.Int, 4);
                con.Open();
                foreach (int id in IDs)
                {
                    cmd.Parameters["@LinkID"].Value = id;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Reads site statistics and returns null when the procedure returns no row.
        /// </summary>
        public SiteStatus GetSiteStatus()
        {
            SiteStatus s = null;
            using (SqlConnection con = GetSqlConnection())
            {
                con.Open();
                SqlCommand cmd = new SqlCommand("blog_GetSiteStatus", con);
                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // The loop maps every row but keeps only the last one, so with several rows
                    // the final row wins.
                    while (reader.Read())
                    {
                        s = DataHelp.LoadSiteStatus(reader);
                    }
                }
            }

            return s;
        }

        /// <summary>
        /// Lists all links of an account mapped through DataHelp.LoadUserLink; an account with none
        /// gives an empty list.
        /// </summary>
        public System.Collections.Generic.List<UserLink> GetUserLinks(string account)
        {
            System.Collections.Generic.List<UserLink> list = new System.Collections.Generic.List<UserLink>();
            using (SqlConnection con = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand("User_GetLink", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@Account", SqlDbType.NVarChar).Value = account;

                con.Open();


                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(DataHelp.LoadUserLink(reader));
                    }
                }

                con.Close();

                return list;
            }
        }
    }
}
