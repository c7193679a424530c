-- Dalnetec stored procedures (66), MariaDB 10.11 in sql_mode='MSSQL', database dbo.
--
-- RETURN VALUE CONVENTION (SQL Server's RETURN status has no MariaDB counterpart):
--   A procedure whose caller reads a return value (the providers' ExecuteNonQueryWithReturnValueParameter)
--   ends with `SELECT <int> AS ReturnValue;`. The FIRST column of the first row of the LAST result set
--   is the return value; SqlServerHelper puts it into parameter 0. Callers test `> 0` (success),
--   SP_Dalnetec_LoginState_AddOrEditByUserIdAndSystemId returns 2 on success (caller tests `== 2`).
--   Writes return the number of rows the call reached: ROW_COUNT() of an INSERT or DELETE, and for an
--   UPDATE the number of rows matched (counted before the update, so an edit that changes nothing
--   still succeeds whatever the client's found-rows flag).
--   Procedures that return rows just SELECT them (the first result set is mapped, by column name).
--
-- Parameters are filled BY POSITION (information_schema.PARAMETERS), in the order the providers pass
-- them. Guid -> CHAR(36); Guid[] -> one comma string "g1,g2,..." split with FIND_IN_SET (its position
-- in the list is the order for SetOrderByIds); bool -> TINYINT(1); byte enums -> TINYINT UNSIGNED.
-- Add procedures create Id (UUID()), CreateDate and [Order] (last among its siblings).
-- Lists come in [Order], then CreateDate order. Null strings are stored as ''.

DELIMITER $$

-- ===================================================================== LoginLimit

CREATE PROCEDURE SP_Dalnetec_LoginLimit_AddOrEditByUserIdAndSystemId(
    IN p_userId CHAR(36), IN p_systemId CHAR(36), IN p_loginEnabled TINYINT(1), IN p_ipLimited TINYINT(1),
    IN p_allowedIpSet VARCHAR(4000), IN p_timeLimited TINYINT(1),
    IN p_allowedBeginTimeOfDay VARCHAR(32), IN p_allowedEndTimeOfDay VARCHAR(32))
BEGIN
    -- the two times come as TimeSpan text, e.g. '08:30:00'
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [LoginLimit] WHERE UserId = p_userId AND SystemId = p_systemId;
    IF v > 0 THEN
        UPDATE [LoginLimit] SET LoginEnabled = p_loginEnabled, IpLimited = p_ipLimited,
            AllowedIpSet = IFNULL(p_allowedIpSet, ''), TimeLimited = p_timeLimited,
            AllowedBeginTimeOfDay = IFNULL(CAST(p_allowedBeginTimeOfDay AS TIME), '00:00:00'),
            AllowedEndTimeOfDay = IFNULL(CAST(p_allowedEndTimeOfDay AS TIME), '00:00:00')
        WHERE UserId = p_userId AND SystemId = p_systemId;
    ELSE
        INSERT INTO [LoginLimit] (UserId, SystemId, LoginEnabled, IpLimited, AllowedIpSet, TimeLimited,
            AllowedBeginTimeOfDay, AllowedEndTimeOfDay, CreateDate)
        VALUES (p_userId, p_systemId, p_loginEnabled, p_ipLimited, IFNULL(p_allowedIpSet, ''), p_timeLimited,
            IFNULL(CAST(p_allowedBeginTimeOfDay AS TIME), '00:00:00'),
            IFNULL(CAST(p_allowedEndTimeOfDay AS TIME), '00:00:00'), NOW(3));
        SET v = ROW_COUNT();
    END IF;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_LoginLimit_GetByUserIdAndSystemId(IN p_userId CHAR(36), IN p_systemId CHAR(36))
BEGIN
    SELECT * FROM [LoginLimit] WHERE UserId = p_userId AND SystemId = p_systemId;
END$$

-- ===================================================================== LoginState

-- Records a login: LoginCount + 1, Last* <- previous Now*, Now* <- parameters (the first login sets
-- Last* = Now*), and stores the freshly re-salted password hash and salt into the User row.
-- Returns 2 when both rows were written (login state 1 + user 1); otherwise less.
CREATE PROCEDURE SP_Dalnetec_LoginState_AddOrEditByUserIdAndSystemId(
    IN p_userId CHAR(36), IN p_systemId CHAR(36), IN p_nowLoginIp VARCHAR(50), IN p_nowLoginDate DATETIME,
    IN p_password VARCHAR(128), IN p_passwordSalt VARCHAR(128))
BEGIN
    DECLARE v_state INT;
    DECLARE v_user INT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;
    START TRANSACTION;
    SELECT COUNT(*) INTO v_state FROM [LoginState] WHERE UserId = p_userId AND SystemId = p_systemId;
    IF v_state > 0 THEN
        -- MariaDB assigns left to right, so Last* take the old Now* values
        UPDATE [LoginState] SET LoginCount = LoginCount + 1,
            LastLoginIp = NowLoginIp, LastLoginDate = NowLoginDate,
            NowLoginIp = IFNULL(p_nowLoginIp, ''), NowLoginDate = p_nowLoginDate
        WHERE UserId = p_userId AND SystemId = p_systemId;
    ELSE
        INSERT INTO [LoginState] (UserId, SystemId, LoginCount, NowLoginIp, LastLoginIp, NowLoginDate,
            LastLoginDate, CreateDate)
        VALUES (p_userId, p_systemId, 1, IFNULL(p_nowLoginIp, ''), IFNULL(p_nowLoginIp, ''), p_nowLoginDate,
            p_nowLoginDate, NOW(3));
        SET v_state = ROW_COUNT();
    END IF;
    SELECT COUNT(*) INTO v_user FROM [User] WHERE Id = p_userId;
    UPDATE [User] SET [Password] = p_password, PasswordSalt = p_passwordSalt WHERE Id = p_userId;
    COMMIT;
    SELECT LEAST(v_state, 1) + LEAST(v_user, 1) AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_LoginState_GetByUserIdAndSystemId(IN p_userId CHAR(36), IN p_systemId CHAR(36))
BEGIN
    SELECT * FROM [LoginState] WHERE UserId = p_userId AND SystemId = p_systemId;
END$$

-- ===================================================================== OperationLog

-- UserName is copied from the User row (the caller passes only the user id); the paged list
-- (raw SQL on [dbo].[OperationLog]) filters and shows it.
CREATE PROCEDURE SP_Dalnetec_OperationLog_Add(
    IN p_systemId CHAR(36), IN p_userId CHAR(36), IN p_userIp VARCHAR(50), IN p_title VARCHAR(200),
    IN p_content LONGTEXT)
BEGIN
    DECLARE v INT;
    INSERT INTO [OperationLog] (Id, SystemId, UserId, UserName, UserIp, Title, Content, CreateDate)
    VALUES (UUID(), p_systemId, p_userId,
        IFNULL((SELECT UserName FROM [User] WHERE Id = p_userId), ''),
        IFNULL(p_userIp, ''), IFNULL(p_title, ''), IFNULL(p_content, ''), NOW(3));
    SET v = ROW_COUNT();
    SELECT v AS ReturnValue;
END$$

-- ===================================================================== PermissionGroup

CREATE PROCEDURE SP_Dalnetec_PermissionGroup_Add(IN p_systemId CHAR(36), IN p_name VARCHAR(100))
BEGIN
    DECLARE v_order INT;
    DECLARE v INT;
    SELECT IFNULL(MAX([Order]), 0) + 1 INTO v_order FROM [PermissionGroup] WHERE SystemId = p_systemId;
    INSERT INTO [PermissionGroup] (Id, SystemId, Name, [Order], CreateDate)
    VALUES (UUID(), p_systemId, IFNULL(p_name, ''), v_order, NOW(3));
    SET v = ROW_COUNT();
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_PermissionGroup_EditById(IN p_id CHAR(36), IN p_name VARCHAR(100))
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [PermissionGroup] WHERE Id = p_id;
    UPDATE [PermissionGroup] SET Name = IFNULL(p_name, '') WHERE Id = p_id;
    SELECT v AS ReturnValue;
END$$

-- Deletes the groups and their items.
CREATE PROCEDURE SP_Dalnetec_PermissionGroup_DeleteByIds(IN p_ids LONGTEXT)
BEGIN
    DECLARE v INT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;
    START TRANSACTION;
    DELETE FROM [PermissionItem] WHERE FIND_IN_SET(PermissionGroupId, p_ids) > 0;
    DELETE FROM [PermissionGroup] WHERE FIND_IN_SET(Id, p_ids) > 0;
    SET v = ROW_COUNT();
    COMMIT;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_PermissionGroup_SetOrderByIds(IN p_ids LONGTEXT)
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [PermissionGroup] WHERE FIND_IN_SET(Id, p_ids) > 0;
    UPDATE [PermissionGroup] SET [Order] = FIND_IN_SET(Id, p_ids) WHERE FIND_IN_SET(Id, p_ids) > 0;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_PermissionGroup_GetById(IN p_id CHAR(36))
BEGIN
    SELECT * FROM [PermissionGroup] WHERE Id = p_id;
END$$

-- One SystemId row per matched group (duplicates kept).
CREATE PROCEDURE SP_Dalnetec_PermissionGroup_GetSystemIdsByIds(IN p_ids LONGTEXT)
BEGIN
    SELECT SystemId FROM [PermissionGroup] WHERE FIND_IN_SET(Id, p_ids) > 0
    ORDER BY FIND_IN_SET(Id, p_ids);
END$$

CREATE PROCEDURE SP_Dalnetec_PermissionGroup_GetAllBySystemId(IN p_systemId CHAR(36))
BEGIN
    SELECT * FROM [PermissionGroup] WHERE SystemId = p_systemId ORDER BY [Order], CreateDate;
END$$

-- ===================================================================== PermissionItem

CREATE PROCEDURE SP_Dalnetec_PermissionItem_Add(
    IN p_permissionGroupId CHAR(36), IN p_code VARCHAR(50), IN p_displayName VARCHAR(100),
    IN p_displayStyle TINYINT UNSIGNED, IN p_jsonDataUrl VARCHAR(500), IN p_jsonDataConst LONGTEXT)
BEGIN
    DECLARE v_order INT;
    DECLARE v INT;
    SELECT IFNULL(MAX([Order]), 0) + 1 INTO v_order FROM [PermissionItem] WHERE PermissionGroupId = p_permissionGroupId;
    INSERT INTO [PermissionItem] (Id, PermissionGroupId, Code, DisplayName, DisplayStyle, JsonDataUrl,
        JsonDataConst, [Order], CreateDate)
    VALUES (UUID(), p_permissionGroupId, p_code, IFNULL(p_displayName, ''), p_displayStyle,
        IFNULL(p_jsonDataUrl, ''), IFNULL(p_jsonDataConst, ''), v_order, NOW(3));
    SET v = ROW_COUNT();
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_PermissionItem_EditById(
    IN p_id CHAR(36), IN p_permissionGroupId CHAR(36), IN p_code VARCHAR(50), IN p_displayName VARCHAR(100),
    IN p_displayStyle TINYINT UNSIGNED, IN p_jsonDataUrl VARCHAR(500), IN p_jsonDataConst LONGTEXT)
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [PermissionItem] WHERE Id = p_id;
    UPDATE [PermissionItem] SET PermissionGroupId = p_permissionGroupId, Code = p_code,
        DisplayName = IFNULL(p_displayName, ''), DisplayStyle = p_displayStyle,
        JsonDataUrl = IFNULL(p_jsonDataUrl, ''), JsonDataConst = IFNULL(p_jsonDataConst, '')
    WHERE Id = p_id;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_PermissionItem_DeleteByIds(IN p_ids LONGTEXT)
BEGIN
    DECLARE v INT;
    DELETE FROM [PermissionItem] WHERE FIND_IN_SET(Id, p_ids) > 0;
    SET v = ROW_COUNT();
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_PermissionItem_SetOrderByIds(IN p_ids LONGTEXT)
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [PermissionItem] WHERE FIND_IN_SET(Id, p_ids) > 0;
    UPDATE [PermissionItem] SET [Order] = FIND_IN_SET(Id, p_ids) WHERE FIND_IN_SET(Id, p_ids) > 0;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_PermissionItem_GetById(IN p_id CHAR(36))
BEGIN
    SELECT * FROM [PermissionItem] WHERE Id = p_id;
END$$

-- The code is matched within the system (through its groups), case-insensitively.
CREATE PROCEDURE SP_Dalnetec_PermissionItem_GetBySystemIdAndCode(IN p_systemId CHAR(36), IN p_code VARCHAR(50))
BEGIN
    SELECT i.* FROM [PermissionItem] i JOIN [PermissionGroup] g ON g.Id = i.PermissionGroupId
    WHERE g.SystemId = p_systemId AND i.Code = p_code
    ORDER BY g.[Order], i.[Order];
END$$

-- One SystemId row (through the item's group) per matched item (duplicates kept).
CREATE PROCEDURE SP_Dalnetec_PermissionItem_GetSystemIdsByIds(IN p_ids LONGTEXT)
BEGIN
    SELECT g.SystemId FROM [PermissionItem] i JOIN [PermissionGroup] g ON g.Id = i.PermissionGroupId
    WHERE FIND_IN_SET(i.Id, p_ids) > 0
    ORDER BY FIND_IN_SET(i.Id, p_ids);
END$$

-- Items of every group of the system, in group order, then item order.
CREATE PROCEDURE SP_Dalnetec_PermissionItem_GetAllBySystemId(IN p_systemId CHAR(36))
BEGIN
    SELECT i.* FROM [PermissionItem] i JOIN [PermissionGroup] g ON g.Id = i.PermissionGroupId
    WHERE g.SystemId = p_systemId
    ORDER BY g.[Order], g.CreateDate, i.[Order], i.CreateDate;
END$$

CREATE PROCEDURE SP_Dalnetec_PermissionItem_GetAllByPermissionGroupId(IN p_permissionGroupId CHAR(36))
BEGIN
    SELECT * FROM [PermissionItem] WHERE PermissionGroupId = p_permissionGroupId ORDER BY [Order], CreateDate;
END$$

-- ===================================================================== Role

CREATE PROCEDURE SP_Dalnetec_Role_Add(IN p_systemId CHAR(36), IN p_name VARCHAR(100), IN p_description VARCHAR(500))
BEGIN
    DECLARE v_order INT;
    DECLARE v INT;
    SELECT IFNULL(MAX([Order]), 0) + 1 INTO v_order FROM [Role] WHERE SystemId = p_systemId;
    INSERT INTO [Role] (Id, SystemId, Name, Description, PermissionJsonData, [Order], CreateDate)
    VALUES (UUID(), p_systemId, IFNULL(p_name, ''), IFNULL(p_description, ''), '', v_order, NOW(3));
    SET v = ROW_COUNT();
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_Role_EditById(IN p_id CHAR(36), IN p_name VARCHAR(100), IN p_description VARCHAR(500))
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [Role] WHERE Id = p_id;
    UPDATE [Role] SET Name = IFNULL(p_name, ''), Description = IFNULL(p_description, '') WHERE Id = p_id;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_Role_SetPermissionJsonDataById(IN p_id CHAR(36), IN p_permissionJsonData LONGTEXT)
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [Role] WHERE Id = p_id;
    UPDATE [Role] SET PermissionJsonData = IFNULL(p_permissionJsonData, '') WHERE Id = p_id;
    SELECT v AS ReturnValue;
END$$

-- Deletes the roles and their user mappings.
CREATE PROCEDURE SP_Dalnetec_Role_DeleteByIds(IN p_ids LONGTEXT)
BEGIN
    DECLARE v INT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;
    START TRANSACTION;
    DELETE FROM [UserRoleMapping] WHERE FIND_IN_SET(RoleId, p_ids) > 0;
    DELETE FROM [Role] WHERE FIND_IN_SET(Id, p_ids) > 0;
    SET v = ROW_COUNT();
    COMMIT;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_Role_SetOrderByIds(IN p_ids LONGTEXT)
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [Role] WHERE FIND_IN_SET(Id, p_ids) > 0;
    UPDATE [Role] SET [Order] = FIND_IN_SET(Id, p_ids) WHERE FIND_IN_SET(Id, p_ids) > 0;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_Role_GetById(IN p_id CHAR(36))
BEGIN
    SELECT * FROM [Role] WHERE Id = p_id;
END$$

-- One SystemId row per matched role (duplicates kept).
CREATE PROCEDURE SP_Dalnetec_Role_GetSystemIdsByIds(IN p_ids LONGTEXT)
BEGIN
    SELECT SystemId FROM [Role] WHERE FIND_IN_SET(Id, p_ids) > 0 ORDER BY FIND_IN_SET(Id, p_ids);
END$$

CREATE PROCEDURE SP_Dalnetec_Role_GetAllBySystemId(IN p_systemId CHAR(36))
BEGIN
    SELECT * FROM [Role] WHERE SystemId = p_systemId ORDER BY [Order], CreateDate;
END$$

-- The system's roles mapped to the user (their order is the merge order at login).
CREATE PROCEDURE SP_Dalnetec_Role_GetAllBySystemIdAndUserId(IN p_systemId CHAR(36), IN p_userId CHAR(36))
BEGIN
    SELECT r.* FROM [Role] r JOIN [UserRoleMapping] m ON m.RoleId = r.Id
    WHERE r.SystemId = p_systemId AND m.UserId = p_userId
    ORDER BY r.[Order], r.CreateDate;
END$$

-- ===================================================================== ServerParameter

-- (ServerId, Name) is unique: a duplicate name raises an error (the caller reports failure).
CREATE PROCEDURE SP_Dalnetec_ServerParameter_Add(IN p_serverId CHAR(36), IN p_name VARCHAR(100), IN p_value LONGTEXT)
BEGIN
    DECLARE v_order INT;
    DECLARE v INT;
    SELECT IFNULL(MAX([Order]), 0) + 1 INTO v_order FROM [ServerParameter] WHERE ServerId = p_serverId;
    INSERT INTO [ServerParameter] (Id, ServerId, Name, [Value], [Order], CreateDate)
    VALUES (UUID(), p_serverId, IFNULL(p_name, ''), IFNULL(p_value, ''), v_order, NOW(3));
    SET v = ROW_COUNT();
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_ServerParameter_EditById(IN p_id CHAR(36), IN p_name VARCHAR(100), IN p_value LONGTEXT)
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [ServerParameter] WHERE Id = p_id;
    UPDATE [ServerParameter] SET Name = IFNULL(p_name, ''), [Value] = IFNULL(p_value, '') WHERE Id = p_id;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_ServerParameter_DeleteByIds(IN p_ids LONGTEXT)
BEGIN
    DECLARE v INT;
    DELETE FROM [ServerParameter] WHERE FIND_IN_SET(Id, p_ids) > 0;
    SET v = ROW_COUNT();
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_ServerParameter_SetOrderByIds(IN p_ids LONGTEXT)
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [ServerParameter] WHERE FIND_IN_SET(Id, p_ids) > 0;
    UPDATE [ServerParameter] SET [Order] = FIND_IN_SET(Id, p_ids) WHERE FIND_IN_SET(Id, p_ids) > 0;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_ServerParameter_GetById(IN p_id CHAR(36))
BEGIN
    SELECT * FROM [ServerParameter] WHERE Id = p_id;
END$$

CREATE PROCEDURE SP_Dalnetec_ServerParameter_GetByServerIdAndName(IN p_serverId CHAR(36), IN p_name VARCHAR(100))
BEGIN
    SELECT * FROM [ServerParameter] WHERE ServerId = p_serverId AND Name = p_name;
END$$

CREATE PROCEDURE SP_Dalnetec_ServerParameter_GetAllByServerId(IN p_serverId CHAR(36))
BEGIN
    SELECT * FROM [ServerParameter] WHERE ServerId = p_serverId ORDER BY [Order], CreateDate;
END$$

-- ===================================================================== Server
-- Groups and servers share [Server]; roots have ParentId = the empty Guid. Tree lists are flat and
-- in pre-order (each node followed by its subtree, siblings by [Order]); SortPath is only for sorting.

CREATE PROCEDURE SP_Dalnetec_Server_Add(IN p_parentId CHAR(36), IN p_name VARCHAR(100), IN p_isGroup TINYINT(1))
BEGIN
    DECLARE v_order INT;
    DECLARE v INT;
    SELECT IFNULL(MAX([Order]), 0) + 1 INTO v_order FROM [Server] WHERE ParentId = p_parentId;
    INSERT INTO [Server] (Id, ParentId, IsGroup, Name, [Order], CreateDate)
    VALUES (UUID(), IFNULL(p_parentId, '00000000-0000-0000-0000-000000000000'), p_isGroup, IFNULL(p_name, ''),
        v_order, NOW(3));
    SET v = ROW_COUNT();
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_Server_EditById(IN p_id CHAR(36), IN p_name VARCHAR(100))
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [Server] WHERE Id = p_id;
    UPDATE [Server] SET Name = IFNULL(p_name, '') WHERE Id = p_id;
    SELECT v AS ReturnValue;
END$$

-- Deletes the listed nodes, every node below them, and the parameters of all of these.
CREATE PROCEDURE SP_Dalnetec_Server_DeleteByIds(IN p_ids LONGTEXT)
BEGIN
    DECLARE v INT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; DROP TEMPORARY TABLE IF EXISTS tmp_ServerDelete; RESIGNAL; END;
    DROP TEMPORARY TABLE IF EXISTS tmp_ServerDelete;
    CREATE TEMPORARY TABLE tmp_ServerDelete (Id CHAR(36) NOT NULL PRIMARY KEY);
    INSERT IGNORE INTO tmp_ServerDelete (Id)
    WITH RECURSIVE d AS (
        SELECT Id FROM [Server] WHERE FIND_IN_SET(Id, p_ids) > 0
        UNION
        SELECT s.Id FROM [Server] s JOIN d ON s.ParentId = d.Id
    )
    SELECT Id FROM d;
    START TRANSACTION;
    DELETE FROM [ServerParameter] WHERE ServerId IN (SELECT Id FROM tmp_ServerDelete);
    DELETE FROM [Server] WHERE Id IN (SELECT Id FROM tmp_ServerDelete);
    SET v = ROW_COUNT();
    COMMIT;
    DROP TEMPORARY TABLE tmp_ServerDelete;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_Server_SetOrderByIds(IN p_ids LONGTEXT)
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [Server] WHERE FIND_IN_SET(Id, p_ids) > 0;
    UPDATE [Server] SET [Order] = FIND_IN_SET(Id, p_ids) WHERE FIND_IN_SET(Id, p_ids) > 0;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_Server_GetById(IN p_id CHAR(36))
BEGIN
    SELECT * FROM [Server] WHERE Id = p_id;
END$$

-- The listed nodes only, in the order of the list.
CREATE PROCEDURE SP_Dalnetec_Server_GetByIds(IN p_ids LONGTEXT)
BEGIN
    SELECT * FROM [Server] WHERE FIND_IN_SET(Id, p_ids) > 0 ORDER BY FIND_IN_SET(Id, p_ids);
END$$

-- The listed nodes with all their ancestors (so the flat list roots at the top level) and all their
-- descendants (a listed group stands for everything below it); each node once, in pre-order.
CREATE PROCEDURE SP_Dalnetec_Server_GetWholeTreeByIds(IN p_ids LONGTEXT)
BEGIN
    WITH RECURSIVE
    up AS (
        SELECT Id, ParentId FROM [Server] WHERE FIND_IN_SET(Id, p_ids) > 0
        UNION
        SELECT s.Id, s.ParentId FROM [Server] s JOIN up ON s.Id = up.ParentId
    ),
    down AS (
        SELECT Id FROM [Server] WHERE FIND_IN_SET(Id, p_ids) > 0
        UNION
        SELECT s.Id FROM [Server] s JOIN down ON s.ParentId = down.Id
    ),
    tree AS (
        SELECT s.Id, CAST(CONCAT(LPAD(s.[Order], 11, '0'), s.Id) AS VARCHAR(4000)) AS SortPath
        FROM [Server] s WHERE NOT EXISTS (SELECT 1 FROM [Server] p WHERE p.Id = s.ParentId)
        UNION ALL
        SELECT s.Id, CONCAT(tree.SortPath, '/', LPAD(s.[Order], 11, '0'), s.Id)
        FROM [Server] s JOIN tree ON s.ParentId = tree.Id
    )
    SELECT s.Id, s.ParentId, s.IsGroup, s.Name, s.[Order], s.CreateDate
    FROM [Server] s JOIN tree ON tree.Id = s.Id
    WHERE s.Id IN (SELECT Id FROM up UNION SELECT Id FROM down)
    ORDER BY tree.SortPath;
END$$

-- All groups below the parent, at every level (servers are leaves, so only groups hold groups).
CREATE PROCEDURE SP_Dalnetec_Server_GetAllGroupsByParentId(IN p_parentId CHAR(36))
BEGIN
    WITH RECURSIVE tree AS (
        SELECT s.Id, CAST(CONCAT(LPAD(s.[Order], 11, '0'), s.Id) AS VARCHAR(4000)) AS SortPath
        FROM [Server] s WHERE s.ParentId = p_parentId AND s.IsGroup = 1
        UNION ALL
        SELECT s.Id, CONCAT(tree.SortPath, '/', LPAD(s.[Order], 11, '0'), s.Id)
        FROM [Server] s JOIN tree ON s.ParentId = tree.Id
        WHERE s.IsGroup = 1
    )
    SELECT s.Id, s.ParentId, s.IsGroup, s.Name, s.[Order], s.CreateDate
    FROM [Server] s JOIN tree ON tree.Id = s.Id
    ORDER BY tree.SortPath;
END$$

-- All groups and servers below the parent, at every level (the empty Guid: the whole tree).
CREATE PROCEDURE SP_Dalnetec_Server_GetAllGroupsAndServersByParentId(IN p_parentId CHAR(36))
BEGIN
    WITH RECURSIVE tree AS (
        SELECT s.Id, CAST(CONCAT(LPAD(s.[Order], 11, '0'), s.Id) AS VARCHAR(4000)) AS SortPath
        FROM [Server] s WHERE s.ParentId = p_parentId
        UNION ALL
        SELECT s.Id, CONCAT(tree.SortPath, '/', LPAD(s.[Order], 11, '0'), s.Id)
        FROM [Server] s JOIN tree ON s.ParentId = tree.Id
    )
    SELECT s.Id, s.ParentId, s.IsGroup, s.Name, s.[Order], s.CreateDate
    FROM [Server] s JOIN tree ON tree.Id = s.Id
    ORDER BY tree.SortPath;
END$$

-- Direct children of the parent only (lazy tree loading, ViewOrder).
CREATE PROCEDURE SP_Dalnetec_Server_GetDirectGroupsAndServersByParentId(IN p_parentId CHAR(36))
BEGIN
    SELECT * FROM [Server] WHERE ParentId = p_parentId ORDER BY [Order], CreateDate;
END$$

-- ===================================================================== System

CREATE PROCEDURE SP_Dalnetec_System_Add(IN p_name VARCHAR(100), IN p_description VARCHAR(500))
BEGIN
    DECLARE v_order INT;
    DECLARE v INT;
    SELECT IFNULL(MAX([Order]), 0) + 1 INTO v_order FROM [System];
    INSERT INTO [System] (Id, Name, Description, [Order], CreateDate)
    VALUES (UUID(), IFNULL(p_name, ''), IFNULL(p_description, ''), v_order, NOW(3));
    SET v = ROW_COUNT();
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_System_EditById(IN p_id CHAR(36), IN p_name VARCHAR(100), IN p_description VARCHAR(500))
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [System] WHERE Id = p_id;
    UPDATE [System] SET Name = IFNULL(p_name, ''), Description = IFNULL(p_description, '') WHERE Id = p_id;
    SELECT v AS ReturnValue;
END$$

-- Deletes the systems and everything of theirs: permission groups and items, roles and their user
-- mappings, and the per-user rows (permissions, temporary permissions, login limits and states).
-- Operation logs stay.
CREATE PROCEDURE SP_Dalnetec_System_DeleteByIds(IN p_ids LONGTEXT)
BEGIN
    DECLARE v INT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;
    START TRANSACTION;
    DELETE FROM [PermissionItem] WHERE PermissionGroupId IN
        (SELECT Id FROM [PermissionGroup] WHERE FIND_IN_SET(SystemId, p_ids) > 0);
    DELETE FROM [PermissionGroup] WHERE FIND_IN_SET(SystemId, p_ids) > 0;
    DELETE FROM [UserRoleMapping] WHERE RoleId IN (SELECT Id FROM [Role] WHERE FIND_IN_SET(SystemId, p_ids) > 0);
    DELETE FROM [Role] WHERE FIND_IN_SET(SystemId, p_ids) > 0;
    DELETE FROM [UserPermission] WHERE FIND_IN_SET(SystemId, p_ids) > 0;
    DELETE FROM [UserTempPermission] WHERE FIND_IN_SET(SystemId, p_ids) > 0;
    DELETE FROM [LoginLimit] WHERE FIND_IN_SET(SystemId, p_ids) > 0;
    DELETE FROM [LoginState] WHERE FIND_IN_SET(SystemId, p_ids) > 0;
    DELETE FROM [System] WHERE FIND_IN_SET(Id, p_ids) > 0;
    SET v = ROW_COUNT();
    COMMIT;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_System_SetOrderByIds(IN p_ids LONGTEXT)
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [System] WHERE FIND_IN_SET(Id, p_ids) > 0;
    UPDATE [System] SET [Order] = FIND_IN_SET(Id, p_ids) WHERE FIND_IN_SET(Id, p_ids) > 0;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_System_GetById(IN p_id CHAR(36))
BEGIN
    SELECT * FROM [System] WHERE Id = p_id;
END$$

CREATE PROCEDURE SP_Dalnetec_System_GetAll()
BEGIN
    SELECT * FROM [System] ORDER BY [Order], CreateDate;
END$$

-- ===================================================================== UserPermission

CREATE PROCEDURE SP_Dalnetec_UserPermission_AddOrEditByUserIdAndSystemId(
    IN p_userId CHAR(36), IN p_systemId CHAR(36), IN p_permissionJsonData LONGTEXT)
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [UserPermission] WHERE UserId = p_userId AND SystemId = p_systemId;
    IF v > 0 THEN
        UPDATE [UserPermission] SET PermissionJsonData = IFNULL(p_permissionJsonData, '')
        WHERE UserId = p_userId AND SystemId = p_systemId;
    ELSE
        INSERT INTO [UserPermission] (UserId, SystemId, PermissionJsonData, CreateDate)
        VALUES (p_userId, p_systemId, IFNULL(p_permissionJsonData, ''), NOW(3));
        SET v = ROW_COUNT();
    END IF;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_UserPermission_GetByUserIdAndSystemId(IN p_userId CHAR(36), IN p_systemId CHAR(36))
BEGIN
    SELECT * FROM [UserPermission] WHERE UserId = p_userId AND SystemId = p_systemId;
END$$

-- ===================================================================== User

-- UserName is unique (case-insensitive): a duplicate raises an error (the caller reports failure).
CREATE PROCEDURE SP_Dalnetec_User_Add(
    IN p_userName VARCHAR(50), IN p_password VARCHAR(128), IN p_passwordSalt VARCHAR(128),
    IN p_gender TINYINT UNSIGNED, IN p_realName VARCHAR(50), IN p_email VARCHAR(100), IN p_mobile VARCHAR(50),
    IN p_status TINYINT UNSIGNED)
BEGIN
    DECLARE v INT;
    INSERT INTO [User] (Id, UserName, [Password], PasswordSalt, Gender, RealName, Email, Mobile, Status, CreateDate)
    VALUES (UUID(), p_userName, IFNULL(p_password, ''), IFNULL(p_passwordSalt, ''), p_gender,
        IFNULL(p_realName, ''), IFNULL(p_email, ''), IFNULL(p_mobile, ''), p_status, NOW(3));
    SET v = ROW_COUNT();
    SELECT v AS ReturnValue;
END$$

-- Everything but UserName (the caller passes the stored hash and salt when the password stays).
CREATE PROCEDURE SP_Dalnetec_User_EditById(
    IN p_id CHAR(36), IN p_password VARCHAR(128), IN p_passwordSalt VARCHAR(128), IN p_gender TINYINT UNSIGNED,
    IN p_realName VARCHAR(50), IN p_email VARCHAR(100), IN p_mobile VARCHAR(50), IN p_status TINYINT UNSIGNED)
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [User] WHERE Id = p_id;
    UPDATE [User] SET [Password] = IFNULL(p_password, ''), PasswordSalt = IFNULL(p_passwordSalt, ''),
        Gender = p_gender, RealName = IFNULL(p_realName, ''), Email = IFNULL(p_email, ''),
        Mobile = IFNULL(p_mobile, ''), Status = p_status
    WHERE Id = p_id;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_User_EditPasswordByUserName(
    IN p_userName VARCHAR(50), IN p_password VARCHAR(128), IN p_passwordSalt VARCHAR(128))
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [User] WHERE UserName = p_userName;
    UPDATE [User] SET [Password] = IFNULL(p_password, ''), PasswordSalt = IFNULL(p_passwordSalt, '')
    WHERE UserName = p_userName;
    SELECT v AS ReturnValue;
END$$

-- Deletes the users with their role mappings and per-system rows. Operation logs stay (they keep
-- the user name).
CREATE PROCEDURE SP_Dalnetec_User_DeleteByIds(IN p_ids LONGTEXT)
BEGIN
    DECLARE v INT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;
    START TRANSACTION;
    DELETE FROM [UserRoleMapping] WHERE FIND_IN_SET(UserId, p_ids) > 0;
    DELETE FROM [UserPermission] WHERE FIND_IN_SET(UserId, p_ids) > 0;
    DELETE FROM [UserTempPermission] WHERE FIND_IN_SET(UserId, p_ids) > 0;
    DELETE FROM [LoginLimit] WHERE FIND_IN_SET(UserId, p_ids) > 0;
    DELETE FROM [LoginState] WHERE FIND_IN_SET(UserId, p_ids) > 0;
    DELETE FROM [User] WHERE FIND_IN_SET(Id, p_ids) > 0;
    SET v = ROW_COUNT();
    COMMIT;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_User_SetStatusByIds(IN p_ids LONGTEXT, IN p_status TINYINT UNSIGNED)
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [User] WHERE FIND_IN_SET(Id, p_ids) > 0;
    UPDATE [User] SET Status = p_status WHERE FIND_IN_SET(Id, p_ids) > 0;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_User_GetById(IN p_id CHAR(36))
BEGIN
    SELECT * FROM [User] WHERE Id = p_id;
END$$

-- Case-insensitive (the login passes the name as typed; users are stored lower-case).
CREATE PROCEDURE SP_Dalnetec_User_GetByUserName(IN p_userName VARCHAR(50))
BEGIN
    SELECT * FROM [User] WHERE UserName = p_userName;
END$$

-- ===================================================================== UserRoleMapping

-- Adding an existing pair succeeds and leaves one row.
CREATE PROCEDURE SP_Dalnetec_UserRoleMapping_Add(IN p_userId CHAR(36), IN p_roleId CHAR(36))
BEGIN
    DECLARE v INT;
    INSERT IGNORE INTO [UserRoleMapping] (UserId, RoleId) VALUES (p_userId, p_roleId);
    SELECT COUNT(*) INTO v FROM [UserRoleMapping] WHERE UserId = p_userId AND RoleId = p_roleId;
    SELECT v AS ReturnValue;
END$$

-- Deleting a missing pair returns 0.
CREATE PROCEDURE SP_Dalnetec_UserRoleMapping_DeleteByUserIdAndRoleId(IN p_userId CHAR(36), IN p_roleId CHAR(36))
BEGIN
    DECLARE v INT;
    DELETE FROM [UserRoleMapping] WHERE UserId = p_userId AND RoleId = p_roleId;
    SET v = ROW_COUNT();
    SELECT v AS ReturnValue;
END$$

-- ===================================================================== UserTempPermission

CREATE PROCEDURE SP_Dalnetec_UserTempPermission_AddOrEditByUserIdAndSystemId(
    IN p_userId CHAR(36), IN p_systemId CHAR(36), IN p_permissionJsonData LONGTEXT, IN p_enabled TINYINT(1),
    IN p_beginDate DATETIME, IN p_endDate DATETIME)
BEGIN
    DECLARE v INT;
    SELECT COUNT(*) INTO v FROM [UserTempPermission] WHERE UserId = p_userId AND SystemId = p_systemId;
    IF v > 0 THEN
        UPDATE [UserTempPermission] SET PermissionJsonData = IFNULL(p_permissionJsonData, ''),
            Enabled = p_enabled, BeginDate = p_beginDate, EndDate = p_endDate
        WHERE UserId = p_userId AND SystemId = p_systemId;
    ELSE
        INSERT INTO [UserTempPermission] (UserId, SystemId, PermissionJsonData, Enabled, BeginDate, EndDate, CreateDate)
        VALUES (p_userId, p_systemId, IFNULL(p_permissionJsonData, ''), p_enabled, p_beginDate, p_endDate, NOW(3));
        SET v = ROW_COUNT();
    END IF;
    SELECT v AS ReturnValue;
END$$

CREATE PROCEDURE SP_Dalnetec_UserTempPermission_GetByUserIdAndSystemId(IN p_userId CHAR(36), IN p_systemId CHAR(36))
BEGIN
    SELECT * FROM [UserTempPermission] WHERE UserId = p_userId AND SystemId = p_systemId;
END$$

DELIMITER ;
