-- ALPHA database schema (Microsoft SQL Server, T-SQL).
-- Used by 001_ALPHA: the handheld Web API (AlphaController), the sign-in page and the user/line pages.
-- Run against an empty database named ALPHA. Creates the tables and the first user of a fresh install.
-- Users and UserCredential are keyed on (id, division): User.aspx.cs inserts and, when the error text
-- contains "duplicate", updates instead; AlphaController joins the two tables on id and division.

-- Handheld and web users (this is not CheckSheet's Users table). leader 1 = may sign off a serial.
CREATE TABLE dbo.Users (
    id nvarchar(50) NOT NULL,
    name nvarchar(255) NULL,
    division int NOT NULL,
    lang_id nvarchar(10) NULL,
    auth_id nvarchar(50) NULL,
    dept_id nvarchar(50) NULL,
    dept_division int NULL,
    timezone int NULL,
    homepage nvarchar(100) NULL,
    leader bit NULL DEFAULT 0,
    line_no nvarchar(50) NULL,
    create_dt datetime NULL,
    create_user_id nvarchar(50) NULL,
    update_dt datetime NULL,
    update_user_id nvarchar(50) NULL,
    CONSTRAINT PK_Users PRIMARY KEY (id, division)
)
GO

-- Passwords (plain text, as the code compares them); status 0 = active.
CREATE TABLE dbo.UserCredential (
    id nvarchar(50) NOT NULL,
    division int NOT NULL,
    password nvarchar(100) NULL,
    status int NULL DEFAULT 0,
    create_dt datetime NULL,
    create_user_id nvarchar(50) NULL,
    update_dt datetime NULL,
    update_user_id nvarchar(50) NULL,
    CONSTRAINT PK_UserCredential PRIMARY KEY (id, division)
)
GO

-- Production lines; id is left out of the INSERT (identity). flagdel 0 = listed by the pick-list (frmCallData.calldata).
CREATE TABLE dbo.Line (
    id int IDENTITY(1,1) NOT NULL,
    line_no nvarchar(50) NULL,
    line_name nvarchar(255) NULL,
    flagdel int NOT NULL DEFAULT 0,
    create_dt datetime NULL,
    create_user_id nvarchar(50) NULL,
    update_dt datetime NULL,
    update_user_id nvarchar(50) NULL,
    CONSTRAINT PK_Line PRIMARY KEY (id)
)
GO

-- Handheld work log (api/alpha/savelog); id is left out of the INSERT (identity) and appended to serial_no.
-- assembly_result stays NULL until another system fills it; leader is the id of the user who signed off.
CREATE TABLE dbo.WorkHistory (
    id int IDENTITY(1,1) NOT NULL,
    jigid nvarchar(50) NULL,
    handy_id nvarchar(50) NULL,
    handy_ip nvarchar(50) NULL,
    process_date datetime NULL,
    line_no nvarchar(50) NULL,
    part_no nvarchar(100) NULL,
    serial_no nvarchar(100) NULL,
    pic nvarchar(50) NULL,
    handy_result nvarchar(50) NULL,
    assembly_result nvarchar(50) NULL,
    qrcode nvarchar(500) NULL,
    leader nvarchar(50) NULL,
    send_status int NULL DEFAULT 0,
    create_dt datetime NULL,
    create_user_id nvarchar(50) NULL,
    CONSTRAINT PK_WorkHistory PRIMARY KEY (id)
)
GO

-- Copy of each saved WorkHistory row for the transfer to another system (data_id = WorkHistory.id).
-- No key: savelog may copy a row again and must not fail on it.
CREATE TABLE dbo.tbl_Datatransfer (
    data_id int NULL,
    process_date datetime NULL,
    part_no nvarchar(100) NULL,
    serial_no nvarchar(100) NULL
)
GO

-- Seed: first user (id admin / password admin), division 1 as User.aspx.cs writes it.
INSERT INTO dbo.Users (id, name, division, lang_id, auth_id, dept_id, dept_division, timezone, homepage, leader, line_no, create_dt, create_user_id, update_dt, update_user_id)
VALUES ('admin', 'Administrator', 1, 'en', 'admin', '0001', 1, 346, 'menu00', 1, '', GETDATE(), 'sys', GETDATE(), 'sys')
GO

INSERT INTO dbo.UserCredential (id, division, password, status, create_dt, create_user_id, update_dt, update_user_id)
VALUES ('admin', 1, 'admin', 0, GETDATE(), 'sys', GETDATE(), 'sys')
GO
