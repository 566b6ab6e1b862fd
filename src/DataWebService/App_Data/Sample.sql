-- Sample rows for trying the back end: account 1 and its database
\connect CalriLin
INSERT INTO Account VALUES (1);
\connect CalriLin_1
INSERT INTO Device VALUES (1, 10, true), (2, 20, false);
INSERT INTO Employee VALUES (101, 1001, '1234'), (102, 1002, '5678');
INSERT INTO Request (Device_Id, User_Id, RequestType, RequestOn, CompletedOn, Remark, BackUpNum) VALUES
    (1, 101, 'EnrollUser', '2026-12-01 08:30:00', '2026-12-01 08:31:00', 'new employee', NULL),
    (1, 102, 'DeleteDUID', '2026-12-02 09:00:00', '2026-12-02 09:01:00', 'left the company', NULL),
    (1, 101, 'PriviChange', '2026-12-03 10:00:00', '2026-12-03 10:01:00', 'made admin', NULL),
    (1, 102, 'SetTemplate', '2026-12-04 11:00:00', '2026-12-04 11:01:00', 'right index finger', 6),
    (2, 101, 'EnrollUser', '2026-12-05 12:00:00', '2026-12-05 12:01:00', 'offline device', NULL);
INSERT INTO LockPWD VALUES (1001, '4321');
