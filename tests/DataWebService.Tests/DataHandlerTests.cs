/*
 * Runs each job of clsDataHandler against account 1 and compares the rows with expected values.
 * Rows are compared as arrays of strings, because the database server stub sends every column back
 * as NVARCHAR text. Failures show up through ErrorFlag and ErrorLog, which most asserts pass on as
 * their failure message. The template and device-user tests write new rows under a random DUID, so
 * repeated runs against the same database don't collide. The last two tests cover an account with
 * no database, at both the handler and the web service.
 */
using System;
using System.Data;
using CalriLin;
using Xunit;

namespace DataWebService.Tests
{
    /// <summary>
    /// The jobs of clsDataHandler on the sample rows of App_Data/Sample.sql
    /// </summary>
    public class DataHandlerTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test gets its own handler and
        /// its own DUID.
        /// </summary>
        clsDataHandler objData = new clsDataHandler(1);
        /// <summary>
        /// Ids from 100000 upward stay clear of the small ids in the sample rows, such as 1001.
        /// </summary>
        int vDUID = new Random().Next(100000, int.MaxValue);

        [Fact]
        public void CheckAccountId_FindsOnlyExistingAccounts()
        {
            Assert.True(objData.CheckAccountId(1), objData.ErrorLog);
            Assert.False(objData.CheckAccountId(2));
            Assert.False(objData.ErrorFlag, objData.ErrorLog);
        }

        [Fact]
        public void GetRequestofDevice_ListsRequestsOfOnlineDevicesOnly()
        {
            DataTable objTable = objData.GetRequestofDevice();
            Assert.False(objData.ErrorFlag, objData.ErrorLog);
            Assert.Equal(4, objTable.Rows.Count);
            Assert.Equal(new object[] { "1", "1", "101", "10", "EnrollUser", "2026-12-01 08:30:00", "2026-12-01 08:31:00", "new employee" },
                objTable.Rows[0].ItemArray);
        }

        [Fact]
        public void RequestDetails_GiveTheRequestsEmployee()
        {
            Assert.Equal(new object[] { "101", "1001", "1234" }, objData.GetEnrollUserReq(1).Rows[0].ItemArray);
            Assert.Equal(new object[] { "102", "1002" }, objData.GetDeleteDUIDReq(2).Rows[0].ItemArray);
            Assert.Equal(new object[] { "101", "1001" }, objData.GetPriviChangeDUID(3).Rows[0].ItemArray);
            Assert.Equal(new object[] { "102", "1002", "6" }, objData.GetSetTempReq(4).Rows[0].ItemArray);
            Assert.Equal(new object[] { "1001", "4321" }, objData.GetLockPWD().Rows[0].ItemArray);
        }

        [Fact]
        public void DownloadTemplate_IsStoredOnceThenUpdatedAndSetFrom()
        {
            string strTemplate = new string('T', 5000);
            // The sequence is: check false, store, check true, store again fails, then update. The
            // second check passes with a different template string. So the check matches the row
            // by DUID, finger, device type and branch, not by template content.
            Assert.False(objData.CheckDownloadTemplate(vDUID, "6", "A", "ZK", 10), objData.ErrorLog);
            Assert.True(objData.StoreDownloadTemplate(vDUID, "6", "A", "ZK", 10), objData.ErrorLog);
            Assert.True(objData.CheckDownloadTemplate(vDUID, "6", strTemplate, "ZK", 10), objData.ErrorLog);
            Assert.False(objData.StoreDownloadTemplate(vDUID, "6", strTemplate, "ZK", 10));
            Assert.StartsWith("DB_StoreDownloadTemplate : duplicate key", objData.ErrorLog);
            Assert.True(objData.UpdateDownloadTemplate(vDUID, "6", strTemplate, "ZK", 10), objData.ErrorLog);
            Assert.Equal(new object[] { vDUID.ToString(), strTemplate, "6", "10" }, objData.GetSetTemplate(vDUID, 6, 10).Rows[0].ItemArray);
            // The same DUID and finger under branch 20 gives no rows, because templates are kept
            // per branch.
            Assert.Empty(objData.GetSetTemplate(vDUID, 6, 20).Rows);
        }

        [Fact]
        public void DeviceUserInfo_IsCheckedStoredAndUpdated()
        {
            Assert.False(objData.CheckUserInfo(1, vDUID, 6), objData.ErrorLog);
            Assert.True(objData.StoreDeviceUserInfo(1, vDUID, 6, "User"), objData.ErrorLog);
            Assert.True(objData.CheckUserInfo(1, vDUID, 6), objData.ErrorLog);
            // The same DUID and backup number on device 2 is not found, because user info is kept
            // per device.
            Assert.False(objData.CheckUserInfo(2, vDUID, 6), objData.ErrorLog);
            Assert.True(objData.UpdateDeviceUserInfo(1, vDUID, 6, "Admin"), objData.ErrorLog);
        }

        [Fact]
        public void StoreRawAttendanceLog_StoresAPunch()
        {
            Assert.True(objData.StoreRawAttendanceLog(10, 1001, 1, new DateTime(2026, 12, 1, 8, 30, 0), "In"), objData.ErrorLog);
        }

        [Fact]
        public void Jobs_FailForAnAccountWithoutDatabase()
        {
            // Account 99 has no database, so the job returns null and sets the flag. The ErrorLog
            // starts with the job's name.
            clsDataHandler objMissing = new clsDataHandler(99);
            Assert.Null(objMissing.GetLockPWD());
            Assert.True(objMissing.ErrorFlag);
            Assert.StartsWith("GetLockPWD :", objMissing.ErrorLog);
        }

        [Fact]
        public void WebService_FailsWithTheHandlersErrorLog()
        {
            // Through the web service, the same failure arrives as an exception carrying that
            // ErrorLog.
            Exception ex = Assert.Throws<Exception>(() => new CalriLin.DataWebService().GetLockPWD(99));
            Assert.StartsWith("GetLockPWD :", ex.Message);
        }
    }
}
