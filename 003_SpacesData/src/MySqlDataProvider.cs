/*
 * Maps the site's domain objects onto a MySQL database through MySql.Data: user disk folders,
 * files and download keys, users with their settings, lists and links, blog posts with tags,
 * categories and comments, and forum topics and replies. Each database call creates its own
 * MySqlConnection from the string given to the constructor, runs stored procedures or SQL text,
 * and turns reader rows into objects through the DataHelp loaders. Paged reads return one page as
 * a list and the total through an out parameter, taken from a procedure's ?Count output or from a
 * separate count query on the same connection. Batch writes reuse one command, add its parameters
 * once and change only their values for each item.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using MySql.Data.MySqlClient;
using Spaces;
using Spaces.BBS;
using Spaces.Blog;

namespace Spaces.Data
{
    /// <summary>
    /// The only instance state is the connection string, so calls share no connection, command or
    /// reader and each call opens and disposes its own.
    /// </summary>
    public class MySqlDataProvider : ISpacesData
    {
        /// <summary>
        /// Binds every field of ud, DirectoryID included, to SelroRel_UpdateDirectory and returns
        /// the row count ExecuteNonQuery reports. The connection opens only after all parameters
        /// are bound, and the using block disposes it even if the call throws.
        /// </summary>
        public int UpdateDirectory(UserDirectory ud)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_UpdateDirectory", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = ud.Account;
                cmd.Parameters.Add("?Directory", MySqlDbType.VarString, 255).Value = ud.Directory;
                cmd.Parameters.Add("?DirectoryID", MySqlDbType.Int32).Value = ud.DirectoryID;
                cmd.Parameters.Add("?ParentID", MySqlDbType.Int32, 4).Value = ud.ParentID;
                cmd.Parameters.Add("?Attribute", MySqlDbType.Int32, 4).Value = ud.Attribute;
                cmd.Parameters.Add("?Password", MySqlDbType.VarString, 255).Value = ud.Password;
                cmd.Parameters.Add("?Description", MySqlDbType.String).Value = ud.Description;
                cmd.Parameters.Add("?limits", MySqlDbType.VarString).Value = ud.Limits;
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Passes both the directory ID and the account to SelroRel_GetDirectory and builds the
        /// result from the first row only with DataHelp.LoadUserDirectory; null when the procedure
        /// returns no row.
        /// </summary>
        public UserDirectory GetUserDirectory(string account, int DirectoryID)
        {
            UserDirectory ud = null;
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_GetDirectory", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?DirectoryID", MySqlDbType.Int32, 4).Value = DirectoryID;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = account;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    // Only the first row is mapped; any further rows are dropped when the reader
                    // is disposed.
                    if (dr.Read())
                        ud = DataHelp.LoadUserDirectory(dr);
                }
                conn.Close();
                return ud;
            }
        }

        /// <summary>
        /// Deletes one directory by ID and returns the count ExecuteNonQuery reports; what happens
        /// to its contents is decided inside SelroRel_DelDirectory.
        /// </summary>
        public int DelFolder(int directoryID)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_DelDirectory", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?DirectoryID", MySqlDbType.Int32).Value = directoryID;

                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Builds a UserDisk for the folder named directory under parentID from three result sets
        /// read in order: the folder itself, its child folders, then its files. The UserDisk is
        /// created before the query, so a name that matches nothing still returns an object, with
        /// CurrentFolder left as the UserDisk constructor set it and both lists as that constructor
        /// filled them, not null.
        /// </summary>
        public UserDisk GetUserDiskByName(int parentID, string directory)
        {
            UserDisk ud = new UserDisk();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_GetUserDiskByName", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ParentID", MySqlDbType.Int32).Value = parentID;
                cmd.Parameters.Add("?Directory", MySqlDbType.VarString).Value = directory;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    // At most one row of the first set is read; it becomes CurrentFolder.
                    if (dr.Read())
                    {
                        ud.CurrentFolder = DataHelp.LoadUserDirectory(dr);
                    }
                    // NextResult moves on to the second set whether or not the first had a row, so
                    // the procedure must keep the order folder, subfolders, files; when it returns
                    // false the later set is skipped too, because the next NextResult also returns
                    // false.
                    if (dr.NextResult())
                    {
                        while (dr.Read())
                        {
                            ud.Folders.Add(DataHelp.LoadUserDirectory(dr));
                        }
                    }
                    if (dr.NextResult())
                    {
                        while (dr.Read())
                        {
                            ud.Files.Add(DataHelp.LoadUserFile(dr));
                        }
                    }
                }
                conn.Close();
                return ud;
            }
        }
        /// <summary>
        /// Sends every field of uf, including Hits, Price, Created and Updated, to
        /// SelroRel_UPDATEFile keyed by uf.FileID. The row count is discarded, so an ID that
        /// matches nothing is not reported to the caller.
        /// </summary>
        public void UpdateFile(UserFile uf)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_UPDATEFile", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?FileID", MySqlDbType.Int32, 4).Value = uf.FileID;
                cmd.Parameters.Add("?DirectoryID", MySqlDbType.Int32, 4).Value = uf.DirectoryID;
                cmd.Parameters.Add("?Attribute", MySqlDbType.Int32, 4).Value = uf.Attribute;
                cmd.Parameters.Add("?SourceName", MySqlDbType.VarString, 255).Value = uf.SourceName;
                cmd.Parameters.Add("?Name", MySqlDbType.VarString, 255).Value = uf.Name;
                cmd.Parameters.Add("?Description", MySqlDbType.String).Value = uf.Description;
                cmd.Parameters.Add("?FileSize", MySqlDbType.Int32).Value = uf.FileSize;
                cmd.Parameters.Add("?Hits", MySqlDbType.Int32).Value = uf.Hits;
                cmd.Parameters.Add("?Price", MySqlDbType.Int32).Value = uf.Price;
                cmd.Parameters.Add("?Created", MySqlDbType.DateTime).Value = uf.Created;
                cmd.Parameters.Add("?Updated", MySqlDbType.DateTime).Value = uf.Updated;
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes files one ID at a time with a single command whose ?FileID value is replaced on
        /// each pass, all on one open connection. No transaction wraps the loop, so if one call
        /// throws, the deletions before it stay done and later IDs are not tried; an empty list
        /// opens the connection and runs nothing.
        /// </summary>
        public void DelFiles(List<int> IDs)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_DelFile", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                // The parameter is declared once without a value; the loop fills it before every
                // execution.
                cmd.Parameters.Add("?FileID", MySqlDbType.Int32);
                conn.Open();
                foreach (int i in IDs)
                {
                    cmd.Parameters["?FileID"].Value = i;
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Single-ID form of DelFiles, using the same procedure and the same parameter name.
        /// </summary>
        public void DelFile(int fileID)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_DelFile", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?FileID", MySqlDbType.Int32);
                conn.Open();
                cmd.Parameters["?FileID"].Value = fileID;
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Checks the key and account before any database work, then stores the key record with its
        /// file ID, download count and end time through SelroRel_AddFileKey. The checks compare
        /// against string.Empty with ==, so only exactly empty strings raise the
        /// ApplicationException; a null Key or Account passes them and is handed to the procedure.
        /// </summary>
        public void AddFileKey(FileKey fk)
        {
            if (fk.Key == string.Empty)
            {
                throw new ApplicationException("FileKey不能为空");
            }
            if (fk.Account == string.Empty)
            {
                throw new ApplicationException("用户帐号不能为空");
            }
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                // Opening before the command is built makes no difference here, since nothing is
                // sent until ExecuteNonQuery.
                conn.Open();
                MySqlCommand cmd = new MySqlCommand("SelroRel_AddFileKey", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?FileKey", MySqlDbType.VarString, 50).Value = fk.Key;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 255).Value = fk.Account;
                cmd.Parameters.Add("?FileID", MySqlDbType.Int32).Value = fk.FileID;
                cmd.Parameters.Add("?DownCount", MySqlDbType.Int32).Value = fk.DownCount;
                cmd.Parameters.Add("?EndTime", MySqlDbType.DateTime).Value = fk.EndTime;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the FileKey column of the first row SelroRel_FileKeyExists yields for this
        /// account and file, or string.Empty when there is no row, so callers test for an empty
        /// string rather than null. The cast needs the column to hold a string; a NULL column
        /// arrives as DBNull and the cast to string would throw.
        /// </summary>
        public string FileKeyExists(string Account, int fileID)
        {
            string key = string.Empty;
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_FileKeyExists", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = Account;
                cmd.Parameters.Add("?FileID", MySqlDbType.Int32).Value = fileID;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        key = (string)dr["FileKey"];
                }

            }
            return key;
        }

        /// <summary>
        /// Loads one file by ID through SelroRel_GetFile; null when no row is returned.
        /// </summary>
        public UserFile GetFile(int fileID)
        {
            UserFile uf = null;
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_GetFile", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?FileID", MySqlDbType.Int32, 4).Value = fileID;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        uf = DataHelp.LoadUserFile(dr);
                }
                return uf;
            }
        }

        /// <summary>
        /// Lists the files of one directory in the order SelroRel_GetFiles returns them; an empty
        /// directory gives an empty list, never null.
        /// </summary>
        public List<UserFile> GetFiles(int directoryID)
        {
            List<UserFile> list = new List<UserFile>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_GetFiles", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("?DirectoryID", MySqlDbType.Int32, 4).Value = directoryID;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadUserFile(dr));
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Inserts one file and returns its new ID as the first column of the first row the
        /// procedure selects, read by ExecuteScalar. ?FileID is declared as an output parameter,
        /// but the return value is taken from the scalar, not from it; if the procedure selects
        /// nothing, ExecuteScalar gives null and Convert.ToInt32 turns that into 0.
        /// </summary>
        public int CreateFile(UserFile uf)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_CreateFile", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                // The output parameter gets no value from this side; Direction alone tells the
                // connector to expect one from the call.
                cmd.Parameters.Add("?FileID", MySqlDbType.Int32).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("?DirectoryID", MySqlDbType.Int32, 4).Value = uf.DirectoryID;
                cmd.Parameters.Add("?Attribute", MySqlDbType.Int32, 4).Value = uf.Attribute;
                cmd.Parameters.Add("?SourceName", MySqlDbType.VarString, 255).Value = uf.SourceName;
                cmd.Parameters.Add("?Name", MySqlDbType.VarString, 255).Value = uf.Name;
                cmd.Parameters.Add("?Description", MySqlDbType.String).Value = uf.Description;
                cmd.Parameters.Add("?FileSize", MySqlDbType.Int32).Value = uf.FileSize;
                cmd.Parameters.Add("?Hits", MySqlDbType.Int32, 4).Value = uf.Hits;
                cmd.Parameters.Add("?Price", MySqlDbType.Int32, 4).Value = uf.Price;
                conn.Open();
                return System.Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Bulk form of CreateFile: the parameters are declared once without values and refilled
        /// from each UserFile before each ExecuteNonQuery on one open connection. New IDs are not
        /// read back, so FileID on the passed objects is left as it was. No transaction wraps the
        /// loop, so a failure midway keeps the files already inserted; an empty list runs nothing.
        /// </summary>
        public void CreateFiles(List<UserFile> list)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_CreateFile", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?FileID", MySqlDbType.Int32).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("?DirectoryID", MySqlDbType.Int32, 4);
                cmd.Parameters.Add("?Attribute", MySqlDbType.Int32, 4);
                cmd.Parameters.Add("?SourceName", MySqlDbType.VarString, 255);
                cmd.Parameters.Add("?Name", MySqlDbType.VarString, 255);
                cmd.Parameters.Add("?Description", MySqlDbType.String);
                cmd.Parameters.Add("?FileSize", MySqlDbType.Int32);
                cmd.Parameters.Add("?Hits", MySqlDbType.Int32, 4);
                cmd.Parameters.Add("?Price", MySqlDbType.Int32, 4);
                conn.Open();
                foreach (UserFile uf in list)
                {
                    cmd.Parameters["?DirectoryID"].Value = uf.DirectoryID;
                    cmd.Parameters["?Attribute"].Value = uf.Attribute;
                    cmd.Parameters["?SourceName"].Value = uf.SourceName;
                    cmd.Parameters["?Name"].Value = uf.Name;
                    cmd.Parameters["?Description"].Value = uf.Description;
                    cmd.Parameters["?FileSize"].Value = uf.FileSize;
                    cmd.Parameters["?Hits"].Value = uf.Hits;
                    cmd.Parameters["?Price"].Value = uf.Price;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Same three-set read as GetUserDiskByName, folder then subfolders then files, but the
        /// folder is chosen by its ID; an unknown ID still yields a UserDisk object with
        /// CurrentFolder left unset.
        /// </summary>
        public UserDisk GetUserDisk(int folderID)
        {
            UserDisk ud = new UserDisk();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_GetUserDisk", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?DirectoryID", MySqlDbType.Int32).Value = folderID;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        ud.CurrentFolder = DataHelp.LoadUserDirectory(dr);
                    }
                    // Advancing to the subfolder set does not depend on the first set having had a
                    // row.
                    if (dr.NextResult())
                    {
                        while (dr.Read())
                        {
                            ud.Folders.Add(DataHelp.LoadUserDirectory(dr));
                        }
                    }
                    if (dr.NextResult())
                    {
                        while (dr.Read())
                        {
                            ud.Files.Add(DataHelp.LoadUserFile(dr));
                        }
                    }
                }
                conn.Close();
                return ud;
            }
        }
        /// <summary>
        /// Runs caller-built SQL text as it is and maps every row with DataHelp.LoadUserFile, so
        /// the statement must return the columns that loader reads; no match gives an empty list.
        /// </summary>
        public List<UserFile> GetFilesBySql(string sql)
        {
            List<UserFile> ufs = new List<UserFile>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        ufs.Add(DataHelp.LoadUserFile(dr));
                    }
                }
                return ufs;
            }
        }
        /// <summary>
        /// Inserts several directories with one reused command: the parameters are declared once
        /// before the loop and only their values change for each entry. No directory ID is sent and
        /// none is read back, so the passed objects keep whatever DirectoryID they had; an empty
        /// list runs nothing.
        /// </summary>
        public void CreateDirectorys(List<UserDirectory> dirList)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_CreateDirectory", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                conn.Open();
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50);
                cmd.Parameters.Add("?Directory", MySqlDbType.VarString, 255);
                cmd.Parameters.Add("?ParentID", MySqlDbType.Int32, 4);
                cmd.Parameters.Add("?Attribute", MySqlDbType.Int32);
                cmd.Parameters.Add("?Password", MySqlDbType.VarString, 50);
                cmd.Parameters.Add("?Description", MySqlDbType.VarString, 255);
                cmd.Parameters.Add("?limits", MySqlDbType.VarString,10);
                foreach (UserDirectory ud in dirList)
                {
                    cmd.Parameters["?Account"].Value = ud.Account;
                    cmd.Parameters["?Directory"].Value = ud.Directory;
                    cmd.Parameters["?ParentID"].Value = ud.ParentID;
                    cmd.Parameters["?Attribute"].Value = ud.Attribute;
                    cmd.Parameters["?Password"].Value = ud.Password;
                    cmd.Parameters["?Description"].Value = ud.Description;
                    cmd.Parameters["?limits"].Value = ud.Limits;
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }


        }

        /// <summary>
        /// Passes the parent ID, category name and count to SelroRel_GetDefaultRes and maps each
        /// returned row into a UserFile; how count limits the rows is up to the procedure.
        /// </summary>
        public List<UserFile> GetDefaultRes(int parentID, string defaultCategory, int count)
        {
            List<UserFile> files = new List<UserFile>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_GetDefaultRes", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ParentID", MySqlDbType.Int32).Value = parentID;
                cmd.Parameters.Add("?Directory", MySqlDbType.VarString).Value = defaultCategory;
                cmd.Parameters.Add("?Count", MySqlDbType.Int32).Value = count;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        files.Add(DataHelp.LoadUserFile(dr));
                    }
                }
                conn.Close();
                return files;
            }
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
        /// Registers a user from u's fields through User_Create and returns the affected-row count.
        /// Phone, LastIP and DateLastLogin are not sent here, and UrlAddress is bound under the
        /// name ?GoToAddress.
        /// </summary>
        public int CreateUser(User u)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_Create", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = u.Account;
                cmd.Parameters.Add("?Email", MySqlDbType.VarString, 50).Value = u.Email;
                cmd.Parameters.Add("?Password", MySqlDbType.VarString, 50).Value = u.Password;
                cmd.Parameters.Add("?NickName", MySqlDbType.VarString, 20).Value = u.NickName;
                cmd.Parameters.Add("?Gender", MySqlDbType.Int32).Value = u.Gender;
                cmd.Parameters.Add("?City", MySqlDbType.VarString, 50).Value = u.City;
                cmd.Parameters.Add("?Address", MySqlDbType.VarString, 255).Value = u.Address;
                cmd.Parameters.Add("?IDNumber", MySqlDbType.VarString, 20).Value = u.IdNumber;
                cmd.Parameters.Add("?Birthday", MySqlDbType.Date).Value = u.Birthday;
                cmd.Parameters.Add("?Question", MySqlDbType.VarString, 255).Value = u.Question;
                cmd.Parameters.Add("?Answer", MySqlDbType.VarString, 255).Value = u.Answer;
                cmd.Parameters.Add("?RegIP", MySqlDbType.VarString).Value = u.RegIP;
                cmd.Parameters.Add("?GoToAddress", MySqlDbType.VarString).Value = u.UrlAddress;
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Updates the user keyed by Account with u's fields, including Phone, LastIP and
        /// DateLastLogin, and returns the affected-row count; RegIP and UrlAddress are not sent, so
        /// they cannot be changed through this method.
        /// </summary>
        public int UpdateUser(User u)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_Update", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = u.Account;
                cmd.Parameters.Add("?Email", MySqlDbType.VarString, 50).Value = u.Email;
                cmd.Parameters.Add("?Password", MySqlDbType.VarString, 50).Value = u.Password;
                cmd.Parameters.Add("?Gender", MySqlDbType.Int32).Value = u.Gender;
                cmd.Parameters.Add("?NickName", MySqlDbType.VarString, 20).Value = u.NickName;
                cmd.Parameters.Add("?City", MySqlDbType.VarString, 50).Value = u.City;
                cmd.Parameters.Add("?Phone", MySqlDbType.VarString, 50).Value = u.Phone;
                cmd.Parameters.Add("?Address", MySqlDbType.VarString, 255).Value = u.Address;
                cmd.Parameters.Add("?IDNumber", MySqlDbType.VarString, 20).Value = u.IdNumber;
                cmd.Parameters.Add("?Birthday", MySqlDbType.DateTime).Value = u.Birthday;
                cmd.Parameters.Add("?Question", MySqlDbType.VarString, 255).Value = u.Question;
                cmd.Parameters.Add("?Answer", MySqlDbType.VarString, 255).Value = u.Answer;
                cmd.Parameters.Add("?LastIP", MySqlDbType.VarString).Value = u.LastIP;
                cmd.Parameters.Add("?DateLastLogin", MySqlDbType.DateTime).Value = u.DateLastLogin;
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes the settings keyed by Account. The two boolean switches go in as 1 or 0 integers,
        /// and the layout object is turned into bytes by uc.SerializeLayout for the blob parameter.
        /// Active and Created are not sent here, unlike CreateUserConfig, so they keep their stored
        /// values as far as this call is concerned.
        /// </summary>
        public int UpdateUserConfig(UserConfig uc)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_UpdateUserConfig", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = uc.Account;
                cmd.Parameters.Add("?GroupID", MySqlDbType.Int32).Value = uc.GroupID;
                cmd.Parameters.Add("?GuestLimits", MySqlDbType.VarString, 20).Value = uc.GuestLimits;
                cmd.Parameters.Add("?Encoding", MySqlDbType.Int32, 4).Value = uc.Encoding;
                cmd.Parameters.Add("?Server", MySqlDbType.VarString, 1000).Value = uc.Server;
                // Bools are converted to 1 or 0 explicitly so the Int32 parameter always receives
                // an integer.
                cmd.Parameters.Add("?EnableBlog", MySqlDbType.Int32).Value = uc.EnableBlog?1:0;
                cmd.Parameters.Add("?EnableDisk", MySqlDbType.Int32).Value = uc.EnableDisk ? 1 : 0;
                cmd.Parameters.Add("?Description", MySqlDbType.String, 1000).Value = uc.Description;
                cmd.Parameters.Add("?Title", MySqlDbType.VarString, 255).Value = uc.Title;
                cmd.Parameters.Add("?AvatarImage", MySqlDbType.VarString, 255).Value = uc.AvatarImage;
                cmd.Parameters.Add("?Theme", MySqlDbType.VarString, 50).Value = uc.Theme;
                cmd.Parameters.Add("?Language", MySqlDbType.VarString, 50).Value = uc.Language;
                cmd.Parameters.Add("?Layout", MySqlDbType.Blob).Value = uc.SerializeLayout();
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Looks a user up by account with User_Get and maps the first row through
        /// DataHelp.LoadUser; null when the account has no row.
        /// </summary>
        public User GetUser(string account)
        {
            User u = null;
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_Get", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = account;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        u = DataHelp.LoadUser(dr);
                }
                conn.Close();
                return u;
            }
        }

        /// <summary>
        /// True when GetUser finds a row, so each check loads and maps a full user record over its
        /// own connection; a null account follows whatever GetUser and the procedure do with it.
        /// </summary>
        public bool AccountExists(string account)
        {
            User u = this.GetUser(account);
            if (u != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Loads the settings row for an account with DataHelp.LoadUserConfig; null when absent.
        /// CommandType is set after the parameter is added, which is fine because both are used
        /// only when the command runs.
        /// </summary>
        public UserConfig GetUserConfig(string account)
        {
            UserConfig uc = null;
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_GetConfig", conn);
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = account;
                cmd.CommandType = CommandType.StoredProcedure;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        uc = DataHelp.LoadUserConfig(dr);
                }
                conn.Close();
                return uc;
            }
        }

        #region UserList

        /// <summary>
        /// Inserts a list entry and returns the ID the procedure selects, read with ExecuteScalar;
        /// the declared ?ID output parameter is not the source of that value, and no selected row
        /// gives 0.
        /// </summary>
        public int CreateUserList(UserList ul)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_CreateList", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ID", MySqlDbType.Int32).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString).Value = ul.Account;
                cmd.Parameters.Add("?ListType", MySqlDbType.Int32).Value = ul.ListType;
                cmd.Parameters.Add("?Title", MySqlDbType.VarString).Value = ul.Title;
                cmd.Parameters.Add("?Parameter", MySqlDbType.String).Value = ul.Parameter;
                cmd.Parameters.Add("?SourceUrl", MySqlDbType.String).Value = ul.SourceUrl;
                cmd.Parameters.Add("?Description", MySqlDbType.String).Value = ul.Description;
                conn.Open();
                return System.Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Rewrites the list entry identified by ul.ID with all of ul's fields, Account included,
        /// and returns the affected-row count.
        /// </summary>
        public int UpdateUserList(UserList ul)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_UpdateList", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ID", MySqlDbType.Int32).Value = ul.ID;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString).Value = ul.Account;
                cmd.Parameters.Add("?ListType", MySqlDbType.Int32).Value = ul.ListType;
                cmd.Parameters.Add("?Title", MySqlDbType.VarString).Value = ul.Title;
                cmd.Parameters.Add("?Parameter", MySqlDbType.String).Value = ul.Parameter;
                cmd.Parameters.Add("?SourceUrl", MySqlDbType.String).Value = ul.SourceUrl;
                cmd.Parameters.Add("?Description", MySqlDbType.String).Value = ul.Description;
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes one list entry by ID and returns the count ExecuteNonQuery reports.
        /// </summary>
        public int DelUserList(int ID)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_delList", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ID", MySqlDbType.Int32).Value = ID;
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Returns every list of the account in the order User_GetListByAccount yields them; an
        /// empty list when there are none.
        /// </summary>
        public List<UserList> GetUserListByAccount(string account)
        {
            List<UserList> list = new List<UserList>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_GetListByAccount", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = account;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadUserList(dr));
                    }
                }
                conn.Close();

                return list;
            }
        }

        #endregion

        /// <summary>
        /// Deletes one blog content row by ID through blog_DelContent and returns the affected-row
        /// count; opening before building the command is harmless since nothing runs until
        /// ExecuteNonQuery.
        /// </summary>
        public int DelPost(int postID)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand("blog_DelContent", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ID", MySqlDbType.Int32, 4).Value = postID;
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns one page of posts that carry the tag name, plus a total, using two plain-SQL
        /// queries on one command and one connection. The command is created with a procedure-like
        /// name but CommandType.Text, and its text is replaced before anything runs, so that name
        /// is never executed. ?TagName is bound once and serves both queries.
        /// </summary>
        public List<DayBook> GetPagedPostsByTag(Blog.PagedTag p, out int TotalRecords)
        {
            List<DayBook> list = new List<DayBook>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_GetPagedByTag", conn);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add("?TagName", MySqlDbType.VarString).Value = p.TagName;
                conn.Open();
                
                // Counts the link rows joining this tag name with TagType 1; that count, not a
                // count of distinct posts, is what TotalRecords receives.
                cmd.CommandText = "SELECT count(pt.entityID) FROM " +
                        " `tbl_Tags` tag join `tbl_entityToTag` pt " +
                        " on tag.TagID=pt.TagID and tag.TagName=?TagName and pt.TagType=1;";
                // Convert.ToInt32 turns the count column into an int; the out parameter is
                // assigned before the page query runs.
                TotalRecords = System.Convert.ToInt32(cmd.ExecuteScalar());

                // Selects posts whose ID appears among those tag links, adds the owning account
                // from Blog_config, orders by ID with the newest first; {0} and {1} are filled by
                // the next line.
                cmd.CommandText = "select DISTINCT c.*,bc.Account from `blog_Content` c" +
                    " INNER JOIN `Blog_config` bc on (bc.BLogID=c.BlogID)" +
                    " where c.`ID` in(" +
                    " SELECT pt.entityID FROM " +
                    " `tbl_Tags` tag join `tbl_entityToTag` pt " +
                    " on tag.TagID=pt.TagID and tag.TagName=?TagName and pt.TagType=1)" +
                    "  " +
                    " order by `ID` desc limit {0},{1};";

                // The LIMIT offset is PageSize*(PageIndex-1), so PageIndex is 1-based: PageIndex 3
                // and PageSize 10 give limit 20,10, rows 21 to 30. PageIndex 0 would give a
                // negative offset, which MySQL rejects.
                cmd.CommandText = string.Format(cmd.CommandText, p.PageSize * (p.PageIndex - 1), p.PageSize );

                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(dr));
                    }
                }
                return list;

            }
        }

        /// <summary>修改文章
        /// 
        /// </summary>
        /// <param name="blog"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public int UpdatePost(DayBook blog)
        {
            // Delegates with an empty link list, so tags and the content row are rewritten but no
            // category links are added.
            return UpdatePost(blog, new List<Link>());
        }

        /// <summary>
        /// Replaces a post and its associations on one connection and one command, in this order:
        /// delete the old tag links and topic links for blog.ID, update the content row, create one
        /// tag link per entry in blog.Tags, then one category link per Link in list. No transaction
        /// wraps the steps, so a failure after the deletes leaves the post without its old links.
        /// Returns 1 whenever nothing throws.
        /// </summary>
        public int UpdatePost(DayBook blog, List<Spaces.Blog.Link> list)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_DelPostTag", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?PostID", MySqlDbType.Int32).Value = blog.ID;
                conn.Open();
                cmd.ExecuteNonQuery();
                // Only CommandText changes, so blog_DelTopicLink runs with the same ?PostID
                // parameter that blog_DelPostTag used.
                cmd.CommandText = "blog_DelTopicLink";
                cmd.ExecuteNonQuery();

                // Parameters are cleared because Blog_UpdateContent takes its own list, which is
                // built from scratch below.
                cmd.Parameters.Clear();
                cmd.CommandText = "Blog_UpdateContent";
                cmd.Parameters.Add("?ID", MySqlDbType.Int32).Value = blog.ID;
                cmd.Parameters.Add("?BlogID", MySqlDbType.Int32, 4).Value = blog.BlogID;
                cmd.Parameters.Add("?Title", MySqlDbType.VarString, 255).Value = blog.Title;
                cmd.Parameters.Add("?TitleUrl", MySqlDbType.VarString, 255).Value = blog.TitleUrl;
                cmd.Parameters.Add("?SourceName", MySqlDbType.VarString, 255).Value = blog.SourceName;
                cmd.Parameters.Add("?Text", MySqlDbType.String).Value = blog.Text;
                cmd.Parameters.Add("?PostType", MySqlDbType.Int32).Value = blog.PostType;
                cmd.Parameters.Add("?EnableComment", MySqlDbType.Int16).Value = blog.EnableComment ? 1 : 0;
                cmd.Parameters.Add("?Hiding", MySqlDbType.Int16).Value = blog.Hiding ? 1 : 0;
                cmd.Parameters.Add("?Price", MySqlDbType.Int32).Value = blog.Price;
                // Tags are also stored flattened into the content row by Utils.TagsToString, in
                // addition to the separate tag links created afterwards.
                cmd.Parameters.Add("?Tags", MySqlDbType.VarString, 255).Value = Utils.TagsToString(blog.Tags);
                cmd.Parameters.Add("?Author", MySqlDbType.VarString, 255).Value = blog.Author;
                cmd.Parameters.Add("?DateAdded", MySqlDbType.DateTime).Value = blog.DateAdded;
                cmd.Parameters.Add("?ParentID", MySqlDbType.Int32).Value = blog.ParentID;
                cmd.Parameters.Add("?DateUpdated", MySqlDbType.DateTime).Value = blog.DateUpdated;
                cmd.ExecuteNonQuery();
                // Cleared again so CreateTag starts from an empty set and adds only its own three
                // parameters.
                cmd.Parameters.Clear();
                if (blog.Tags.Count > 0)
                {
                    for (int i = 0; i < blog.Tags.Count; i++)
                    {
                        CreateTag(cmd, blog.Tags[i], blog.ID, TagType.Post);
                        
                    }
                }


                // Each link reuses the same command; TopicToPutCategory resets its type and text
                // before running.
                foreach (Link l in list)
                {
                    this.TopicToPutCategory(cmd, l);
                }
            }
            return 1;
        }

        /// <summary>
        /// Returns one BlogCategory per row blog_GetBlogCategoryByPostID yields for the post; empty
        /// list when the post has no categories.
        /// </summary>
        public List<BlogCategory> GetBlogCategoryByPostID(int postID)
        {
            List<BlogCategory> list = new List<BlogCategory>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_GetBlogCategoryByPostID", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?PostID", MySqlDbType.Int32, 4).Value = postID;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadBlogCategory(dr));
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Passes blogID and count to blog_getTagTop and maps each returned row into a TagItem;
        /// ordering and limiting are done by the procedure.
        /// </summary>
        public List<TagItem> GetTagTop(int blogID, int count)
        {
            List<TagItem> list = new List<Spaces.TagItem>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_getTagTop", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?BlogID", MySqlDbType.Int32, 4).Value = blogID;
                cmd.Parameters.Add("?Count", MySqlDbType.Int32, 4).Value = count;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadTagItem(dr));
                    }
                }
                return list;
            }
        }
        /// <summary>
        /// Builds the page for one post and its comments as plain SQL on one connection and
        /// command, with p.ParentID as the post ID throughout: load the post, count a view when
        /// page 1 is asked for, read the comment total, then read one page of comments. If no post
        /// row exists, Topic stays as new BlogTopic left it, while the count and comment queries
        /// still run.
        /// </summary>
        public BlogTopic GetBlogTopic(PagedFeedBack p, out int TotalRecords)
        {
            BlogTopic topic = new BlogTopic();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(string.Empty, conn);
                
                // The post is joined with blog_Config on blogID to carry the owner's Account; only
                // the first row is used.
                cmd.CommandText = string.Format(
                    @"SELECT 	c.*,bc.Account	FROM  `blog_Content` c inner join blog_Config bc on (c.blogID=bc.blogID)
	WHERE 
		c.`ID`={0}", p.ParentID);
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        topic.Topic = DataHelp.LoadDayBook(dr);
                }
                // Only page 1 adds 1 to WebCount and sets WebLastUpdated to now(), so moving to
                // later comment pages does not count extra views, while every request for page 1
                // counts again.
                if (p.PageIndex == 1)
                {
                    cmd.CommandText = string.Format(
@"UPDATE Blog_Content
SET    Blog_Content.WebCount=Blog_Content.WebCount+1   , Blog_Content.WebLastUpdated=now()
WHERE Blog_Content.ID={0}", 
p.ParentID);
                    cmd.ExecuteNonQuery();
                }
                // The total counts every row whose parentID is this post, whatever its PostType.
                cmd.CommandText = string.Format(
    @"SELECT 	count(*)	FROM  `blog_Content` where `parentID`={0}", p.ParentID);

                // TotalRecords is set before the page query, so it holds the count even when the
                // requested page is empty.
                TotalRecords = System.Convert.ToInt32(cmd.ExecuteScalar());
                // Comments are the post's child rows, newest ID first; Text is returned twice,
                // once aliased as Content, and Account is selected as an empty literal, so every
                // comment comes back with an empty Account.
                string sql = string.Format(
                    @"SELECT `ID`,`Author`,`Title`,`Text` as Content,`PostType`,`ParentID`,`Title`,`Text`,`TitleUrl`,`DateAdded`,'' as Account 	FROM  `blog_Content` where `parentID`={0} order by `ID` desc", p.ParentID);
                // Same 1-based offset rule: PageIndex 1 and PageSize 20 append limit 0,20.
                sql += string.Format(" limit {0},{1}", p.PageSize * (p.PageIndex - 1), p.PageSize);
                cmd.CommandText = sql;
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        topic.Comments.Add(DataHelp.LoadBlogComment(dr));
                    }
                }

            }
            return topic;
        }
        /// <summary>
        /// Fetches one post through blog_GetPostByID, sending only postID; returns null when no row
        /// is read.
        /// </summary>
        public DayBook GetPost(int postID, int blogID)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                DayBook blog = null;
                MySqlCommand cmd = new MySqlCommand("blog_GetPostByID", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?PostID", MySqlDbType.Int32, 4).Value = postID;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        blog = DataHelp.LoadDayBook(dr);
                }
                return blog;
            }
        }

        /// <summary>
        /// Pages posts from view_Content with optional filters, building the count query and the
        /// row query from the same conditions so TotalRecords describes the filtered set. A filter
        /// is left out when PostType is Undeclared, CategoryID or BlogID is 0 or less, or Hiding is
        /// false. Filter values are numbers formatted straight into the SQL text.
        /// </summary>
        public List<DayBook> GetPagedPost(PagedPost p, out int TotalRecords)
        {
            StringBuilder sb = new StringBuilder();
            // where 1=1 lets every optional condition be appended with a leading and, whichever
            // ones are present.
            sb.Append("select count(*) from view_Content v  where 1=1 ");
            if (p.PostType != PostType.Undeclared)
                sb.AppendFormat(" and v.PostType={0} ", (int)p.PostType);
            if (p.CategoryID > 0)
                sb.AppendFormat(" and v.CategoryID={0}", p.CategoryID);
			// When p.Hiding is true only rows with Hiding=0 are kept; when false, hidden and
			// visible rows are both counted.
			if (p.Hiding )
				sb.Append(" and v.Hiding=0");
            if (p.BlogID > 0)
                sb.AppendFormat(" and v.blogID={0}", p.BlogID);
			
            List<DayBook> list = new List<Spaces.DayBook>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(sb.ToString(), conn);
                cmd.CommandType = CommandType.Text;
                TotalRecords = System.Convert.ToInt32(cmd.ExecuteScalar());
                // The builder is emptied and refilled for the row query; its conditions must stay
                // in step with the count query above or the total will not match the pages.
                sb.Remove(0, sb.Length);
                sb.Append("select * from view_Content v where 1=1 ");
                if (p.PostType != PostType.Undeclared)
                    sb.AppendFormat(" and v.PostType={0} ", (int)p.PostType);
                if (p.CategoryID > 0)
                    sb.AppendFormat(" and v.CategoryID={0}", p.CategoryID);
				if (p.Hiding )
					sb.Append(" and v.Hiding=0  ");
                if (p.BlogID >  0)
                    sb.AppendFormat(" and v.blogID={0}",p.BlogID);
                // Newest ID first with the 1-based offset: PageIndex 2 and PageSize 15 give limit
                // 15,15, rows 16 to 30.
                sb.AppendFormat(" order by v.id desc limit {0},{1}", p.PageSize * (p.PageIndex - 1), p.PageSize);
                cmd.CommandText = sb.ToString();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(dr));
                    }
                }
            }
            return list;
        }

        /// <summary>添加一个新的文章
        /// 
        /// </summary>
        /// <param name="blog"></param>
        /// <returns></returns>
        public int CreatePost(DayBook blog)
        {
            // Inserts the post, reads the new ID from the first column of the first row
            // Blog_Insert_Content returns, then links each tag in blog.Tags to that ID through
            // CreateTag. When the procedure returns no row, -1 comes back and no tags are written.
            // The declared ?ID output parameter is not where the ID is taken from.
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("Blog_Insert_Content", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ID", MySqlDbType.Int32).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("?BlogID", MySqlDbType.Int32, 4).Value = blog.BlogID;
                cmd.Parameters.Add("?Title", MySqlDbType.VarString, 255).Value = blog.Title;
                cmd.Parameters.Add("?TitleUrl", MySqlDbType.VarString, 255).Value = blog.TitleUrl;
                cmd.Parameters.Add("?SourceName", MySqlDbType.VarString, 255).Value = blog.SourceName;
                cmd.Parameters.Add("?Text", MySqlDbType.String).Value = blog.Text;
                cmd.Parameters.Add("?PostType", MySqlDbType.Int32).Value = (int)blog.PostType;
                cmd.Parameters.Add("?EnableComment", MySqlDbType.Int16).Value = blog.EnableComment ? 1 : 0;
                cmd.Parameters.Add("?Hiding", MySqlDbType.Int16).Value = blog.Hiding ? 1 : 0;
                cmd.Parameters.Add("?Price", MySqlDbType.Int32).Value = blog.Price;
                cmd.Parameters.Add("?Author", MySqlDbType.VarString, 50).Value = blog.Author;
                cmd.Parameters.Add("?Tags", MySqlDbType.VarString, 255).Value = Utils.TagsToString(blog.Tags);
                cmd.Parameters.Add("?DateAdded", MySqlDbType.DateTime).Value = blog.DateAdded;
                cmd.Parameters.Add("?ParentID", MySqlDbType.Int32).Value = blog.ParentID;
                conn.Open();
                // Despite its name, blogID holds the new post's ID, not blog.BlogID; it is the
                // value passed to CreateTag and returned.
                int blogID = 0;
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    // GetInt32(0) needs the first column of the returned row to be a non-null
                    // integer.
                    if (dr.Read())
                        blogID = dr.GetInt32(0);
                    else
                        return -1;
                }
                // The reader is already disposed here, which the connection needs before the
                // command runs again; clearing lets CreateTag add its own parameters.
                cmd.Parameters.Clear();

                if (blog.Tags.Count > 0)
                {
                    for (int i = 0; i < blog.Tags.Count; i++)
                    {
                        this.CreateTag(cmd, blog.Tags[i], blogID, TagType.Post);
                    }
                }
               

                return blogID;
            }
        }

        /// <summary>
        /// Runs Spaces_CreateTag on a command the caller owns and has opened, adding ?Tag,
        /// ?EntityID and ?TagType only when missing so repeated calls reuse them and change only
        /// their values. It sets CommandText but not CommandType, so the command must already be a
        /// stored-procedure command, as in CreatePost and UpdatePost.
        /// </summary>
        private void CreateTag(MySqlCommand cmd, string tag, int entityID, TagType tagType)
        {
            cmd.CommandText = "Spaces_CreateTag";
            if (!cmd.Parameters.Contains("?Tag"))
                cmd.Parameters.Add("?Tag", MySqlDbType.VarString);
            if (!cmd.Parameters.Contains("?EntityID"))
                cmd.Parameters.Add("?EntityID", MySqlDbType.Int32);
            if (!cmd.Parameters.Contains("?TagType"))
                cmd.Parameters.Add("?TagType", MySqlDbType.Int32);
            cmd.Parameters["?Tag"].Value = tag;
            cmd.Parameters["?EntityID"].Value = entityID;
            // The enum value is placed into an Int32 parameter as it is.
            cmd.Parameters["?TagType"].Value = tagType;
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Same steps as CreatePost(DayBook), then runs Blog_TopicToPutCategory once per Link in
        /// list on the same command. The links carry their own PostID, so the new ID read here is
        /// not copied into them; callers must already have set it. Returns -1 without tags or links
        /// when the insert returns no row.
        /// </summary>
        public int CreatePost(DayBook blog, List<Spaces.Blog.Link> list)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("Blog_Insert_Content", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ID", MySqlDbType.Int32).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("?BlogID", MySqlDbType.Int32, 4).Value = blog.BlogID;
                cmd.Parameters.Add("?Title", MySqlDbType.VarString, 255).Value = blog.Title;
                cmd.Parameters.Add("?TitleUrl", MySqlDbType.VarString, 255).Value = blog.TitleUrl;
                cmd.Parameters.Add("?SourceName", MySqlDbType.VarString, 255).Value = blog.SourceName;
                cmd.Parameters.Add("?Text", MySqlDbType.String).Value = blog.Text;
                cmd.Parameters.Add("?PostType", MySqlDbType.Int32).Value = (int)blog.PostType;
                cmd.Parameters.Add("?EnableComment", MySqlDbType.Int16).Value = blog.EnableComment ? 1 : 0;
                cmd.Parameters.Add("?Hiding", MySqlDbType.Int16).Value = blog.Hiding ? 1 : 0;
                cmd.Parameters.Add("?Price", MySqlDbType.Int32).Value = blog.Price;
                cmd.Parameters.Add("?Author", MySqlDbType.VarString, 50).Value = blog.Author;
                cmd.Parameters.Add("?Tags", MySqlDbType.VarString, 255).Value = Utils.TagsToString(blog.Tags);
                cmd.Parameters.Add("?DateAdded", MySqlDbType.DateTime).Value = blog.DateAdded;
                cmd.Parameters.Add("?ParentID", MySqlDbType.Int32).Value = blog.ParentID;
                conn.Open();
                int blogID = 0;
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        blogID = dr.GetInt32(0);
                    else
                        return -1;
                }
                cmd.Parameters.Clear();

                if (blog.Tags.Count > 0)
                {
                    for (int i = 0; i < blog.Tags.Count; i++)
                    {
                        this.CreateTag(cmd, blog.Tags[i], blogID, TagType.Post);
                       
                    }
                }
               
                // Category links run after the tag links, on a command that may still hold the tag
                // parameters.
                foreach (Link l in list)
                {
                    this.TopicToPutCategory(cmd, l);
                }

                return blogID;
            }
        }



        /// <summary>
        /// Runs Blog_TopicToPutCategory for each Link on one connection and returns 1 however many
        /// rows changed; an empty list executes nothing. TopicToPutCategory sets the command type
        /// itself, so creating the command with only a name is enough.
        /// </summary>
        public int TopicsToPutCategory(List<Link> list)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("Blog_TopicToPutCategory", conn);
                conn.Open();
                foreach (Link l in list)
                {
                    this.TopicToPutCategory(cmd, l);
                }

            }
            return 1;
        }

        /// <summary>
        /// Sets CommandType and CommandText on every call because the shared command may last have
        /// run another procedure such as Spaces_CreateTag; the three parameters are added on first
        /// use and afterwards only their values change.
        /// </summary>
        private void TopicToPutCategory(MySqlCommand cmd, Link l)
        {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "Blog_TopicToPutCategory";
            if (!cmd.Parameters.Contains("?CategoryID")) cmd.Parameters.Add("?CategoryID", MySqlDbType.Int32);
            if (!cmd.Parameters.Contains("?BlogID")) cmd.Parameters.Add("?BlogID", MySqlDbType.Int32);
            if (!cmd.Parameters.Contains("?PostID")) cmd.Parameters.Add("?PostID", MySqlDbType.Int32);
            cmd.Parameters["?CategoryID"].Value = l.CategoryID;
            cmd.Parameters["?BlogID"].Value = l.BlogID;
            cmd.Parameters["?PostID"].Value = l.PostID;
            cmd.ExecuteNonQuery();
        }

        /// <summary>更新博客分类
        /// 
        /// </summary>
        /// <param name="bc"></param>
        /// <returns></returns>
        public int UpdateBlogCategory(Spaces.Blog.BlogCategory bc)
        {
            // Updates the category row keyed by CategoryID with every field of bc and returns the
            // affected-row count; IsActive is passed straight into a Bit parameter.
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_UpdateCategory", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?CategoryID", MySqlDbType.Int32).Value = bc.CategoryID;
                cmd.Parameters.Add("?BlogID", MySqlDbType.Int32, 4).Value = bc.BlogID;
                cmd.Parameters.Add("?Title", MySqlDbType.VarString, 255).Value = bc.Title;
                cmd.Parameters.Add("?Active", MySqlDbType.Bit).Value = bc.IsActive;
                cmd.Parameters.Add("?CategoryType", MySqlDbType.Int16).Value = bc.CategoryType;
                cmd.Parameters.Add("?Description", MySqlDbType.String).Value = bc.Description;
                cmd.Parameters.Add("?ParentID", MySqlDbType.Int32).Value = bc.ParentID;
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Loads one category by ID through blog_GetBlogCategory; null when no row is returned.
        /// </summary>
        public Spaces.Blog.BlogCategory GetBlogCategory(int categoryID)
        {
            Spaces.Blog.BlogCategory bc = null;
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_GetBlogCategory", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?CategoryID", MySqlDbType.Int32).Value = categoryID;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        bc = DataHelp.LoadBlogCategory(dr);
                }
                return bc;
            }
        }

        /// <summary>删除博客分类
        /// 
        /// </summary>
        /// <param name="categoryID"></param>
        /// <returns></returns>
        public int DelBlogCategory(int categoryID)
        {
            // Passes the ID to blog_DelCategory and returns whatever row count ExecuteNonQuery
            // reports for it.
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_DelCategory", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?CategoryID", MySqlDbType.Int32).Value = categoryID;
                conn.Open();
                return cmd.ExecuteNonQuery();

            }
        }

        /// <summary>得到分类
        /// 
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public List<BlogCategory> GetBlogCategoryByAccount(string account)
        {
            // Looks categories up by account rather than by blog ID, through
            // blog_GetBlogCategoryByAccout; an empty list when none match.
            List<BlogCategory> list = new List<BlogCategory>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_GetBlogCategoryByAccout", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = account;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadBlogCategory(dr));
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Pages a blog's rows whose PostType is 8, each with the blog owner's Account: a count
        /// query fills TotalRecords, then a limited query returns the page, newest ID first. Each
        /// row is mapped with LoadBlogComment, and the Text column appears twice, once aliased as
        /// Content.
        /// </summary>
        public List<DayBook> GetAllPagedFeedBack(Spaces.Blog.PagedFeedBack p, out int TotalRecords)
        {
            List<DayBook> list = new List<DayBook>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(string.Empty, conn);
                cmd.CommandText = string.Format(
    @"SELECT 	count(*)	FROM  `blog_Content` where `PostType`=8 and `BlogID`={0}", p.BlogID);

                // The count uses the same PostType and BlogID conditions as the page query, so it
                // matches the rows that can be paged.
                TotalRecords = System.Convert.ToInt32(cmd.ExecuteScalar());
                string sql = string.Format(
                    @"SELECT c.`ID`,c.`Author`,c.`Title`,c.`Text` as Content,c.`PostType`,c.`ParentID`,c.`Title`,c.`Text`,c.`TitleUrl`,c.`DateAdded`,bc.Account 	FROM  `blog_Content`
c inner join `Blog_Config` bc on (bc.BlogID=c.BlogID)
 where c.`PostType`=8 and c.`BlogID`={0} order by `ID` desc", p.BlogID);
                // Offset is PageSize*(PageIndex-1): PageIndex 4 and PageSize 10 give limit 30,10.
                sql += string.Format(" limit {0},{1}", p.PageSize * (p.PageIndex - 1), p.PageSize);
                cmd.CommandText = sql;
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadBlogComment(dr));
                    }
                }

            }
            return list;
        }

        /// <summary>
        /// Pages the child rows of p.ParentID through blog_GetPagedFeedBack, which receives
        /// PageIndex and PageSize and does the paging itself, reporting the total in the output
        /// parameter ?Count. The cast to int needs ?Count to have been set; a DBNull value cannot
        /// be unboxed to int.
        /// </summary>
        public List<DayBook> GetPagedFeedBack(PagedFeedBack p, out int TotalRecords)
        {
            List<DayBook> list = new List<DayBook>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_GetPagedFeedBack", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?PageIndex", MySqlDbType.Int32, 4).Value = p.PageIndex;
                cmd.Parameters.Add("?PageSize", MySqlDbType.Int32, 4).Value = p.PageSize;
                cmd.Parameters.Add("?ParentID", MySqlDbType.Int32, 4).Value = p.ParentID;
                cmd.Parameters.Add("?Count", MySqlDbType.Int32).Direction = ParameterDirection.Output;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(dr));
                    }
                    // The remaining result sets are stepped past before the reader is disposed;
                    // all rows have been read by then.
                    dr.NextResult();
                }
                // Output parameters are filled once the reader is closed.
                TotalRecords = (int)cmd.Parameters["?Count"].Value;
                return list;
            }
        }
        /// <summary>
        /// Runs caller-built SQL text and maps each row with LoadDayBook, so the statement must
        /// supply the columns that loader reads; no match gives an empty list.
        /// </summary>
        public List<DayBook> FindPosts(string sql)
        {
            List<DayBook> list = new List<DayBook>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                cmd.CommandType = CommandType.Text;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(dr));
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Inserts a category and returns the ID blog_InsertCategory selects, read by
        /// ExecuteScalar; IsActive goes in as 1 or 0, and a procedure that selects nothing yields
        /// 0.
        /// </summary>
        public int CreateBlogCategory(BlogCategory bc)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_InsertCategory", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?CategoryID", MySqlDbType.Int32).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("?BlogID", MySqlDbType.Int32, 4).Value = bc.BlogID;
                cmd.Parameters.Add("?Title", MySqlDbType.VarString, 255).Value = bc.Title;
                cmd.Parameters.Add("?Active", MySqlDbType.Int16).Value = bc.IsActive ? 1 : 0;
                cmd.Parameters.Add("?CategoryType", MySqlDbType.Int16).Value = bc.CategoryType;
                cmd.Parameters.Add("?Description", MySqlDbType.String).Value = bc.Description;
                cmd.Parameters.Add("?ParentID", MySqlDbType.Int32).Value = bc.ParentID;
                conn.Open();
                return System.Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// All categories of one blog, in the order blog_GetBlogCategoryByBlogID returns them; an
        /// empty list when there are none.
        /// </summary>
        public List<BlogCategory> GetBlogCategoryByBlogID(int blogID)
        {
            List<BlogCategory> list = new List<BlogCategory>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_GetBlogCategoryByBlogID", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?BlogID", MySqlDbType.Int32).Value = blogID;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadBlogCategory(dr));
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Creates, but does not open, a connection from the stored string; callers open it and
        /// dispose it through using. Any exception thrown while constructing it, such as for a
        /// malformed connection string, is replaced with a plain Exception carrying a fixed
        /// message.
        /// </summary>
        private MySqlConnection GetMySqlConnection()
        {
            try
            {
                return new MySqlConnection(connection);
            }
            catch
            {
                throw new Exception("MYSQL Connection String is invalid.");
            }
        }

        /// <summary>
        /// Set once by the constructor and read by GetMySqlConnection on every call.
        /// </summary>
        private string connection = string.Empty;

        /// <summary>
        /// Stores connectionString for later use; no connection is made here, so a bad string only
        /// shows up when the first method call builds a connection.
        /// </summary>
        public MySqlDataProvider(string databaseOwner, string connectionString)
		{
            connection = connectionString;
		}

        /// <summary>
        /// Fills a new DataSet from caller-supplied SQL, one DataTable per result set the statement
        /// returns; the connection is opened before Fill and disposed with the using blocks after
        /// the data has been copied, so the DataSet stays usable afterwards.
        /// </summary>
        public DataSet GetDataSet(string sql)
        {
            DataSet ds = null;
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                using (MySqlCommand cmd = new MySqlCommand(sql, conn))
                {
                    conn.Open();
                    ds = new DataSet();
                    MySqlDataAdapter adapter = new MySqlDataAdapter(cmd);
                    adapter.Fill(ds);
                    adapter.Dispose();
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns the first table of GetDataSet's result, so the SQL is expected to return at
        /// least one result set; further tables are dropped.
        /// </summary>
        public DataTable GetTable(string sql)
        {
            DataSet ds = this.GetDataSet(sql);
            if (ds != null)
                return ds.Tables[0];
            else
                return null;
        }

        /// <summary>
        /// Returns the default view of the first table, with the same expectation of at least one
        /// result set.
        /// </summary>
        public DataView GetDataView(string sql)
        {
            DataSet ds = this.GetDataSet(sql);
            if (ds != null)
                return ds.Tables[0].DefaultView;
            else
                return null;
        }

        /// <summary>
        /// Unlike GetTable, handles an empty result: null when there is no table or the first table
        /// has no rows, otherwise the first row.
        /// </summary>
        public DataRow GetDataRow(string sql)
        {
            DataSet ds = this.GetDataSet(sql);
            if (ds == null || ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <= 0)
                return null;
            else
                return ds.Tables[0].Rows[0];
        }

        /// <summary>
        /// Runs caller-supplied SQL that returns no rows of interest and passes back the
        /// affected-row count.
        /// </summary>
        public int ExecuteNonQuery(string sql)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }







        #region 论坛管理

        /// <summary>
        /// Lists the forums under a parent, whose ID is passed to bbs_GetForums as ?ID; an empty
        /// list when there are none.
        /// </summary>
        public List<Forum> Bbs_GetForums(int parentID)
        {
            List<Forum> list = new List<Spaces.BBS.Forum>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("bbs_GetForums", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ID", MySqlDbType.Int32, 4).Value = parentID;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadForum(dr));
                    }
                }
                return list;
            }
        }

        #endregion

        /// <summary>
        /// Passes the forum ID and account to bbs_AddManage; the row count is discarded.
        /// </summary>
        public void Bbs_AddManage(int forumID, string account)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("bbs_AddManage", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ForumID", MySqlDbType.Int32, 4).Value = forumID;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = account;
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Stores a reply under p.TopicID; p.Title is bound as ?Subject and p.PublishDate as
        /// ?ReplyDate.
        /// </summary>
        public void Bbs_AddReply(PostItem p)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("BBS_AddReply", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?TopicID", MySqlDbType.Int32, 4).Value = p.TopicID;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = p.Account;
                cmd.Parameters.Add("?Subject", MySqlDbType.VarString, 255).Value = p.Title;
                cmd.Parameters.Add("?Content", MySqlDbType.String).Value = p.Content;
                cmd.Parameters.Add("?ReplyDate", MySqlDbType.DateTime).Value = p.PublishDate;
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates a topic and returns the ID the procedure selects, read by ExecuteScalar; the
        /// status enum is sent as its integer value, and no selected row gives 0.
        /// </summary>
        public int Bbs_CreateTopic(Topic t)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("bbs_CreateTopic", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ForumID", MySqlDbType.Int32, 4).Value = t.ForumID;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = t.Account;
                cmd.Parameters.Add("?Subject", MySqlDbType.VarString, 255).Value = t.Subject;
                cmd.Parameters.Add("?Content", MySqlDbType.String).Value = t.Content;
                cmd.Parameters.Add("?PublishDate", MySqlDbType.DateTime).Value = t.PublishDate;
                cmd.Parameters.Add("?PersonalForumID", MySqlDbType.Int32, 4).Value = t.PersonalForumID;
                cmd.Parameters.Add("?Status", MySqlDbType.Int32, 4).Value = (int)t.PostStatus;
                conn.Open();
                return System.Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Deletes one reply by ID; the row count is not returned.
        /// </summary>
        public void Bbs_DelReply(int id)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("BBS_DelReply", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ID", MySqlDbType.Int32, 4).Value = id;
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes one topic by ID; whether its replies go too is up to BBS_DelTopic.
        /// </summary>
        public void Bbs_DelTopic(int id)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("BBS_DelTopic", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ID", MySqlDbType.Int32, 4).Value = id;
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Loads one post, sending the ID and isReply as 1 or 0 to bbs_GetPostItem. Unlike most
        /// getters here it never returns null: with no row the freshly constructed PostItem comes
        /// back.
        /// </summary>
        public PostItem bbs_GetPostItem(int id, bool isReply)
        {
            PostItem item = new PostItem();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("bbs_GetPostItem", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ID", MySqlDbType.Int32, 4).Value = id;
                cmd.Parameters.Add("?IsReply", MySqlDbType.Int16).Value = isReply ? 1 : 0;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        item = DataHelp.LoadPostItem(dr);
                }
                return item;
            }
        }

        /// <summary>
        /// Pages the topics of p.ForumID through bbs_GetTopicPaged, which receives p.Index and
        /// p.Size and reports the total in ?Count. The cast to int requires the procedure to set
        /// ?Count, since a DBNull value cannot be unboxed to int.
        /// </summary>
        public List<Topic> Bbs_GetPostPaged(BbsPostPaged p, out int TotalRecords)
        {
            List<Topic> list = new List<Topic>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("bbs_GetTopicPaged", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?PageIndex", MySqlDbType.Int32, 4).Value = p.Index;
                cmd.Parameters.Add("?PageSize", MySqlDbType.Int32, 4).Value = p.Size;
                cmd.Parameters.Add("?ForumID", MySqlDbType.Int32, 4).Value = p.ForumID;
                cmd.Parameters.Add("?Count", MySqlDbType.Int32).Direction = ParameterDirection.Output;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadBbsPost(dr));
                    }
                    dr.NextResult();
                }
                // Output parameters are filled once the reader is closed.
                TotalRecords = (int)cmd.Parameters["?Count"].Value;
                return list;
            }
        }

        /// <summary>
        /// Same paging pattern as Bbs_GetPostPaged, but p.ForumID is passed under the name ?ID and
        /// rows are mapped with LoadPostItem.
        /// </summary>
        public List<PostItem> Bbs_GetPostViewPaged(BbsPostPaged p, out int TotalRecords)
        {
            List<PostItem> list = new List<PostItem>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("bbs_GetPostViewPaged", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?PageIndex", MySqlDbType.Int32, 4).Value = p.Index;
                cmd.Parameters.Add("?PageSize", MySqlDbType.Int32, 4).Value = p.Size;
                cmd.Parameters.Add("?ID", MySqlDbType.Int32, 4).Value = p.ForumID;
                cmd.Parameters.Add("?Count", MySqlDbType.Int32).Direction = ParameterDirection.Output;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadPostItem(dr));
                    }
                    dr.NextResult();
                }
                // Output parameters are filled once the reader is closed.
                TotalRecords = (int)cmd.Parameters["?Count"].Value;
                return list;
            }
        }

        /// <summary>
        /// Loads forum settings for an account through bbs_GetUserForumConfig; null when absent.
        /// </summary>
        public UserForumConfig Bbs_GetUserForumConfig(string account)
        {
            UserForumConfig ufc = null;
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("bbs_GetUserForumConfig", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = account;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        ufc = DataHelp.LoadUserForumConfig(dr);
                }
                return ufc;
            }
        }

        /// <summary>
        /// Stores the status enum's integer value for the topic; the row count is discarded.
        /// </summary>
        public void Bbs_SetTopicStatus(int topicID, BbsPostStatus s)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("Bbs_AlterTopicStatus", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ID", MySqlDbType.Int32, 4).Value = topicID;
                cmd.Parameters.Add("?Status", MySqlDbType.Int32, 4).Value = (int)s;
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes forum settings keyed by Account: the Singnature property feeds ?Signature and
        /// Approved goes in as 1 or 0.
        /// </summary>
        public void Bbs_UpdateUserForumConfig(UserForumConfig ufc)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("bbs_UpdateUserConfig", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = ufc.Account;
                cmd.Parameters.Add("?RankID", MySqlDbType.Int32, 4).Value = ufc.RankID;
                cmd.Parameters.Add("?Signature", MySqlDbType.VarString, 1000).Value = ufc.Singnature;
                cmd.Parameters.Add("?Theme", MySqlDbType.VarString, 50).Value = ufc.Theme;
                cmd.Parameters.Add("?NumTopics", MySqlDbType.Int32).Value = ufc.NumTopics;
                cmd.Parameters.Add("?NumReply", MySqlDbType.Int32).Value = ufc.NumReply;
                cmd.Parameters.Add("?Approved", MySqlDbType.Int16).Value = ufc.Approved ? 1 : 0;
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Passes blog ID, year and month to blog_GetAllPostsByMonth and returns every row it
        /// yields, unpaged.
        /// </summary>
        public List<DayBook> Blog_GetAllPostsByMonth(int blogID, int Year, int Month)
        {
            List<DayBook> list = new List<DayBook>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_GetAllPostsByMonth", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?BlogID", MySqlDbType.Int32, 4).Value = blogID;
                cmd.Parameters.Add("?Year", MySqlDbType.Int32, 4).Value = Year;
                cmd.Parameters.Add("?Month", MySqlDbType.Int32, 4).Value = Month;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(dr));
                    }
                }
                return list;
            }
        }

        public bool CreateDomain(Domain d)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Creates a category link for a post through Blog_CreateLink, sending NewWindow and
        /// IsActive as 1 or 0, and returns the affected-row count.
        /// </summary>
        public int CreateLink(Spaces.Blog.Link l)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("Blog_CreateLink", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?CategoryID", MySqlDbType.Int32).Value = l.CategoryID;
                cmd.Parameters.Add("?BlogID", MySqlDbType.Int32).Value = l.BlogID;
                cmd.Parameters.Add("?PostID", MySqlDbType.Int32).Value = l.PostID;
                cmd.Parameters.Add("?NewWindow", MySqlDbType.Int16).Value = l.NewWindow ? 1 : 0;
                cmd.Parameters.Add("?Active", MySqlDbType.Int16).Value = l.IsActive ? 1 : 0;
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates the settings row for an account, also sending Active and Created, which
        /// UpdateUserConfig leaves out. Booleans go in as 1 or 0, and Layout is serialized only
        /// when present, so a null Layout binds a null value to ?Layout.
        /// </summary>
        public int CreateUserConfig(UserConfig uc)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_CreateUserConfig", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = uc.Account;
                cmd.Parameters.Add("?GroupID", MySqlDbType.Int32).Value = uc.GroupID;
                cmd.Parameters.Add("?GuestLimits", MySqlDbType.VarString, 20).Value = uc.GuestLimits;
                cmd.Parameters.Add("?Encoding", MySqlDbType.Int32, 4).Value = uc.Encoding;
                cmd.Parameters.Add("?Active", MySqlDbType.Int32, 4).Value = uc.Active;
                cmd.Parameters.Add("?Server", MySqlDbType.VarString, 1000).Value = uc.Server;
                cmd.Parameters.Add("?EnableBlog", MySqlDbType.Int32).Value = uc.EnableBlog ? 1 : 0;
                cmd.Parameters.Add("?EnableDisk", MySqlDbType.Int32).Value = uc.EnableDisk ? 1 : 0;
                cmd.Parameters.Add("?Description", MySqlDbType.String, 1000).Value = uc.Description;
                cmd.Parameters.Add("?Created", MySqlDbType.DateTime).Value = uc.Created;
                cmd.Parameters.Add("?Title", MySqlDbType.VarString, 255).Value = uc.Title;
                cmd.Parameters.Add("?AvatarImage", MySqlDbType.VarString, 255).Value = uc.AvatarImage;
                cmd.Parameters.Add("?Theme", MySqlDbType.VarString, 50).Value = uc.Theme;
                cmd.Parameters.Add("?Language", MySqlDbType.VarString, 50).Value = uc.Language;
                cmd.Parameters.Add("?Layout", MySqlDbType.Blob).Value = uc.Layout == null ? null : uc.SerializeLayout();
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes the account through user_delUser; the row count is discarded.
        /// </summary>
        public void DelUser(string account)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("user_delUser", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = account;
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Resolves a download key through SelroRel_GetFilePath and copies the rows into a
        /// DataTable named FileKey with DataTable.Load, so the returned view stays usable after the
        /// connection is disposed; no match gives an empty view.
        /// </summary>
        public DataView FileKeyToFilePath(string FileKey)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_GetFilePath", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?FileKey", MySqlDbType.VarString, 50).Value = FileKey;
                conn.Open();
                DataTable dt = new DataTable("FileKey");
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    dt.Load(dr);
                }
                return dt.DefaultView;
            }
        }

        public Domain FillDomain(DataTable dt)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public Domain GetDomain(string account)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns every child row of a parent post, unpaged, in the order blog_GetFeedBack yields
        /// them.
        /// </summary>
        public List<DayBook> GetFeedBack(int parentID)
        {
            List<DayBook> list = new List<DayBook>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_GetFeedBack", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?ParentID", MySqlDbType.Int32, 4).Value = parentID;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(dr));
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Returns recent posts from blog_getNewPostes, with count handed to the procedure.
        /// </summary>
        public List<DayBook> GetNewPosts(int count)
        {
            List<DayBook> list = new List<DayBook>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_getNewPostes", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Count", MySqlDbType.Int32, 4).Value = count;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadDayBook(dr));
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Reads the site status from the first row of blog_GetSiteStatus; null when it returns
        /// none.
        /// </summary>
        public SiteStatus GetSiteStatus()
        {
            SiteStatus status = null;
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_GetSiteStatus", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        status = DataHelp.LoadSiteStatus(dr);
                }
                return status;
            }
        }

        /// <summary>
        /// Loads the settings row SelroRel_GetUserConfigByBlogID finds for blogID; null when none
        /// matches.
        /// </summary>
        public UserConfig GetUserConfigByBlogID(int blogID)
        {
            UserConfig uc = null;
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_GetUserConfigByBlogID", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?BlogID", MySqlDbType.Int32).Value = blogID;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        uc = DataHelp.LoadUserConfig(dr);
                }
                return uc;
            }
        }

        /// <summary>
        /// Pages settings rows for p.GroupID through blog_GetUserConfigPaged, with the procedure
        /// reporting the total in ?Count; the cast to int needs ?Count to hold a value.
        /// </summary>
        public List<UserConfig> GetUserConfigPaged(PagedUser p, out int totalRecords)
        {
            List<UserConfig> list = new List<UserConfig>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_GetUserConfigPaged", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?PageIndex", MySqlDbType.Int32, 4).Value = p.PageIndex;
                cmd.Parameters.Add("?PageSize", MySqlDbType.Int32, 4).Value = p.PageSize;
                cmd.Parameters.Add("?GroupID", MySqlDbType.Int32, 4).Value = p.GroupID;
                cmd.Parameters.Add("?Count", MySqlDbType.Int32).Direction = ParameterDirection.Output;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadUserConfig(dr));
                    }
                    dr.NextResult();
                    totalRecords = (int)cmd.Parameters["?Count"].Value;
                }
                return list;
            }
        }

        /// <summary>
        /// Returns the directories SelroRel_GetDirectorys yields for an account and directory ID,
        /// each loaded with LoadUserDirectory.
        /// </summary>
        public List<UserDirectory> GetUserDirectorys(string Account, int DirectoryID)
        {
            List<UserDirectory> list = new List<UserDirectory>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("SelroRel_GetDirectorys", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 255).Value = Account;
                cmd.Parameters.Add("?DirectoryID", MySqlDbType.Int32, 4).Value = DirectoryID;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadUserDirectory(dr));
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Pages users filtered by p.Letter, bound to a parameter of size 1, with the total in
        /// ?Count; rows are mapped with LoadUser.
        /// </summary>
        public List<User> GetUserInAlphabetical(PagedUser p, out int totalRecords)
        {
            List<User> list = new List<User>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("user_GetUserInAlphabetical", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?PageIndex", MySqlDbType.Int32, 4).Value = p.PageIndex;
                cmd.Parameters.Add("?PageSize", MySqlDbType.Int32, 4).Value = p.PageSize;
                cmd.Parameters.Add("?Letter", MySqlDbType.VarString, 1).Value = p.Letter;
                cmd.Parameters.Add("?Count", MySqlDbType.Int32).Direction = ParameterDirection.Output;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadUser(dr));
                    }
                    dr.NextResult();
                    totalRecords = (int)cmd.Parameters["?Count"].Value;
                }
                return list;
            }
        }

        /// <summary>
        /// Pages users of p.GroupID through blog_GetUserPaged, with the total in ?Count.
        /// </summary>
        public List<User> GetUserPaged(PagedUser p, out int totalRecords)
        {
            List<User> list = new List<User>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("blog_GetUserPaged", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?PageIndex", MySqlDbType.Int32, 4).Value = p.PageIndex;
                cmd.Parameters.Add("?PageSize", MySqlDbType.Int32, 4).Value = p.PageSize;
                cmd.Parameters.Add("?GroupID", MySqlDbType.Int32, 4).Value = p.GroupID;
                cmd.Parameters.Add("?Count", MySqlDbType.Int32).Direction = ParameterDirection.Output;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadUser(dr));
                    }
                    dr.NextResult();
                    totalRecords = (int)cmd.Parameters["?Count"].Value;
                }
                return list;
            }
        }

        public bool UpdateDomain(Domain d)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Same letter-filtered paging as GetUserInAlphabetical, but rows are mapped into
        /// UserConfig objects.
        /// </summary>
        public List<UserConfig> GetUserConfigInAlphabetical(PagedUser p, out int totalRecords)
        {
            List<UserConfig> list = new List<UserConfig>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("user_GetUserConfigInAlphabetical", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?PageIndex", MySqlDbType.Int32, 4).Value = p.PageIndex;
                cmd.Parameters.Add("?PageSize", MySqlDbType.Int32, 4).Value = p.PageSize;
                cmd.Parameters.Add("?Letter", MySqlDbType.VarString, 1).Value = p.Letter;
                cmd.Parameters.Add("?Count", MySqlDbType.Int32).Direction = ParameterDirection.Output;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(DataHelp.LoadUserConfig(dr));
                    }
                    dr.NextResult();
                    totalRecords = (int)cmd.Parameters["?Count"].Value;
                }
                return list;
            }
        }


        #region UserLinks

        /// <summary>
        /// Adds a link for an account with NewWindow sent as 1 or 0 in a Bit parameter; returns the
        /// affected-row count.
        /// </summary>
        public int CreateUserLink(UserLink ul)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_CreateLink", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 50).Value = ul.Account;
                cmd.Parameters.Add("?UrlAddress", MySqlDbType.VarString).Value = ul.UrlAddress;
                cmd.Parameters.Add("?NewWindow", MySqlDbType.Bit).Value = ul.NewWindow ? 1 : 0;
                cmd.Parameters.Add("?LinkType", MySqlDbType.Int32, 4).Value = ul.LinkType;
                cmd.Parameters.Add("?LinkName", MySqlDbType.VarString).Value = ul.LinkName;
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Updates the link keyed by LinkID with all of ul's fields and returns the affected-row
        /// count.
        /// </summary>
        public int UpdateUserLink(UserLink ul)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_UpdateLink", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?LinkID", MySqlDbType.Int32, 4).Value = ul.LinkID;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString, 100).Value = ul.Account;
                cmd.Parameters.Add("?UrlAddress", MySqlDbType.VarString).Value = ul.UrlAddress;
                cmd.Parameters.Add("?NewWindow", MySqlDbType.Int16).Value = ul.NewWindow;
                cmd.Parameters.Add("?LinkType", MySqlDbType.Int32, 4).Value = ul.LinkType;
                cmd.Parameters.Add("?LinkName", MySqlDbType.VarString).Value = ul.LinkName;
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Deletes links one ID at a time on one connection with a reused ?LinkID parameter; no
        /// transaction wraps the loop, so an error stops it with the earlier deletions kept, and an
        /// empty list runs nothing.
        /// </summary>
        public void DelUserLinks(List<int> IDs)
        {
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_DelLink", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?LinkID", MySqlDbType.Int32, 4);
                conn.Open();
                foreach (int i in IDs)
                {
                    cmd.Parameters["?LinkID"].Value = i;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns every link of the account, mapped with LoadUserLink; an empty list when there
        /// are none.
        /// </summary>
        public List<UserLink> GetUserLinks(string account)
        {
            List<UserLink> ul = new List<UserLink>();
            using (MySqlConnection conn = this.GetMySqlConnection())
            {
                MySqlCommand cmd = new MySqlCommand("User_GetLink", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("?Account", MySqlDbType.VarString).Value = account;
                conn.Open();
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        ul.Add(DataHelp.LoadUserLink(dr));
                    }
                }
                conn.Close();

                return ul;
            }

        }



        #endregion
    }
}
