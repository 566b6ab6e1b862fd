/*
 * Wraps calls to stored procedures for device requests, enrolled device users, fingerprint
 * templates and raw attendance logs, all run through one ClsSQLHelper built from the account id
 * given to the constructor. Each query method builds its SqlParameter array, opens a connection
 * through the helper, reads the results and closes the connection in a finally block. A query
 * method either copies the rows into a new DataTable of text columns, or only tests whether any
 * row came back. Write methods hand the helper's connection string to ExecuteNonQuery and return
 * true once it completes. Every method first clears the shared ErrorFlag and ErrorLog, and its
 * catch block sets both and returns false or null, so callers must read the error state before the
 * next call clears it.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using Core;

namespace CalriLin
{
    public class clsDataHandler
    {
        /// <summary>
        /// Created once in the constructor and shared by every method, so all calls on one instance
        /// go through a helper tied to the same account id.
        /// </summary>
        ClsSQLHelper objSQL;
        
        #region "Errors"
        /// <summary>
        /// Set to true only by a catch block and reset at the start of every call. A bool method's
        /// false result means failure only when this is true; otherwise it means no row was found.
        /// </summary>
        public bool ErrorFlag
        {
            get { return vErrorFlag; }
            set { vErrorFlag = value; }
        }
        /// <summary>
        /// Holds the last failure as a method tag followed by the exception message, for example
        /// "DB_CheckAccountId :" plus the message. It is empty after a call that succeeds.
        /// </summary>
        public string ErrorLog
        {
            get { return vErrorLog; }
            set { vErrorLog = value; }
        }        
        /// <summary>
        /// Every public method calls this first inside its try, so error state never carries over
        /// from an earlier call.
        /// </summary>
        public void ClearErrors()
        {
            vErrorFlag = false;
            vErrorLog = string.Empty;
        }
        private string vErrorLog = string.Empty;
        private bool vErrorFlag = false;

        #endregion

        /// <summary>
        /// The account id is passed only to the helper; this class keeps no copy of it.
        /// </summary>
        public clsDataHandler(int vAccountId)
        {
            objSQL = new ClsSQLHelper(vAccountId);
        }
        /// <summary>
        /// To check whether the account exists
        /// </summary>
        /// <param name="vAccId"></param>
        /// <returns></returns>
        public bool CheckAccountId(int vAccId)
        {
            // Starts as null so the finally block still runs its close call when opening the
            // connection throws.
            SqlConnection objConn = null;
            try
            {
                this.ClearErrors();
                string strProc = "spCheckAccountId";
                SqlParameter[] arrPara = new SqlParameter[1];
                arrPara[0] = new SqlParameter("@AccId", SqlDbType.BigInt);
                arrPara[0].Value = vAccId;
                // This is the only method that opens its connection with
                // OpenDatabaseAccConnection; every other query uses OpenDatabaseConnection.
                objConn = objSQL.OpenDatabaseAccConnection();
                SqlDataReader objDR = objSQL.ExecuteReader(objConn, System.Data.CommandType.StoredProcedure, strProc, arrPara);
                // HasRows is true when the procedure returns at least one row, without reading
                // that row, so the result depends on the row count and not on any column value.
                if (objDR.HasRows == true)
                {
                    objDR.Close();
                    return true;
                }
                else
                {
                    objDR.Close();
                    return false;
                }

            }
            catch (Exception ex)
            {
                // A failure returns the same false as a missing account; only ErrorFlag tells the
                // two cases apart.
                ErrorFlag = true;
                ErrorLog = "DB_CheckAccountId :" + ex.Message;
                return false;
            }
            finally
            {
                objSQL.CloseDatabaseConncetion(objConn);
            }
        }
        /// <summary>
        /// To get requests of online devices
        /// </summary>
        /// <returns></returns>
        public DataTable GetRequestofDevice()
        {
            SqlConnection objConn = null;
            // Created before the try; on failure it is dropped and the method returns null
            // instead.
            DataTable datatable = new DataTable();
            try
            {
                this.ClearErrors();

                // A column added by name alone is a string column, so every copied value is stored
                // as text. The output names differ from the source columns (id becomes RequestId)
                // and are matched by position in Rows.Add below.
                datatable.Columns.Add("RequestId");
                datatable.Columns.Add("DeviceId");
                datatable.Columns.Add("UserId");
                datatable.Columns.Add("BranchId");
                datatable.Columns.Add("RequestType");
                datatable.Columns.Add("RequestOn");
                datatable.Columns.Add("CompletedOn");
                datatable.Columns.Add("Remark");

                string strProc = "spGetRequestOfDevice";

                objConn = objSQL.OpenDatabaseConnection();
                // The parameter array is null because this procedure is called with no arguments.
                SqlDataReader objDR = objSQL.ExecuteReader(objConn, System.Data.CommandType.StoredProcedure, strProc, null);

                while (objDR.Read())
                {
                    // Both dates are formatted to whole seconds, so a time of 14:07:09.500 becomes
                    // "14:07:09" after the date part, and the fraction is lost. Convert.ToDateTime
                    // throws on DBNull, so a row with an empty RequestOn or CompletedOn stops the
                    // loop and the whole call returns null through the catch.
                    datatable.Rows.Add(objDR["id"],
                                       objDR["Device_Id"],
                                       objDR["User_Id"],
                                       objDR["Branch_Id"],
                                       objDR["RequestType"],
                                       Convert.ToDateTime(objDR["RequestOn"]).ToString("yyyy-MM-dd HH:mm:ss"),
                                       Convert.ToDateTime(objDR["CompletedOn"]).ToString("yyyy-MM-dd HH:mm:ss"),
                                       objDR["Remark"]);
                }
                // Only the reader is closed here; the connection is closed in finally, on success
                // and on failure alike.
                objDR.Close();

                // When no rows come back, the result is an empty table that still has all eight
                // columns, which is distinct from the null returned on failure.
                return datatable;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetRequestofDevice :" + ex.Message;
                return null;
            }
            finally
            {
                objSQL.CloseDatabaseConncetion(objConn);
            }
        }
        /// <summary>
        /// To get EmployeeId,DUID,PWD of Employee
        /// </summary>
        /// <returns></returns>
        public DataTable GetEnrollUserReq(int vReqId)
        {
            // The same pattern as GetRequestofDevice, with the request id as the single filter.
            DataTable datatable = new DataTable();
            SqlConnection objConn = null;
            try
            {
                this.ClearErrors();

                datatable.Columns.Add("EmpId");
                datatable.Columns.Add("DUID");
                datatable.Columns.Add("Password");
                
                string strProc = "spGetEnrollUserReq";

                SqlParameter[] arrPara = new SqlParameter[1];
                // The int request id is sent as a BigInt parameter, which widens it without loss.
                arrPara[0] = new SqlParameter("@ReqId", SqlDbType.BigInt);
                arrPara[0].Value = vReqId;
                objConn = objSQL.OpenDatabaseConnection();
                SqlDataReader objDR = objSQL.ExecuteReader(objConn, System.Data.CommandType.StoredProcedure, strProc, arrPara);
                while (objDR.Read())
                {
                    // Source columns Emp_Id and PassWord fill the output columns EmpId and
                    // Password by position. Each row returned for the request adds one output row.
                    datatable.Rows.Add(objDR["Emp_Id"], objDR["DUID"], objDR["PassWord"]);

                }
                objDR.Close();
                return datatable;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetEnrollUserReq : " + ex.Message;
                return null;
            }
            finally
            {
                objSQL.CloseDatabaseConncetion(objConn);
            }

        }

        /// <summary>
        /// Returns only the employee id and device user id for a request. This method reads a
        /// source column named EmpId, while the other request queries read Emp_Id.
        /// </summary>
        public DataTable GetDeleteDUIDReq(int vReqId)
        {
            DataTable datatable = new DataTable();
            SqlConnection objConn = null;
            try
            {
                this.ClearErrors();

                datatable.Columns.Add("EmpId");
                datatable.Columns.Add("DUID");
                
                string strProc = "spGetDeleteDUIDReq";

                SqlParameter[] arrPara = new SqlParameter[1];
                arrPara[0] = new SqlParameter("@ReqId", SqlDbType.BigInt);
                arrPara[0].Value = vReqId;
                objConn = objSQL.OpenDatabaseConnection();
                SqlDataReader objDR = objSQL.ExecuteReader(objConn, System.Data.CommandType.StoredProcedure, strProc, arrPara);
                while (objDR.Read())
                {
                    datatable.Rows.Add(objDR["EmpId"], objDR["DUID"]);

                }
                objDR.Close();
                return datatable;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetDeleteDUIDReq :" + ex.Message;
                return null;
            }
            finally
            {
                objSQL.CloseDatabaseConncetion(objConn);
            }
        }

        /// <summary>
        /// The same shape as GetDeleteDUIDReq, but it calls spGetPriviChangeDUID and reads the
        /// Emp_Id column.
        /// </summary>
        public DataTable GetPriviChangeDUID(int vReqId)
        {
            DataTable datatable = new DataTable();
            SqlConnection objConn = null;
            try
            {
                this.ClearErrors();

                datatable.Columns.Add("EmpId");
                datatable.Columns.Add("DUID");

                string strProc = "spGetPriviChangeDUID";

                SqlParameter[] arrPara = new SqlParameter[1];
                arrPara[0] = new SqlParameter("@ReqId", SqlDbType.BigInt);
                arrPara[0].Value = vReqId;
                objConn = objSQL.OpenDatabaseConnection();
                SqlDataReader objDR = objSQL.ExecuteReader(objConn, System.Data.CommandType.StoredProcedure, strProc, arrPara);
                while (objDR.Read())
                {
                    datatable.Rows.Add(objDR["Emp_Id"], objDR["DUID"]);

                }
                objDR.Close();
                return datatable;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetPriviChangeDUID :" + ex.Message;
                return null;
            }
            finally
            {
                objSQL.CloseDatabaseConncetion(objConn);
            }


        }

        /// <summary>
        /// Takes no parameters. Each row returned adds its AdminDUID and AdminPassword under the
        /// output names DUID and PWD.
        /// </summary>
        public DataTable GetLockPWD()
        {
            SqlConnection objConn = null;
            DataTable datatable = new DataTable();
            try
            {
                this.ClearErrors();

                datatable.Columns.Add("DUID");
                datatable.Columns.Add("PWD");

                string strProc = "spGetLockPWD";
                
                objConn = objSQL.OpenDatabaseConnection();
                SqlDataReader objDR = objSQL.ExecuteReader(objConn, System.Data.CommandType.StoredProcedure, strProc, null);
                 while (objDR.Read())
                 {
                     datatable.Rows.Add(objDR["AdminDUID"], objDR["AdminPassword"]);
                 }
                objDR.Close();
                return datatable;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                // The tag here has no DB_ prefix, unlike most other methods' tags.
                ErrorLog = "GetLockPWD :" + ex.Message;
                return null;
            }
            finally
            {
                objSQL.CloseDatabaseConncetion(objConn);
            }
        }

        /// <summary>
        /// Adds the backup number to the employee and device user id returned for a request.
        /// </summary>
        public DataTable GetSetTempReq(int vReqId)
        {
            DataTable datatable = new DataTable();
            SqlConnection objConn = null;
            try
            {
                this.ClearErrors();

                datatable.Columns.Add("EmpId");
                datatable.Columns.Add("DUID");
                datatable.Columns.Add("BackUpNum");
                
                string strProc = "spGetSetTempReq";

                SqlParameter[] arrPara = new SqlParameter[1];
                arrPara[0] = new SqlParameter("@ReqId", SqlDbType.BigInt);
                arrPara[0].Value = vReqId;
                objConn = objSQL.OpenDatabaseConnection();
                SqlDataReader objDR = objSQL.ExecuteReader(objConn, System.Data.CommandType.StoredProcedure, strProc, arrPara);
                while (objDR.Read())
                {
                    datatable.Rows.Add(objDR["Emp_Id"], objDR["DUID"], objDR["BackUpNum"]);

                }
                objDR.Close();
                return datatable;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetSetTempReq :" + ex.Message;
                return null;
            }
            finally
            {
                objSQL.CloseDatabaseConncetion(objConn);
            }

        }

        /// <summary>
        /// All three int inputs are sent as BigInt parameters and together select the templates
        /// that are returned.
        /// </summary>
        public DataTable GetSetTemplate(int vDUID, int vBackUpNum, int vBranchId)
        {
            DataTable datatable = new DataTable();
            SqlConnection objConn = null;
            try
            {
                this.ClearErrors();

                datatable.Columns.Add("DUID");
                datatable.Columns.Add("StrTemp");
                datatable.Columns.Add("BackUpNum");
                datatable.Columns.Add("BranchId");

                string strProc = "spGetSetTemplate";

                SqlParameter[] arrPara = new SqlParameter[3];
                arrPara[0] = new SqlParameter("@DUID", SqlDbType.BigInt);
                arrPara[0].Value = vDUID;
                arrPara[1] = new SqlParameter("@BackUpNum", SqlDbType.BigInt);
                arrPara[1].Value = vBackUpNum;
                arrPara[2] = new SqlParameter("@BranchId", SqlDbType.BigInt);
                arrPara[2].Value = vBranchId;
                objConn = objSQL.OpenDatabaseConnection();
                SqlDataReader objDR = objSQL.ExecuteReader(objConn, System.Data.CommandType.StoredProcedure, strProc, arrPara);
                while (objDR.Read())
                {
                    // FingerTemplateStr is stored as StrTemp and FingerIndex as BackUpNum, so the
                    // output's backup number holds the source finger index.
                    datatable.Rows.Add(objDR["DUID"], objDR["FingerTemplateStr"], objDR["FingerIndex"], objDR["BranchId"]);
                }
                objDR.Close();
                return datatable;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetSetTemplate :" + ex.Message;
                return null;
            }
            finally
            {
                objSQL.CloseDatabaseConncetion(objConn);
            }

        }

        /// <summary>
        /// Takes the same five values as StoreDownloadTemplate and UpdateDownloadTemplate, and
        /// returns true when the procedure yields any row for them.
        /// </summary>
        public bool CheckDownloadTemplate(int vDUID, string vFingerIndex, string vFingerTemplateStr, string vDeviceType, int vBranchId)
        {
            SqlConnection objConn = null;
            try
            {
                this.ClearErrors();
                string strProc = "spCheckDownloadTemplate";
                SqlParameter[] arrPara = new SqlParameter[5];
                arrPara[0] = new SqlParameter("@DUID", SqlDbType.BigInt);
                arrPara[0].Value = vDUID;
                arrPara[1] = new SqlParameter("@FingerIndex", SqlDbType.BigInt);
                // The finger index arrives as a string but is bound to a BigInt parameter. The
                // provider converts it when the command runs, so "3" is sent as 3, while
                // non-numeric text throws and ends in the catch with false.
                arrPara[1].Value = vFingerIndex;
                // No size is given, so the size is inferred from the length of the template
                // string.
                arrPara[2] = new SqlParameter("@FingerTemplateStr", SqlDbType.NVarChar);
                arrPara[2].Value = vFingerTemplateStr;
                // The declared size of 50 caps the device type; a longer value is cut to 50
                // characters when sent.
                arrPara[3] = new SqlParameter("@DeviceType", SqlDbType.NVarChar,50);
                arrPara[3].Value = vDeviceType;
                arrPara[4] = new SqlParameter("@BranchId", SqlDbType.BigInt);
                arrPara[4].Value = vBranchId;
                
                objConn = objSQL.OpenDatabaseConnection();
                SqlDataReader objDR = objSQL.ExecuteReader(objConn, System.Data.CommandType.StoredProcedure, strProc, arrPara);
                if (objDR.HasRows == true)
                {
                    objDR.Close();
                    return true;
                }
                else
                {
                    objDR.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_CheckDownloadTemplate :" + ex.Message;
                return false;
            }
            finally
            {
                objSQL.CloseDatabaseConncetion(objConn);
            }
        }

        /// <summary>
        /// No connection is opened in this method; the helper receives connString() and runs the
        /// procedure itself, which is why there is no finally block.
        /// </summary>
        public bool StoreDownloadTemplate(int vDUID, string vFingerIndex, string vFingerTemplateStr, string vDeviceType, int vBranchId)
        {
            try
            {
                this.ClearErrors();
                string strProc = "spInsertDownloadTemplate";
                SqlParameter[] arrPara = new SqlParameter[5];
                arrPara[0] = new SqlParameter("@DUID", SqlDbType.BigInt);
                arrPara[0].Value = vDUID;
                arrPara[1] = new SqlParameter("@FingerIndex", SqlDbType.BigInt);
                arrPara[1].Value = vFingerIndex;
                arrPara[2] = new SqlParameter("@FingerTemplateStr", SqlDbType.NVarChar);
                arrPara[2].Value = vFingerTemplateStr;
                arrPara[3] = new SqlParameter("@DeviceType", SqlDbType.NVarChar,50);
                arrPara[3].Value = vDeviceType;
                arrPara[4] = new SqlParameter("@BranchId", SqlDbType.BigInt); 
                arrPara[4].Value = vBranchId;
                
                objSQL.ExecuteNonQuery(objSQL.connString(), System.Data.CommandType.StoredProcedure, strProc, arrPara);
                // True means only that ExecuteNonQuery returned without throwing; the count of
                // affected rows is not checked.
                return true;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_StoreDownloadTemplate : " + ex.Message;
                return false;
            }
        }

        public bool UpdateDownloadTemplate(int vDUID, string vFingerIndex, string vFingerTemplateStr, string vDeviceType, int vBranchId)
        {
            try
            {
                this.ClearErrors();
                string strProc = "spUpdateDUIDTemplate";
                SqlParameter[] arrPara = new SqlParameter[5];
                arrPara[0] = new SqlParameter("@vDUID", SqlDbType.BigInt);
                arrPara[0].Value = vDUID;
                arrPara[1] = new SqlParameter("@FingerIndex", SqlDbType.BigInt);
                arrPara[1].Value = vFingerIndex;
                arrPara[2] = new SqlParameter("@FingerTemplateStr", SqlDbType.NVarChar);
                arrPara[2].Value = vFingerTemplateStr;
                arrPara[3] = new SqlParameter("@DeviceType", SqlDbType.NVarChar,50);
                arrPara[3].Value = vDeviceType;
                arrPara[4] = new SqlParameter("@BranchId", SqlDbType.BigInt);
                arrPara[4].Value = vBranchId;

                objSQL.ExecuteNonQuery(objSQL.connString(), System.Data.CommandType.StoredProcedure, strProc, arrPara);
                return true;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_UpdateDownloadTemplate :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns true when the procedure yields any row for this device, device user id and
        /// backup number, and false when it yields none or on error.
        /// </summary>
        public bool CheckUserInfo(int vDeviceId, int vDUID, int vBackNum)
        {
            SqlConnection objConn = null;
            try
            {
                this.ClearErrors();
                
                string strProc = "spCheckUserInfo";
                SqlParameter[] arrPara = new SqlParameter[3];
                arrPara[0] = new SqlParameter("@DeviceId", SqlDbType.BigInt);
                arrPara[0].Value = vDeviceId;
                arrPara[1] = new SqlParameter("@DUID", SqlDbType.BigInt);
                arrPara[1].Value = vDUID;
                arrPara[2] = new SqlParameter("@BackNum", SqlDbType.BigInt);
                arrPara[2].Value = vBackNum;
                objConn = objSQL.OpenDatabaseConnection();
                SqlDataReader objDR = objSQL.ExecuteReader(objConn, System.Data.CommandType.StoredProcedure, strProc, arrPara);
                if (objDR.HasRows == true)
                {
                    objDR.Close();
                    return true;
                }
                else
                {
                    objDR.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                // This tag also has no DB_ prefix.
                ErrorLog = "CheckUserInfo :" + ex.Message;
                return false;
            }
            finally
            {
                objSQL.CloseDatabaseConncetion(objConn);
            }
        }     

        /// <summary>
        /// The backup number is sent as Int here, while the check methods send it as BigInt. The
        /// privileges text is capped at 50 characters.
        /// </summary>
        public bool StoreDeviceUserInfo(int vDeviceId, int vDUID, int vBackUpNum,string vPriviligis)
        {
            try
            {
                this.ClearErrors();
                
                string strProc = "spStoreDeviceUserInfo";
                SqlParameter[] arrPara = new SqlParameter[4];
                arrPara[0] = new SqlParameter("@DeviceId", SqlDbType.BigInt);
                arrPara[0].Value = vDeviceId;
                arrPara[1] = new SqlParameter("@DUID", SqlDbType.BigInt);
                arrPara[1].Value = vDUID;
                arrPara[2] = new SqlParameter("@BackUpNumber", SqlDbType.Int);
                arrPara[2].Value = vBackUpNum;                
                arrPara[3] = new SqlParameter("@Priviligies", SqlDbType.NVarChar,50);
                arrPara[3].Value = vPriviligis;
                objSQL.ExecuteNonQuery(objSQL.connString(), System.Data.CommandType.StoredProcedure, strProc, arrPara);
                return true;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_StoreDeviceUserInfo :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Uses the same four parameters as StoreDeviceUserInfo; only the procedure name differs,
        /// so any change to the parameters must be made in both methods.
        /// </summary>
        public bool UpdateDeviceUserInfo(int vDeviceId, int vDUID, int vBackUpNum, string vPriviligis)
        {
            try
            {
                this.ClearErrors();
                
                string strProc = "spUpdateDeviceUserInfo";

                SqlParameter[] arrPara = new SqlParameter[4];
                arrPara[0] = new SqlParameter("@DeviceId", SqlDbType.BigInt);
                arrPara[0].Value = vDeviceId;
                arrPara[1] = new SqlParameter("@DUID", SqlDbType.BigInt);
                arrPara[1].Value = vDUID;
                arrPara[2] = new SqlParameter("@BackUpNumber", SqlDbType.Int);
                arrPara[2].Value = vBackUpNum;
                arrPara[3] = new SqlParameter("@Priviligies", SqlDbType.NVarChar,50);
                arrPara[3].Value = vPriviligis;
                objSQL.ExecuteNonQuery(objSQL.connString(), System.Data.CommandType.StoredProcedure, strProc, arrPara);
                return true;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_UpdateDeviceUserInfo :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The branch, user and verification values are sent as BigInt parameters, and the method
        /// returns true once the insert procedure runs without throwing.
        /// </summary>
        public bool StoreRawAttendanceLog(int vBranchId, int vFID, int vVerification, DateTime vTimeStamp, string vIOMode)
        {


            try
            {
                this.ClearErrors();
                
                string strProc = "spAddRawAttendanceLog";
                SqlParameter[] arrPara = new SqlParameter[6];
                arrPara[0] = new SqlParameter("@vMachine_num", SqlDbType.BigInt);
                // The machine number is always the string "1", whatever the inputs are; it is
                // converted to BigInt when the command runs.
                arrPara[0].Value = "1";
                arrPara[1] = new SqlParameter("@vFID", SqlDbType.BigInt);
                arrPara[1].Value = vFID;
                arrPara[2] = new SqlParameter("@vVerification", SqlDbType.BigInt);
                arrPara[2].Value = vVerification;
                arrPara[3] = new SqlParameter("@vTimeStamp", SqlDbType.DateTime);
                // The timestamp is passed as text formatted to whole seconds and parsed back into
                // a DateTime by the provider, so 08:59:59.900 is sent as "08:59:59" and the
                // fraction is lost.
                arrPara[3].Value = vTimeStamp.ToString("yyyy-MM-dd HH:mm:ss");
                arrPara[4] = new SqlParameter("@BranchId", SqlDbType.BigInt);
                arrPara[4].Value = vBranchId;
                // The IO mode is capped at 10 characters.
                arrPara[5] = new SqlParameter("@IOMode", SqlDbType.NVarChar,10);
                arrPara[5].Value = vIOMode;
                objSQL.ExecuteNonQuery(objSQL.connString(), System.Data.CommandType.StoredProcedure, strProc, arrPara);
                return true;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_StoreRawAttendanceLog :" + ex.Message;
                return false;
            }

        }
    }
}
