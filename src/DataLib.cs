/*
 * Every query and command passes through CreateCommand. It opens the shared connection if it is
 * not open and puts the caller's transaction, or none for null, on a new command. Queries are read
 * in full into a DataTable through DataTable.Load. ExecuteNonQuery returns the affected-row count,
 * and ExecuteScalar returns the first column of the first row.
 */
#region "Using"
using System.Data;
using System.Data.OleDb;
#endregion

namespace Bralerio.Shared.DataAccess
{
    /// <summary>
    /// Runs the data layer's commands on one OLE DB connection to the Access database. The
    /// connection is opened on first use and kept open, since callers begin transactions on it.
    /// </summary>
    public class DataLib
    {
        private OleDbConnection connection = null;

        public DataLib(string connectionString)
        {
            connection = new OleDbConnection(connectionString);
        }

        public string DBInUse
        {
            // Reading DBInUse opens the connection if needed, because the name comes from the open
            // connection.
            get { return GetConnection().Database; }
        }

        public IDbConnection GetConnection()
        {
            // Any state other than Open, such as Closed, leads to Open being called; a connection
            // that is already open is returned as is.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            return connection;
        }

        public DataTable GetDataTable(string query)
        {
            return GetDataTable(query, CommandType.Text);
        }

        public DataTable GetDataTable(string query, CommandType commandType)
        {
            return FillTable(null, commandType, query);
        }

        public DataTable GetDataTable(string query, string tableName)
        {
            DataTable table = GetDataTable(query, CommandType.Text);
            table.TableName = tableName;
            return table;
        }

        public DataTable GetDataTable(IDbTransaction trans, string query)
        {
            return FillTable(trans, CommandType.Text, query);
        }

        public int ExecuteNonQuery(CommandType commandType, string commandText)
        {
            return ExecuteNonQuery(null, commandType, commandText, null);
        }

        public int ExecuteNonQuery(IDbTransaction trans, CommandType commandType, string commandText)
        {
            return ExecuteNonQuery(trans, commandType, commandText, null);
        }

        public int ExecuteNonQuery(IDbTransaction trans, CommandType commandType, string commandText, IDbDataParameter[] parameters)
        {
            return CreateCommand(trans, commandType, commandText, parameters).ExecuteNonQuery();
        }

        /// <summary>
        /// params lets a caller list parameters inline or pass an array, as MasterDetailValidate
        /// does.
        /// </summary>
        public object ExecuteScalar(IDbTransaction trans, CommandType commandType, string commandText, params IDbDataParameter[] parameters)
        {
            return CreateCommand(trans, commandType, commandText, parameters).ExecuteScalar();
        }

        private DataTable FillTable(IDbTransaction trans, CommandType commandType, string query)
        {
            DataTable table = new DataTable();
            table.Load(CreateCommand(trans, commandType, query, null).ExecuteReader());
            return table;
        }

        private OleDbCommand CreateCommand(IDbTransaction trans, CommandType commandType, string commandText, IDbDataParameter[] parameters)
        {
            OleDbCommand command = ((OleDbConnection)GetConnection()).CreateCommand();
            command.CommandText = commandText;
            command.CommandType = commandType;
            // A null transaction leaves the command outside any transaction.
            command.Transaction = trans;
            // In OLE DB text commands, parameters bind to ? placeholders by position, not by name,
            // so the array must follow the order of the placeholders in the SQL.
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters);
            }
            return command;
        }
    }
}
