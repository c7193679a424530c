-- Dalnetec database: MariaDB 10.11 stands in for SQL Server (server runs with sql_mode='MSSQL').
-- Database `dbo`, so the providers' [dbo].[User] / [dbo].[OperationLog] name these tables.
-- Types follow the providers' row mappers: GetGuid -> CHAR(36) (Guid text), GetByte -> TINYINT UNSIGNED,
-- GetInt32 -> INT, GetBoolean -> TINYINT(1), GetDateTime -> DATETIME, GetTimeSpan -> TIME,
-- GetString -> VARCHAR / LONGTEXT. Text columns are NOT NULL (the procedures store '' for null).
-- Collation utf8mb4_general_ci: user names, permission codes and parameter names compare case-insensitively.
-- No foreign key constraints: the DeleteByIds procedures remove what hangs on a deleted row.

CREATE DATABASE IF NOT EXISTS dbo CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
USE dbo;

CREATE TABLE [System] (
    [Id] CHAR(36) NOT NULL PRIMARY KEY,
    [Name] VARCHAR(100) NOT NULL DEFAULT '',
    [Description] VARCHAR(500) NOT NULL DEFAULT '',
    [Order] INT NOT NULL DEFAULT 0,
    [CreateDate] DATETIME(3) NOT NULL
);

CREATE TABLE [User] (
    [Id] CHAR(36) NOT NULL PRIMARY KEY,
    [UserName] VARCHAR(50) NOT NULL,
    [Password] VARCHAR(128) NOT NULL DEFAULT '',
    [PasswordSalt] VARCHAR(128) NOT NULL DEFAULT '',
    [Gender] TINYINT UNSIGNED NOT NULL DEFAULT 0,   -- 0 Female, 1 Male
    [RealName] VARCHAR(50) NOT NULL DEFAULT '',
    [Email] VARCHAR(100) NOT NULL DEFAULT '',
    [Mobile] VARCHAR(50) NOT NULL DEFAULT '',
    [Status] TINYINT UNSIGNED NOT NULL DEFAULT 0,   -- 0 Natural, 1 Disabled
    [CreateDate] DATETIME(3) NOT NULL,
    UNIQUE KEY [UX_User_UserName] ([UserName]),
    KEY [IX_User_CreateDate] ([CreateDate])
);

CREATE TABLE [Role] (
    [Id] CHAR(36) NOT NULL PRIMARY KEY,
    [SystemId] CHAR(36) NOT NULL,
    [Name] VARCHAR(100) NOT NULL DEFAULT '',
    [Description] VARCHAR(500) NOT NULL DEFAULT '',
    [PermissionJsonData] LONGTEXT NOT NULL DEFAULT '',
    [Order] INT NOT NULL DEFAULT 0,
    [CreateDate] DATETIME(3) NOT NULL,
    KEY [IX_Role_SystemId] ([SystemId])
);

CREATE TABLE [UserRoleMapping] (
    [UserId] CHAR(36) NOT NULL,
    [RoleId] CHAR(36) NOT NULL,
    PRIMARY KEY ([UserId], [RoleId]),
    KEY [IX_UserRoleMapping_RoleId] ([RoleId])
);

CREATE TABLE [PermissionGroup] (
    [Id] CHAR(36) NOT NULL PRIMARY KEY,
    [SystemId] CHAR(36) NOT NULL,
    [Name] VARCHAR(100) NOT NULL DEFAULT '',
    [Order] INT NOT NULL DEFAULT 0,
    [CreateDate] DATETIME(3) NOT NULL,
    KEY [IX_PermissionGroup_SystemId] ([SystemId])
);

CREATE TABLE [PermissionItem] (
    [Id] CHAR(36) NOT NULL PRIMARY KEY,
    [PermissionGroupId] CHAR(36) NOT NULL,
    [Code] VARCHAR(50) NOT NULL,
    [DisplayName] VARCHAR(100) NOT NULL DEFAULT '',
    [DisplayStyle] TINYINT UNSIGNED NOT NULL DEFAULT 0,  -- 0 CheckBox, 1 TextBox, 2 DropDownList, 3 TreeView
    [JsonDataUrl] VARCHAR(500) NOT NULL DEFAULT '',
    [JsonDataConst] LONGTEXT NOT NULL DEFAULT '',
    [Order] INT NOT NULL DEFAULT 0,
    [CreateDate] DATETIME(3) NOT NULL,
    KEY [IX_PermissionItem_PermissionGroupId] ([PermissionGroupId])
);

CREATE TABLE [UserPermission] (
    [UserId] CHAR(36) NOT NULL,
    [SystemId] CHAR(36) NOT NULL,
    [PermissionJsonData] LONGTEXT NOT NULL DEFAULT '',
    [CreateDate] DATETIME(3) NOT NULL,
    PRIMARY KEY ([UserId], [SystemId])
);

CREATE TABLE [UserTempPermission] (
    [UserId] CHAR(36) NOT NULL,
    [SystemId] CHAR(36) NOT NULL,
    [PermissionJsonData] LONGTEXT NOT NULL DEFAULT '',
    [Enabled] TINYINT(1) NOT NULL DEFAULT 0,
    [BeginDate] DATETIME NOT NULL,
    [EndDate] DATETIME NOT NULL,
    [CreateDate] DATETIME(3) NOT NULL,
    PRIMARY KEY ([UserId], [SystemId])
);

CREATE TABLE [LoginLimit] (
    [UserId] CHAR(36) NOT NULL,
    [SystemId] CHAR(36) NOT NULL,
    [LoginEnabled] TINYINT(1) NOT NULL DEFAULT 1,
    [IpLimited] TINYINT(1) NOT NULL DEFAULT 0,
    [AllowedIpSet] VARCHAR(4000) NOT NULL DEFAULT '',   -- IPs joined by '|'
    [TimeLimited] TINYINT(1) NOT NULL DEFAULT 0,
    [AllowedBeginTimeOfDay] TIME NOT NULL DEFAULT '00:00:00',
    [AllowedEndTimeOfDay] TIME NOT NULL DEFAULT '00:00:00',
    [CreateDate] DATETIME(3) NOT NULL,
    PRIMARY KEY ([UserId], [SystemId])
);

CREATE TABLE [LoginState] (
    [UserId] CHAR(36) NOT NULL,
    [SystemId] CHAR(36) NOT NULL,
    [LoginCount] INT NOT NULL DEFAULT 0,
    [NowLoginIp] VARCHAR(50) NOT NULL DEFAULT '',
    [LastLoginIp] VARCHAR(50) NOT NULL DEFAULT '',
    [NowLoginDate] DATETIME NOT NULL,
    [LastLoginDate] DATETIME NOT NULL,
    [CreateDate] DATETIME(3) NOT NULL,
    PRIMARY KEY ([UserId], [SystemId])
);

CREATE TABLE [OperationLog] (
    [Id] CHAR(36) NOT NULL PRIMARY KEY,
    [SystemId] CHAR(36) NOT NULL,
    [UserId] CHAR(36) NOT NULL,
    [UserName] VARCHAR(50) NOT NULL DEFAULT '',   -- copied from [User] by SP_Dalnetec_OperationLog_Add
    [UserIp] VARCHAR(50) NOT NULL DEFAULT '',
    [Title] VARCHAR(200) NOT NULL DEFAULT '',
    [Content] LONGTEXT NOT NULL DEFAULT '',
    [CreateDate] DATETIME(3) NOT NULL,
    KEY [IX_OperationLog_CreateDate] ([CreateDate])
);

-- Servers and server groups share one table; roots have ParentId = '00000000-0000-0000-0000-000000000000'.
CREATE TABLE [Server] (
    [Id] CHAR(36) NOT NULL PRIMARY KEY,
    [ParentId] CHAR(36) NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    [IsGroup] TINYINT(1) NOT NULL DEFAULT 0,
    [Name] VARCHAR(100) NOT NULL DEFAULT '',
    [Order] INT NOT NULL DEFAULT 0,
    [CreateDate] DATETIME(3) NOT NULL,
    KEY [IX_Server_ParentId] ([ParentId])
);

CREATE TABLE [ServerParameter] (
    [Id] CHAR(36) NOT NULL PRIMARY KEY,
    [ServerId] CHAR(36) NOT NULL,
    [Name] VARCHAR(100) NOT NULL,
    [Value] LONGTEXT NOT NULL DEFAULT '',
    [Order] INT NOT NULL DEFAULT 0,
    [CreateDate] DATETIME(3) NOT NULL,
    UNIQUE KEY [UX_ServerParameter_ServerId_Name] ([ServerId], [Name])
);
