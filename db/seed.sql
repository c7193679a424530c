-- Dalnetec seed data (DESIGN.md 4.8). Load after schema.sql and procedures.sql, in sql_mode='MSSQL'.
--  * system Dalnetec (this application) and system RDM (ServiceContext.RDM_SystemId; ApiMode serves its
--    remote_login_server_scope tree from the server table);
--  * permission groups and items for every code the pages check: CheckBox (DisplayStyle 0), and the scope
--    items as TreeView (3) whose JsonDataUrl is the site-relative 'Api/GetPermissionControlJsonData'
--    (PermissionUtils resolves it against the application root and appends ?systemId=&permissionCode=);
--  * user admin / password admin123 (Password = upper-case hex SHA1 of UTF-8 (password + salt), as
--    UserApiService checks it; the first login re-salts it), whose user permission row for Dalnetec
--    grants every Dalnetec item: CheckBox "true", TreeView scopes the empty Guid (= all systems).
USE dbo;

INSERT INTO [System] ([Id], [Name], [Description], [Order], [CreateDate]) VALUES
    ('1806e0e0-1984-4a84-b409-b0f1f8ddf0fe', 'Dalnetec', '主数据管理系统', 1, NOW(3)),
    ('43cf750f-bf55-415f-926d-72639fae3953', 'RDM', '远程登录服务器的系统', 2, NOW(3));

INSERT INTO [PermissionGroup] ([Id], [SystemId], [Name], [Order], [CreateDate]) VALUES
    ('79c8c292-6b94-45b5-b498-82321e35049e', '1806e0e0-1984-4a84-b409-b0f1f8ddf0fe', '用户管理', 1, NOW(3)),
    ('83d8e92d-f2ad-4c0e-a683-acdf2060d7c4', '1806e0e0-1984-4a84-b409-b0f1f8ddf0fe', '角色管理', 2, NOW(3)),
    ('a30354ef-398b-4edf-a326-3c49440a9a11', '1806e0e0-1984-4a84-b409-b0f1f8ddf0fe', '权限管理', 3, NOW(3)),
    ('3f0279a1-abe7-420e-89e0-b9583a589e65', '1806e0e0-1984-4a84-b409-b0f1f8ddf0fe', '系统管理', 4, NOW(3)),
    ('616273cd-d6a1-4e4f-8ca4-c608ef605abf', '1806e0e0-1984-4a84-b409-b0f1f8ddf0fe', '服务器管理', 5, NOW(3)),
    ('670c22f0-5c9c-40ad-968a-fe5e7d671459', '1806e0e0-1984-4a84-b409-b0f1f8ddf0fe', '操作日志', 6, NOW(3)),
    ('65feb06c-dac1-438d-8e19-08e532ae8f10', '43cf750f-bf55-415f-926d-72639fae3953', '远程登录', 1, NOW(3));

INSERT INTO [PermissionItem] ([Id], [PermissionGroupId], [Code], [DisplayName], [DisplayStyle], [JsonDataUrl], [JsonDataConst], [Order], [CreateDate]) VALUES
    ('eb7a7995-9588-432d-8242-aadbc8f429a4', '79c8c292-6b94-45b5-b498-82321e35049e', 'view_user', '查看用户', 0, '', '', 1, NOW(3)),
    ('515c6123-6c88-4537-bcf3-bd58da60fb1c', '79c8c292-6b94-45b5-b498-82321e35049e', 'add_user', '新增用户', 0, '', '', 2, NOW(3)),
    ('88718c96-6f3d-48f7-b4b1-b64633be40f5', '79c8c292-6b94-45b5-b498-82321e35049e', 'edit_user', '编辑用户', 0, '', '', 3, NOW(3)),
    ('5b08acc2-13a5-4f07-9a1b-195060c40eb7', '79c8c292-6b94-45b5-b498-82321e35049e', 'delete_user', '删除用户', 0, '', '', 4, NOW(3)),
    ('4a894db7-e48f-42b9-aa5d-670af9a3638e', '79c8c292-6b94-45b5-b498-82321e35049e', 'edit_user_loginlimit', '编辑用户登录限制', 0, '', '', 5, NOW(3)),
    ('82b9bfbc-91ba-4257-9abe-22cad37b17c6', '79c8c292-6b94-45b5-b498-82321e35049e', 'edit_user_role', '编辑用户角色', 0, '', '', 6, NOW(3)),
    ('a5240b60-20d0-429c-8cf1-97f45625871b', '79c8c292-6b94-45b5-b498-82321e35049e', 'edit_user_permission', '编辑用户权限', 0, '', '', 7, NOW(3)),
    ('400cb70f-964e-43c0-b4a3-165de1ab3e01', '79c8c292-6b94-45b5-b498-82321e35049e', 'edit_user_temppermission', '编辑用户临时权限', 0, '', '', 8, NOW(3)),
    ('b039ee16-9646-4718-8f3d-9a4de6cf02bb', '83d8e92d-f2ad-4c0e-a683-acdf2060d7c4', 'view_role', '查看角色', 0, '', '', 1, NOW(3)),
    ('e085b021-e0d4-4f2b-935a-b03d8de49eb1', '83d8e92d-f2ad-4c0e-a683-acdf2060d7c4', 'add_role', '新增角色', 0, '', '', 2, NOW(3)),
    ('428474c1-5e9e-4ba7-a6a8-6bd5a7550d23', '83d8e92d-f2ad-4c0e-a683-acdf2060d7c4', 'edit_role', '编辑角色', 0, '', '', 3, NOW(3)),
    ('94a2de50-ff54-4939-a9d6-bd800bc49874', '83d8e92d-f2ad-4c0e-a683-acdf2060d7c4', 'edit_role_permission', '编辑角色权限', 0, '', '', 4, NOW(3)),
    ('764ae4d4-359e-4d02-9cb2-5c12903c3ad2', '83d8e92d-f2ad-4c0e-a683-acdf2060d7c4', 'delete_role', '删除角色', 0, '', '', 5, NOW(3)),
    ('79fdda8f-d41f-425b-959b-a1690ce64264', '83d8e92d-f2ad-4c0e-a683-acdf2060d7c4', 'order_role', '角色排序', 0, '', '', 6, NOW(3)),
    ('167dd41a-347a-4e47-8e5a-c63a43514e2e', '83d8e92d-f2ad-4c0e-a683-acdf2060d7c4', 'manage_role_scope', '可管理角色的系统', 3, 'Api/GetPermissionControlJsonData', '', 7, NOW(3)),
    ('67c8765c-5781-4ce8-98f0-1733d942b204', 'a30354ef-398b-4edf-a326-3c49440a9a11', 'view_permission', '查看权限', 0, '', '', 1, NOW(3)),
    ('a37f115c-6a44-43cc-8df2-d1aff1067dbd', 'a30354ef-398b-4edf-a326-3c49440a9a11', 'add_permissiongroup', '新增权限组', 0, '', '', 2, NOW(3)),
    ('a22fa1f7-2560-4b2f-8a7c-e6e5f89c8d33', 'a30354ef-398b-4edf-a326-3c49440a9a11', 'add_permissionitem', '新增权限项', 0, '', '', 3, NOW(3)),
    ('5043796d-4061-4823-9b39-320448410fe3', 'a30354ef-398b-4edf-a326-3c49440a9a11', 'edit_permissiongroup', '编辑权限组', 0, '', '', 4, NOW(3)),
    ('1098d6a9-0494-4815-8587-18296e887807', 'a30354ef-398b-4edf-a326-3c49440a9a11', 'edit_permissionitem', '编辑权限项', 0, '', '', 5, NOW(3)),
    ('9b19cdec-60c9-4347-ba38-b767352e4941', 'a30354ef-398b-4edf-a326-3c49440a9a11', 'delete_permissiongroup', '删除权限组', 0, '', '', 6, NOW(3)),
    ('8935b28f-afb5-454b-b80b-86486a2a1812', 'a30354ef-398b-4edf-a326-3c49440a9a11', 'delete_permissionitem', '删除权限项', 0, '', '', 7, NOW(3)),
    ('17cde531-518b-48ab-af8d-8e8e32474e22', 'a30354ef-398b-4edf-a326-3c49440a9a11', 'order_permissiongroup', '权限组和权限项排序', 0, '', '', 8, NOW(3)),
    ('cfc2ffe4-ed22-41f1-ad33-ce50dcfe4bcc', 'a30354ef-398b-4edf-a326-3c49440a9a11', 'manage_permission_scope', '可管理权限的系统', 3, 'Api/GetPermissionControlJsonData', '', 9, NOW(3)),
    ('c10c2788-a8e1-4980-86f6-d2e1c91d6da3', '3f0279a1-abe7-420e-89e0-b9583a589e65', 'view_system', '查看系统', 0, '', '', 1, NOW(3)),
    ('d703d5b0-62c4-4228-9e5d-4d25c8ec9feb', '3f0279a1-abe7-420e-89e0-b9583a589e65', 'add_system', '新增系统', 0, '', '', 2, NOW(3)),
    ('c8bd8770-d23a-42d9-bd31-09bf6bd33d83', '3f0279a1-abe7-420e-89e0-b9583a589e65', 'edit_system', '编辑系统', 0, '', '', 3, NOW(3)),
    ('26b8e5ba-2d10-49f2-a2f5-6763d5236ac1', '3f0279a1-abe7-420e-89e0-b9583a589e65', 'delete_system', '删除系统', 0, '', '', 4, NOW(3)),
    ('fd39265b-b32e-4ea1-9439-f75f10c01d5d', '3f0279a1-abe7-420e-89e0-b9583a589e65', 'order_system', '系统排序', 0, '', '', 5, NOW(3)),
    ('bb9d2ebe-f476-492f-80fc-275e69b5220d', '616273cd-d6a1-4e4f-8ca4-c608ef605abf', 'view_server', '查看服务器', 0, '', '', 1, NOW(3)),
    ('2f62323b-3622-4fad-82d1-4e0a57e101e1', '616273cd-d6a1-4e4f-8ca4-c608ef605abf', 'add_server', '新增服务器', 0, '', '', 2, NOW(3)),
    ('2e3d6a63-40ed-467e-8564-f1dc632417c4', '616273cd-d6a1-4e4f-8ca4-c608ef605abf', 'edit_server', '编辑服务器', 0, '', '', 3, NOW(3)),
    ('9713b936-62cb-4300-ba5f-9ccdad9a6f2d', '616273cd-d6a1-4e4f-8ca4-c608ef605abf', 'delete_server', '删除服务器', 0, '', '', 4, NOW(3)),
    ('9e8c1878-d546-4ac5-a48f-cff28cc334f4', '616273cd-d6a1-4e4f-8ca4-c608ef605abf', 'order_server', '服务器排序', 0, '', '', 5, NOW(3)),
    ('52bd78ee-9ff2-4d16-b697-99bacbebb741', '616273cd-d6a1-4e4f-8ca4-c608ef605abf', 'manage_server_parameter', '管理服务器参数', 0, '', '', 6, NOW(3)),
    ('ef5ead0b-e38a-45e0-8c64-498c8ee93884', '670c22f0-5c9c-40ad-968a-fe5e7d671459', 'view_operationlog', '查看操作日志', 0, '', '', 1, NOW(3)),
    ('4d0d21a3-710e-4c3f-9654-e963457642bd', '65feb06c-dac1-438d-8e19-08e532ae8f10', 'remote_login_server_scope', '可远程登录的服务器', 3, 'Api/GetPermissionControlJsonData', '', 1, NOW(3));

SET @adminSalt = '5A1F0C3E9B7D4A6E8C2B1D0F3E5A7C9B';
INSERT INTO [User] ([Id], [UserName], [Password], [PasswordSalt], [Gender], [RealName], [Email], [Mobile], [Status], [CreateDate])
VALUES ('f230b77b-1c4d-4493-a298-2e5b770e5f35', 'admin', UPPER(SHA1(CONCAT('admin123', @adminSalt))), @adminSalt,
    1, '管理员', 'admin@example.com', '', 0, NOW(3));

-- {"view_user":{"Code":"view_user","DisplayName":"查看用户","DisplayStyle":0,"Value":"true"}, ...}
INSERT INTO [UserPermission] ([UserId], [SystemId], [PermissionJsonData], [CreateDate])
SELECT 'f230b77b-1c4d-4493-a298-2e5b770e5f35', g.[SystemId],
    JSON_OBJECTAGG(i.[Code], JSON_OBJECT('Code', i.[Code], 'DisplayName', i.[DisplayName], 'DisplayStyle', i.[DisplayStyle],
        'Value', CASE WHEN i.[DisplayStyle] = 3 THEN '00000000-0000-0000-0000-000000000000' ELSE 'true' END)),
    NOW(3)
FROM [PermissionItem] i JOIN [PermissionGroup] g ON g.[Id] = i.[PermissionGroupId]
WHERE g.[SystemId] = '1806e0e0-1984-4a84-b409-b0f1f8ddf0fe'
GROUP BY g.[SystemId];
