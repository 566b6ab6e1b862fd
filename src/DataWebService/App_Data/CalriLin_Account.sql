-- An account's own database, CalriLin_<account id>
CREATE TABLE Device (Device_Id bigint PRIMARY KEY, Branch_Id bigint NOT NULL, IsOnline boolean NOT NULL);
CREATE TABLE Employee (Emp_Id bigint PRIMARY KEY, DUID bigint NOT NULL, PassWord text);
CREATE TABLE Request (id serial PRIMARY KEY, Device_Id bigint NOT NULL REFERENCES Device, User_Id bigint NOT NULL REFERENCES Employee,
    RequestType text NOT NULL, RequestOn timestamp NOT NULL, CompletedOn timestamp NOT NULL, Remark text, BackUpNum int);
CREATE TABLE LockPWD (AdminDUID bigint NOT NULL, AdminPassword text NOT NULL);
CREATE TABLE FingerTemplate (DUID bigint, FingerIndex bigint, FingerTemplateStr text NOT NULL, DeviceType text, BranchId bigint,
    PRIMARY KEY (DUID, FingerIndex, BranchId));
CREATE TABLE DeviceUserInfo (DeviceId bigint, DUID bigint, BackUpNumber int, Priviligies text, PRIMARY KEY (DeviceId, DUID, BackUpNumber));
CREATE TABLE RawAttendanceLog (Machine_num bigint, FID bigint, Verification bigint, TimeStamp timestamp, BranchId bigint, IOMode text);

-- The request queue of online attendance devices
CREATE FUNCTION spGetRequestOfDevice() RETURNS TABLE (id int, Device_Id bigint, User_Id bigint, Branch_Id bigint,
    RequestType text, RequestOn timestamp, CompletedOn timestamp, Remark text) LANGUAGE sql AS
$$ SELECT r.id, r.Device_Id, r.User_Id, d.Branch_Id, r.RequestType, r.RequestOn, r.CompletedOn, r.Remark
   FROM Request r JOIN Device d ON d.Device_Id = r.Device_Id WHERE d.IsOnline ORDER BY r.id $$;

CREATE FUNCTION spGetEnrollUserReq(ReqId bigint) RETURNS SETOF Employee LANGUAGE sql AS
$$ SELECT e.* FROM Employee e JOIN Request r ON r.User_Id = e.Emp_Id WHERE r.id = spGetEnrollUserReq.ReqId $$;

CREATE FUNCTION spGetDeleteDUIDReq(ReqId bigint) RETURNS TABLE (EmpId bigint, DUID bigint) LANGUAGE sql AS
$$ SELECT e.Emp_Id, e.DUID FROM Employee e JOIN Request r ON r.User_Id = e.Emp_Id WHERE r.id = spGetDeleteDUIDReq.ReqId $$;

CREATE FUNCTION spGetPriviChangeDUID(ReqId bigint) RETURNS TABLE (Emp_Id bigint, DUID bigint) LANGUAGE sql AS
$$ SELECT e.Emp_Id, e.DUID FROM Employee e JOIN Request r ON r.User_Id = e.Emp_Id WHERE r.id = spGetPriviChangeDUID.ReqId $$;

CREATE FUNCTION spGetSetTempReq(ReqId bigint) RETURNS TABLE (Emp_Id bigint, DUID bigint, BackUpNum int) LANGUAGE sql AS
$$ SELECT e.Emp_Id, e.DUID, r.BackUpNum FROM Employee e JOIN Request r ON r.User_Id = e.Emp_Id WHERE r.id = spGetSetTempReq.ReqId $$;

CREATE FUNCTION spGetLockPWD() RETURNS SETOF LockPWD LANGUAGE sql AS $$ SELECT * FROM LockPWD $$;

-- Finger templates
CREATE FUNCTION spGetSetTemplate(DUID bigint, BackUpNum bigint, BranchId bigint) RETURNS SETOF FingerTemplate LANGUAGE sql AS
$$ SELECT * FROM FingerTemplate WHERE DUID = spGetSetTemplate.DUID AND FingerIndex = BackUpNum
   AND BranchId = spGetSetTemplate.BranchId $$;

CREATE FUNCTION spCheckDownloadTemplate(DUID bigint, FingerIndex bigint, FingerTemplateStr text, DeviceType text, BranchId bigint)
RETURNS SETOF FingerTemplate LANGUAGE sql AS
$$ SELECT * FROM FingerTemplate WHERE DUID = spCheckDownloadTemplate.DUID AND FingerIndex = spCheckDownloadTemplate.FingerIndex
   AND BranchId = spCheckDownloadTemplate.BranchId $$;

CREATE FUNCTION spInsertDownloadTemplate(DUID bigint, FingerIndex bigint, FingerTemplateStr text, DeviceType text, BranchId bigint)
RETURNS void LANGUAGE sql AS
$$ INSERT INTO FingerTemplate VALUES (DUID, FingerIndex, FingerTemplateStr, DeviceType, BranchId) $$;

CREATE FUNCTION spUpdateDUIDTemplate(vDUID bigint, FingerIndex bigint, FingerTemplateStr text, DeviceType text, BranchId bigint)
RETURNS void LANGUAGE sql AS
$$ UPDATE FingerTemplate SET FingerTemplateStr = spUpdateDUIDTemplate.FingerTemplateStr, DeviceType = spUpdateDUIDTemplate.DeviceType
   WHERE DUID = vDUID AND FingerIndex = spUpdateDUIDTemplate.FingerIndex AND BranchId = spUpdateDUIDTemplate.BranchId $$;

-- Device user info
CREATE FUNCTION spCheckUserInfo(DeviceId bigint, DUID bigint, BackNum bigint) RETURNS SETOF DeviceUserInfo LANGUAGE sql AS
$$ SELECT * FROM DeviceUserInfo WHERE DeviceId = spCheckUserInfo.DeviceId AND DUID = spCheckUserInfo.DUID
   AND BackUpNumber = BackNum $$;

CREATE FUNCTION spStoreDeviceUserInfo(DeviceId bigint, DUID bigint, BackUpNumber int, Priviligies text) RETURNS void LANGUAGE sql AS
$$ INSERT INTO DeviceUserInfo VALUES (DeviceId, DUID, BackUpNumber, Priviligies) $$;

CREATE FUNCTION spUpdateDeviceUserInfo(DeviceId bigint, DUID bigint, BackUpNumber int, Priviligies text) RETURNS void LANGUAGE sql AS
$$ UPDATE DeviceUserInfo SET Priviligies = spUpdateDeviceUserInfo.Priviligies WHERE DeviceId = spUpdateDeviceUserInfo.DeviceId
   AND DUID = spUpdateDeviceUserInfo.DUID AND BackUpNumber = spUpdateDeviceUserInfo.BackUpNumber $$;

-- Raw attendance logs
CREATE FUNCTION spAddRawAttendanceLog(vMachine_num bigint, vFID bigint, vVerification bigint, vTimeStamp timestamp,
    BranchId bigint, IOMode text) RETURNS void LANGUAGE sql AS
$$ INSERT INTO RawAttendanceLog VALUES (vMachine_num, vFID, vVerification, vTimeStamp, BranchId, IOMode) $$;
