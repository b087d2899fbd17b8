-- CheckSheet database schema (Microsoft SQL Server, T-SQL).
-- Used by 002_CheckSheet (inspection check sheets) and by 003_CheckSheetdsTableAdapters (report adapter).
-- Run against an empty database named CheckSheet. Creates the tables, the lookup view view_UserControl,
-- the calendar functions listdate_of_year / listweekend_of_year, and the few seed rows a fresh install needs.
-- Ids that the code makes as max(convert(real,col))+1 and writes quoted are nvarchar; the primary keys are
-- the ones the code's "insert, on 'duplicate' update" save paths rely on.

-- Users of the check sheets. userid is left out of every INSERT (identity); usercode is the login cookie
-- "userid"; usertype 'A' = administrator, 'U' = user.
CREATE TABLE dbo.Users (
    userid int IDENTITY(1,1) NOT NULL,
    usercode nvarchar(50) NULL,
    username nvarchar(100) NULL,
    password nvarchar(100) NULL,
    firstname nvarchar(100) NULL,
    lastname nvarchar(100) NULL,
    position nvarchar(100) NULL,
    emailaddress nvarchar(255) NULL,
    usertype char(1) NULL,
    flagdel int NULL DEFAULT 0,
    create_user nvarchar(50) NULL,
    create_datetime datetime NULL,
    update_user nvarchar(50) NULL,
    update_datetime datetime NULL,
    CONSTRAINT PK_Users PRIMARY KEY (userid)
)
GO

-- Approvers per inspection type and line/part. approve_userid holds Users.userid;
-- approve_level 1 = confirm/check, 2 = confirm/approve; inspectiontype '1' machine, '2' X-R, '3' jig, '4' 4M1E.
CREATE TABLE dbo.mst_Approve (
    approve_id nvarchar(50) NOT NULL,
    approve_userid nvarchar(50) NULL,
    approve_username nvarchar(255) NULL,
    approve_positionid nvarchar(50) NULL,
    approve_position nvarchar(255) NULL,
    approve_level int NULL,
    approve_email nvarchar(255) NULL,
    approve_seq int NULL,
    inspectiontype nvarchar(10) NULL,
    linegroupid nvarchar(50) NULL,
    linename nvarchar(255) NULL,
    partnumber nvarchar(100) NULL,
    model nvarchar(255) NULL,
    flagdel int NULL DEFAULT 0,
    create_user nvarchar(50) NULL,
    create_datetime datetime NULL,
    update_user nvarchar(50) NULL,
    update_datetime datetime NULL,
    CONSTRAINT PK_mst_Approve PRIMARY KEY (approve_id)
)
GO

-- Approval authorities (read only by the code: setting_Register_operator).
CREATE TABLE dbo.mst_Approval_Level (
    approvalid nvarchar(50) NOT NULL,
    approvallevel int NULL,
    approvalname nvarchar(255) NULL,
    flagdel int NULL DEFAULT 0,
    CONSTRAINT PK_mst_Approval_Level PRIMARY KEY (approvalid)
)
GO

-- Inspection kinds (read only by the code: setting reports and approver registration).
CREATE TABLE dbo.mst_Inspection (
    inspectionid int NOT NULL,
    inspectionname nvarchar(255) NULL,
    flagdel int NULL DEFAULT 0,
    CONSTRAINT PK_mst_Inspection PRIMARY KEY (inspectionid)
)
GO

-- Mail and host settings, one row id=1. iphost is the site root used to build the links in the mails.
CREATE TABLE dbo.mst_Config (
    id int NOT NULL,
    iphost nvarchar(255) NULL,
    smtp nvarchar(255) NULL,
    email nvarchar(255) NULL,
    password nvarchar(255) NULL,
    port nvarchar(10) NULL,
    CONSTRAINT PK_mst_Config PRIMARY KEY (id)
)
GO

-- Inspection frequencies. freqtype '1' other, '2' weekly (freqdate = day name), '3' monthly (freqvalue = day).
CREATE TABLE dbo.mst_Frequency (
    freqid nvarchar(50) NOT NULL,
    freqname nvarchar(100) NULL,
    freqtype nvarchar(10) NULL,
    freqdate nvarchar(50) NULL,
    freqvalue nvarchar(50) NULL,
    flagdel int NULL DEFAULT 0,
    CONSTRAINT PK_mst_Frequency PRIMARY KEY (freqid)
)
GO

-- Line groups (lamp / line / model / part number).
CREATE TABLE dbo.LineGroupMaster (
    linegroupid nvarchar(50) NOT NULL,
    linegroupcode nvarchar(50) NULL,
    linename nvarchar(255) NULL,
    model nvarchar(255) NULL,
    partnumber nvarchar(100) NULL,
    lamp nvarchar(100) NULL,
    lampid nvarchar(50) NULL,
    linegroup_piz nvarchar(1000) NULL,
    flagdel int NULL DEFAULT 0,
    create_user nvarchar(50) NULL,
    create_datetime datetime NULL,
    update_user nvarchar(50) NULL,
    update_datetime datetime NULL,
    CONSTRAINT PK_LineGroupMaster PRIMARY KEY (linegroupid)
)
GO

-- Machines. machineid is linegroupcode + running number (text).
CREATE TABLE dbo.MachineMaster (
    machineid nvarchar(50) NOT NULL,
    machinename nvarchar(255) NULL,
    machine_piz nvarchar(1000) NULL,
    linegroupcode nvarchar(50) NULL,
    flagdel int NULL DEFAULT 0,
    create_user nvarchar(50) NULL,
    create_datetime datetime NULL,
    update_user nvarchar(50) NULL,
    update_datetime datetime NULL,
    CONSTRAINT PK_MachineMaster PRIMARY KEY (machineid)
)
GO

-- Equipment: a machine (or a jig) of a line group and part number.
CREATE TABLE dbo.EquipmentList (
    equid nvarchar(50) NOT NULL,
    partnumber nvarchar(100) NULL,
    linegroupid nvarchar(50) NULL,
    machineid nvarchar(50) NULL,
    jigid nvarchar(50) NULL,
    flagdel int NULL DEFAULT 0,
    create_user nvarchar(50) NULL,
    create_datetime datetime NULL,
    update_user nvarchar(50) NULL,
    update_datetime datetime NULL,
    CONSTRAINT PK_EquipmentList PRIMARY KEY (equid)
)
GO

-- Jigs and tools.
CREATE TABLE dbo.JigMaster (
    jigid nvarchar(50) NOT NULL,
    toolname nvarchar(255) NULL,
    serial nvarchar(100) NOT NULL,
    expire_date datetime NULL,
    lamp nvarchar(100) NULL,
    linename nvarchar(255) NULL,
    model nvarchar(255) NULL,
    partnumber nvarchar(100) NULL,
    flagdel int NULL DEFAULT 0,
    create_user nvarchar(50) NULL,
    create_datetime datetime NULL,
    update_user nvarchar(50) NULL,
    update_datetime datetime NULL,
    CONSTRAINT PK_JigMaster PRIMARY KEY (jigid, serial)
)
GO

-- Inspection items of an equipment. inspection_type 1 machine, 2 X-R, 3 jig, 4 4M1E; report_type selects
-- the check sheet (e.g. 4 control chart, 6 tool, 11 4M1E); freqid 3 weekly, 4 monthly on the check sheets.
-- std_qty/add_qty/dip_qty are read by the 003 report adapter (it selects them unqualified and again via a.*).
CREATE TABLE dbo.InspectionItem (
    inspectid nvarchar(50) NOT NULL,
    equid nvarchar(50) NULL,
    itemno nvarchar(50) NULL,
    itemname nvarchar(max) NULL,
    whoid nvarchar(50) NULL,
    whochecklist nvarchar(255) NULL,
    freqid nvarchar(50) NULL,
    frequency nvarchar(100) NULL,
    howcheck nvarchar(max) NULL,
    criteriatext nvarchar(1000) NULL,
    criteriamin decimal(18,2) NULL,
    criteriamax decimal(18,2) NULL,
    unitid nvarchar(50) NULL,
    unit nvarchar(50) NULL,
    flagdel int NULL DEFAULT 0,
    create_user nvarchar(50) NULL,
    create_datetime datetime NULL,
    update_user nvarchar(50) NULL,
    update_datetime datetime NULL,
    input_method nvarchar(50) NULL,
    input_x nvarchar(50) NULL,
    input_type nvarchar(10) NULL,
    inspection_type int NULL,
    report_type int NULL,
    std_qty decimal(18,2) NULL,
    add_qty decimal(18,2) NULL,
    dip_qty decimal(18,2) NULL,
    item_main_no nvarchar(50) NULL,
    item_main_name nvarchar(500) NULL,
    pizlink nvarchar(1000) NULL,
    engineering_spec nvarchar(500) NULL,
    docno nvarchar(100) NULL,
    CONSTRAINT PK_InspectionItem PRIMARY KEY (inspectid)
)
GO

-- Inspection results. inspectiontype '1'-'4'; insp_status '0' draft, 'W' waiting, 'R' rejected, 'S' approved.
-- resultvalue is text: the check sheets read it in CASE ... THEN resultstatus ELSE resultvalue END.
-- confirm_/check_/approve_ without a number are written by the XR, Jig and 4M1E pages (and check_ is
-- what check{seq}_ becomes when no approver row is found).
CREATE TABLE dbo.InspectionInput (
    inspidid nvarchar(50) NOT NULL,
    equid nvarchar(50) NULL,
    inspectid nvarchar(50) NULL,
    itemno nvarchar(50) NULL,
    itemname nvarchar(max) NULL,
    partnumber nvarchar(100) NULL,
    inspectiondate datetime NULL,
    inspectiontype nvarchar(10) NULL,
    resultstatus nvarchar(50) NULL,
    resultvalue nvarchar(50) NULL,
    notice nvarchar(1000) NULL,
    insp_status nvarchar(10) NULL,
    shift_id int NULL,
    shift_name nvarchar(50) NULL,
    idrefno nvarchar(255) NULL,
    insp_piz nvarchar(1000) NULL,
    toolname nvarchar(255) NULL,
    serialnumber nvarchar(100) NULL,
    lotno nvarchar(100) NULL,
    round_input int NULL,
    jigid nvarchar(50) NULL,
    detailchangepoint nvarchar(1000) NULL,
    result1 nvarchar(1000) NULL,
    action1 nvarchar(1000) NULL,
    result2 nvarchar(1000) NULL,
    action2 nvarchar(1000) NULL,
    orderqty nvarchar(50) NULL,
    wasteqty nvarchar(50) NULL,
    confirm_status nvarchar(10) NULL,
    confirm_notice nvarchar(1000) NULL,
    confirm_date datetime NULL,
    confirm_userid nvarchar(50) NULL,
    confirm1_status nvarchar(10) NULL,
    confirm1_notice nvarchar(1000) NULL,
    confirm1_date datetime NULL,
    confirm1_userid nvarchar(50) NULL,
    confirm2_status nvarchar(10) NULL,
    confirm2_notice nvarchar(1000) NULL,
    confirm2_date datetime NULL,
    confirm2_userid nvarchar(50) NULL,
    check_status nvarchar(10) NULL,
    check_notice nvarchar(1000) NULL,
    check_date datetime NULL,
    check_userid nvarchar(50) NULL,
    check1_status nvarchar(10) NULL,
    check1_notice nvarchar(1000) NULL,
    check1_date datetime NULL,
    check1_userid nvarchar(50) NULL,
    check2_status nvarchar(10) NULL,
    check2_notice nvarchar(1000) NULL,
    check2_date datetime NULL,
    check2_userid nvarchar(50) NULL,
    approve_status nvarchar(10) NULL,
    approve_notice nvarchar(1000) NULL,
    approve_date datetime NULL,
    approve_userid nvarchar(50) NULL,
    approve1_status nvarchar(10) NULL,
    approve1_notice nvarchar(1000) NULL,
    approve1_date datetime NULL,
    approve1_userid nvarchar(50) NULL,
    approve2_status nvarchar(10) NULL,
    approve2_notice nvarchar(1000) NULL,
    approve2_date datetime NULL,
    approve2_userid nvarchar(50) NULL,
    flagdel int NULL DEFAULT 0,
    create_user nvarchar(50) NULL,
    create_datetime datetime NULL,
    update_user nvarchar(50) NULL,
    update_datetime datetime NULL,
    CONSTRAINT PK_InspectionInput PRIMARY KEY (inspidid)
)
GO

-- Company holidays (setting/Calendar_setting).
CREATE TABLE dbo.Dayoff (
    dayoffid nvarchar(50) NOT NULL,
    dayoff datetime NULL,
    flagdel int NULL DEFAULT 0,
    CONSTRAINT PK_Dayoff PRIMARY KEY (dayoffid)
)
GO

-- Days off per equipment and check type (1 machine, 2 X-R, 3 jig, 4 4M1E).
CREATE TABLE dbo.CalendarPlan (
    calenid nvarchar(50) NOT NULL,
    monthno int NULL,
    yearno int NULL,
    check_type int NULL,
    equid nvarchar(50) NULL,
    dayoff datetime NULL,
    flagdel int NULL DEFAULT 0,
    create_user nvarchar(50) NULL,
    create_datetime datetime NULL,
    CONSTRAINT PK_CalendarPlan PRIMARY KEY (calenid)
)
GO

-- Shifts per line group; the code compares 'HH:mm:ss' strings with the start/end times.
CREATE TABLE dbo.Work_shift (
    linegroupid nvarchar(50) NOT NULL,
    shift_id int NOT NULL,
    shift_name nvarchar(50) NULL,
    shift_timestart time(7) NULL,
    shift_timeend time(7) NULL,
    CONSTRAINT PK_Work_shift PRIMARY KEY (linegroupid, shift_id)
)
GO

-- Approval columns shown on the approval pages (GetRoot): status + seqno = approveid.
CREATE TABLE dbo.RootApproval (
    rootid int NOT NULL,
    emp_approve_status nvarchar(50) NULL,
    emp_approve_seqno nvarchar(10) NULL,
    flagdel int NULL DEFAULT 0,
    CONSTRAINT PK_RootApproval PRIMARY KEY (rootid)
)
GO

-- X-R chart: control limits per month, equipment and chart type.
CREATE TABLE dbo.XR_Chart (
    id nvarchar(50) NOT NULL,
    chart_type nvarchar(50) NULL,
    n_value int NULL,
    chart_date_time datetime NULL,
    ucl_value_x float NULL,
    x_value float NULL,
    lcl_value_x float NULL,
    ucl_value_r float NULL,
    r_value float NULL,
    lcl_value_r float NULL,
    equid nvarchar(50) NULL,
    CONSTRAINT PK_XR_Chart PRIMARY KEY (id)
)
GO

-- X-R chart readings: one id per subgroup, one row per reading (n_readseq).
CREATE TABLE dbo.XR_Value (
    id int NOT NULL,
    xr_date datetime NULL,
    chart_type nvarchar(50) NULL,
    n_value int NULL,
    n_readseq int NOT NULL,
    result float NULL,
    x_sum float NULL,
    r_sum float NULL,
    total_sum float NULL,
    equid nvarchar(50) NULL,
    CONSTRAINT PK_XR_Value PRIMARY KEY (id, n_readseq)
)
GO

-- X-bar/R control chart constants per subgroup size n.
CREATE TABLE dbo.XR_Table_value (
    n_value int NOT NULL,
    a_2 float NULL,
    d_3 float NULL,
    d_4 float NULL,
    CONSTRAINT PK_XR_Table_value PRIMARY KEY (n_value)
)
GO

-- Mail failures.
CREATE TABLE dbo.EmailSend_log (
    logid int IDENTITY(1,1) NOT NULL,
    error_msg nvarchar(max) NULL,
    log_datetime datetime NULL,
    CONSTRAINT PK_EmailSend_log PRIMARY KEY (logid)
)
GO

-- Lookup view for the frmCallData pick-list (tbl=view_UserControl; it filters on flagdel=0).
CREATE VIEW dbo.view_UserControl
AS
SELECT userid,
       usercode,
       username,
       firstname + ' ' + lastname AS fullname,
       usercode AS empid,
       firstname + ' ' + lastname AS empname,
       firstname,
       lastname,
       position,
       emailaddress,
       usertype,
       flagdel
FROM dbo.Users
GO

-- One row per day of the year that @startdate ('yyyy0101' or 'yyyy-01-01') falls in.
CREATE FUNCTION dbo.listdate_of_year (@startdate varchar(10))
RETURNS TABLE
AS
RETURN
(
    SELECT d.listday AS listday,
           DATENAME(dw, d.listday) AS listdayname,
           DATEPART(week, d.listday) AS weekno
    FROM (
        SELECT DATEADD(day, num.n, CONVERT(datetime, @startdate)) AS listday
        FROM (
            SELECT a.d + b.d * 10 + c.d * 100 AS n
            FROM (SELECT 0 AS d UNION ALL SELECT 1 UNION ALL SELECT 2 UNION ALL SELECT 3) c
            CROSS JOIN (SELECT 0 AS d UNION ALL SELECT 1 UNION ALL SELECT 2 UNION ALL SELECT 3 UNION ALL SELECT 4
                  UNION ALL SELECT 5 UNION ALL SELECT 6 UNION ALL SELECT 7 UNION ALL SELECT 8 UNION ALL SELECT 9) b
            CROSS JOIN (SELECT 0 AS d UNION ALL SELECT 1 UNION ALL SELECT 2 UNION ALL SELECT 3 UNION ALL SELECT 4
                  UNION ALL SELECT 5 UNION ALL SELECT 6 UNION ALL SELECT 7 UNION ALL SELECT 8 UNION ALL SELECT 9) a
        ) num
    ) d
    WHERE YEAR(d.listday) = YEAR(CONVERT(datetime, @startdate))
)
GO

-- Saturdays and Sundays of the year that @startdate ('yyyy0101' or 'yyyy-01-01') falls in; one column,
-- because callers UNION it with single-column selects.
CREATE FUNCTION dbo.listweekend_of_year (@startdate varchar(10))
RETURNS TABLE
AS
RETURN
(
    SELECT listday FROM dbo.listdate_of_year(@startdate) WHERE listdayname IN ('Saturday', 'Sunday')
)
GO

-- Seed rows.
-- First administrator (log in with username admin / password admin).
INSERT INTO dbo.Users (usercode, username, password, firstname, lastname, position, emailaddress, usertype, flagdel, create_user, create_datetime)
VALUES ('admin', 'admin', 'admin', 'System', 'Administrator', 'Administrator', 'admin@localhost', 'A', 0, 'sys', GETDATE())
GO

-- Mail settings; iphost carries the scheme because the mails use it as '{iphost}/approve/...' links.
INSERT INTO dbo.mst_Config (id, iphost, smtp, email, password, port)
VALUES (1, 'http://127.0.0.1:8080', '127.0.0.1', 'checksheet@localhost', '', '2525')
GO

INSERT INTO dbo.mst_Inspection (inspectionid, inspectionname, flagdel) VALUES (1, 'Machine', 0)
GO
INSERT INTO dbo.mst_Inspection (inspectionid, inspectionname, flagdel) VALUES (2, 'X-R Chart', 0)
GO
INSERT INTO dbo.mst_Inspection (inspectionid, inspectionname, flagdel) VALUES (3, 'Jig', 0)
GO
INSERT INTO dbo.mst_Inspection (inspectionid, inspectionname, flagdel) VALUES (4, '4M1E', 0)
GO

INSERT INTO dbo.mst_Approval_Level (approvalid, approvallevel, approvalname, flagdel) VALUES ('1', 1, 'Check', 0)
GO
INSERT INTO dbo.mst_Approval_Level (approvalid, approvallevel, approvalname, flagdel) VALUES ('2', 2, 'Approve', 0)
GO

INSERT INTO dbo.RootApproval (rootid, emp_approve_status, emp_approve_seqno, flagdel) VALUES (1, 'check', '1', 0)
GO
INSERT INTO dbo.RootApproval (rootid, emp_approve_status, emp_approve_seqno, flagdel) VALUES (2, 'approve', '1', 0)
GO
INSERT INTO dbo.RootApproval (rootid, emp_approve_status, emp_approve_seqno, flagdel) VALUES (3, 'check', '2', 0)
GO
INSERT INTO dbo.RootApproval (rootid, emp_approve_status, emp_approve_seqno, flagdel) VALUES (4, 'approve', '2', 0)
GO

-- X-bar/R constants (A2, D3, D4) for n = 2..10.
INSERT INTO dbo.XR_Table_value (n_value, a_2, d_3, d_4) VALUES (2, 1.880, 0, 3.267)
GO
INSERT INTO dbo.XR_Table_value (n_value, a_2, d_3, d_4) VALUES (3, 1.023, 0, 2.574)
GO
INSERT INTO dbo.XR_Table_value (n_value, a_2, d_3, d_4) VALUES (4, 0.729, 0, 2.282)
GO
INSERT INTO dbo.XR_Table_value (n_value, a_2, d_3, d_4) VALUES (5, 0.577, 0, 2.114)
GO
INSERT INTO dbo.XR_Table_value (n_value, a_2, d_3, d_4) VALUES (6, 0.483, 0, 2.004)
GO
INSERT INTO dbo.XR_Table_value (n_value, a_2, d_3, d_4) VALUES (7, 0.419, 0.076, 1.924)
GO
INSERT INTO dbo.XR_Table_value (n_value, a_2, d_3, d_4) VALUES (8, 0.373, 0.136, 1.864)
GO
INSERT INTO dbo.XR_Table_value (n_value, a_2, d_3, d_4) VALUES (9, 0.337, 0.184, 1.816)
GO
INSERT INTO dbo.XR_Table_value (n_value, a_2, d_3, d_4) VALUES (10, 0.308, 0.223, 1.777)
GO
