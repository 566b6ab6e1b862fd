using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Core
{
    /// <summary>
    /// Opens the CalriLin databases and runs their stored procedures for clsDataHandler
    /// </summary>
    public class ClsSQLHelper
    {
        /// <summary>
        /// The account id picks which account database connString() points at; it is fixed for the
        /// life of the helper.
        /// </summary>
        private int vAccountId;

        public ClsSQLHelper(int vAccountId)
        {
            this.vAccountId = vAccountId;
        }
        /// <summary>
        /// Connection string of this account's own database
        /// </summary>
        /// <returns></returns>
        public string connString()
        {
            // The AccountDB entry is a format pattern whose {0} takes the account id, so every
            // account has its own database. An id without a database fails only when a connection
            // is opened.
            return string.Format(ConfigurationManager.ConnectionStrings["AccountDB"].ConnectionString, vAccountId);
        }
        /// <summary>
        /// To open the accounts database
        /// </summary>
        /// <returns></returns>
        public SqlConnection OpenDatabaseAccConnection()
        {
            SqlConnection objConn = new SqlConnection(ConfigurationManager.ConnectionStrings["CalriLinDB"].ConnectionString);
            objConn.Open();
            return objConn;
        }
        /// <summary>
        /// To open this account's own database
        /// </summary>
        /// <returns></returns>
        public SqlConnection OpenDatabaseConnection()
        {
            SqlConnection objConn = new SqlConnection(connString());
            objConn.Open();
            return objConn;
        }
        /// <summary>
        /// To run a stored procedure on an open connection; arrPara may be null
        /// </summary>
        /// <returns></returns>
        public SqlDataReader ExecuteReader(SqlConnection objConn, CommandType vCommandType, string strProc, SqlParameter[] arrPara)
        {
            SqlCommand objCmd = new SqlCommand(strProc, objConn);
            objCmd.CommandType = vCommandType;
            if (arrPara != null)
                objCmd.Parameters.AddRange(arrPara);
            // The reader keeps the connection busy until it is closed. The caller must close the
            // reader, then the connection through CloseDatabaseConncetion.
            return objCmd.ExecuteReader();
        }
        /// <summary>
        /// To run a stored procedure on a connection of its own
        /// </summary>
        /// <returns></returns>
        public int ExecuteNonQuery(string strConn, CommandType vCommandType, string strProc, SqlParameter[] arrPara)
        {
            using (SqlConnection objConn = new SqlConnection(strConn))
            {
                SqlCommand objCmd = new SqlCommand(strProc, objConn);
                objCmd.CommandType = vCommandType;
                // A SqlParameter can sit in only one command's collection at a time, so the same
                // array cannot be passed to a second call.
                if (arrPara != null)
                    objCmd.Parameters.AddRange(arrPara);
                objConn.Open();
                return objCmd.ExecuteNonQuery();
            }
        }

        public void CloseDatabaseConncetion(SqlConnection objConn)
        {
            // Null is allowed so this can run in a finally block after a failed open.
            if (objConn != null)
                objConn.Close();
        }
    }
}
