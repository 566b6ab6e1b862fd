/*
 * Exposes the jobs of clsDataHandler as SOAP web methods. Each method takes the account id first
 * and passes its other arguments to the handler job of the same name, in the same order. All of
 * them go through RunJob, which builds a handler for that account, runs the job and reads the
 * handler's ErrorFlag afterwards. A failed job becomes a thrown exception carrying the ErrorLog,
 * and ASP.NET turns that into a SOAP fault for the client. Table results are renamed before they
 * are returned.
 */
using System;
using System.Data;
using System.Web.Services;

namespace CalriLin
{
    /// <summary>
    /// The web service through which a device's client reaches clsDataHandler: a failed job is a SOAP fault with its ErrorLog
    /// </summary>
    public class DataWebService : WebService
    {
        /// <summary>
        /// To run a job of clsDataHandler for the account and hand on its result or its ErrorLog
        /// </summary>
        /// <returns></returns>
        private T RunJob<T>(int vAccountId, Func<clsDataHandler, T> fnJob)
        {
            // Each call builds its own handler for the given account, so no handler is shared
            // between requests.
            clsDataHandler objData = new clsDataHandler(vAccountId);
            T vResult = fnJob(objData);
            // The flag is read only after the job has returned. When it is set, the job's return
            // value is dropped, whether that is a null table or false. The client instead gets an
            // exception whose message is the ErrorLog. The test
            // WebService_FailsWithTheHandlersErrorLog relies on that message starting with the job
            // name, as in "GetLockPWD :".
            if (objData.ErrorFlag)
                throw new Exception(objData.ErrorLog);
            // The as cast gives null for bool results, so only tables are renamed. A DataTable
            // without a name can't be serialized as XML, so every table result gets the fixed name
            // Table, whatever name the handler gave it.
            DataTable datatable = vResult as DataTable;
            if (datatable != null)
                datatable.TableName = "Table";
            return vResult;
        }

        [WebMethod]
        public bool CheckAccountId(int vAccId)
        {
            // vAccId is used twice: once as the account whose handler runs the check, and once as
            // the id being checked.
            return RunJob(vAccId, objData => objData.CheckAccountId(vAccId));
        }

        [WebMethod]
        public DataTable GetRequestofDevice(int vAccountId)
        {
            return RunJob(vAccountId, objData => objData.GetRequestofDevice());
        }

        [WebMethod]
        public DataTable GetEnrollUserReq(int vAccountId, int vReqId)
        {
            return RunJob(vAccountId, objData => objData.GetEnrollUserReq(vReqId));
        }

        [WebMethod]
        public DataTable GetDeleteDUIDReq(int vAccountId, int vReqId)
        {
            return RunJob(vAccountId, objData => objData.GetDeleteDUIDReq(vReqId));
        }

        [WebMethod]
        public DataTable GetPriviChangeDUID(int vAccountId, int vReqId)
        {
            return RunJob(vAccountId, objData => objData.GetPriviChangeDUID(vReqId));
        }

        [WebMethod]
        public DataTable GetLockPWD(int vAccountId)
        {
            return RunJob(vAccountId, objData => objData.GetLockPWD());
        }

        [WebMethod]
        public DataTable GetSetTempReq(int vAccountId, int vReqId)
        {
            return RunJob(vAccountId, objData => objData.GetSetTempReq(vReqId));
        }

        [WebMethod]
        public DataTable GetSetTemplate(int vAccountId, int vDUID, int vBackUpNum, int vBranchId)
        {
            return RunJob(vAccountId, objData => objData.GetSetTemplate(vDUID, vBackUpNum, vBranchId));
        }

        [WebMethod]
        public bool CheckDownloadTemplate(int vAccountId, int vDUID, string vFingerIndex, string vFingerTemplateStr, string vDeviceType, int vBranchId)
        {
            return RunJob(vAccountId, objData => objData.CheckDownloadTemplate(vDUID, vFingerIndex, vFingerTemplateStr, vDeviceType, vBranchId));
        }

        [WebMethod]
        public bool StoreDownloadTemplate(int vAccountId, int vDUID, string vFingerIndex, string vFingerTemplateStr, string vDeviceType, int vBranchId)
        {
            return RunJob(vAccountId, objData => objData.StoreDownloadTemplate(vDUID, vFingerIndex, vFingerTemplateStr, vDeviceType, vBranchId));
        }

        [WebMethod]
        public bool UpdateDownloadTemplate(int vAccountId, int vDUID, string vFingerIndex, string vFingerTemplateStr, string vDeviceType, int vBranchId)
        {
            return RunJob(vAccountId, objData => objData.UpdateDownloadTemplate(vDUID, vFingerIndex, vFingerTemplateStr, vDeviceType, vBranchId));
        }

        [WebMethod]
        public bool CheckUserInfo(int vAccountId, int vDeviceId, int vDUID, int vBackNum)
        {
            return RunJob(vAccountId, objData => objData.CheckUserInfo(vDeviceId, vDUID, vBackNum));
        }

        [WebMethod]
        public bool StoreDeviceUserInfo(int vAccountId, int vDeviceId, int vDUID, int vBackUpNum, string vPriviligis)
        {
            return RunJob(vAccountId, objData => objData.StoreDeviceUserInfo(vDeviceId, vDUID, vBackUpNum, vPriviligis));
        }

        [WebMethod]
        public bool UpdateDeviceUserInfo(int vAccountId, int vDeviceId, int vDUID, int vBackUpNum, string vPriviligis)
        {
            return RunJob(vAccountId, objData => objData.UpdateDeviceUserInfo(vDeviceId, vDUID, vBackUpNum, vPriviligis));
        }

        [WebMethod]
        public bool StoreRawAttendanceLog(int vAccountId, int vBranchId, int vFID, int vVerification, DateTime vTimeStamp, string vIOMode)
        {
            return RunJob(vAccountId, objData => objData.StoreRawAttendanceLog(vBranchId, vFID, vVerification, vTimeStamp, vIOMode));
        }
    }
}
