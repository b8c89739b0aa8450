using System;
using System.Data;
using System.Data.SqlClient;

namespace Spaces
{
    /// <summary>
    /// A SQL Server command that opens its own connection from a connection string: a stored
    /// procedure unless CommandType is set to Text.
    /// </summary>
    public class WSqlCommand : IDisposable
    {
        private SqlConnection connection;
        private SqlCommand command;

        public WSqlCommand(string connectionString, string commandText)
        {
            connection = new SqlConnection(connectionString);
            command = new SqlCommand(commandText, connection);
            command.CommandType = CommandType.StoredProcedure;
        }

        public CommandType CommandType
        {
            get { return command.CommandType; }
            set { command.CommandType = value; }
        }

        public void AddParameter(string name, SqlDbType type, object value)
        {
            command.Parameters.Add(name, type).Value = value == null ? DBNull.Value : value;
        }

        /// <summary>
        /// Every result set of the command, in order.
        /// </summary>
        public DataSet Execute()
        {
            DataSet ds = new DataSet();
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                adapter.Fill(ds);
            }
            return ds;
        }

        public int ExecuteNonQuery()
        {
            connection.Open();
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                connection.Close();
            }
        }

        public void Dispose()
        {
            command.Dispose();
            connection.Dispose();
        }
    }
}
