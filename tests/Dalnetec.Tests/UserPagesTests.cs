/*
 * Exercises the user pages over HTTP as the seeded admin and checks each change both in the page
 * replies and through the user API login. One test takes a user through creation, editing, a
 * password change, disabling and deletion. The other grants a role, permissions, a temporary
 * permission and a login limit for one system, then checks what the API login returns. Both tests
 * end by polling the operation log, which is written asynchronously, for entries about the user.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Dalnetec.Zenvivo;
using Xunit;
using static Dalnetec.Tests.ProviderTests;

namespace Dalnetec.Tests
{
    /// <summary>
    /// 用户管理、用户在各系统的访问权与操作日志的页面（以种子管理员经 HTTP 操作）
    /// </summary>
    public class UserPagesTests
    {
        /// <summary>
        /// This is the form value for systemId on the role pages and the per-system user pages.
        /// </summary>
        static readonly string Sys = Site.DalnetecSystemId.ToString();

        /// <summary>
        /// Sends fixed gender and status values with empty optional fields, and returns the reply
        /// body that holds the success or validation message.
        /// </summary>
        static string Add(Site site, string userName, string password)
        {
            return site.Post("/User/Add", "userName", userName, "password", password, "passwordConfirm", password,
                "gender", "Male", "realName", "", "email", "", "mobile", "", "status", "Natural");
        }

        /// <summary>
        /// The new password pair may be left empty, which the first test shows keeps the old
        /// password working.
        /// </summary>
        static string Edit(Site site, string id, string newPassword, string newPasswordConfirm, string realName)
        {
            return site.Post("/User/Edit", "id", id, "newPassword", newPassword, "newPasswordConfirm", newPasswordConfirm,
                "gender", "Female", "realName", realName, "email", "", "mobile", "", "status", "Natural");
        }

        /// <summary>用户列表按用户名筛选出的唯一一行的 Id</summary>
        static string UserId(Site site, string userName)
        {
            // Takes the id from each View link on the filtered list, and Assert.Single fails
            // unless exactly one link is found.
            var ids = Regex.Matches(site.Get("/User/List?userName=" + userName), @"/User/View\?id=([0-9a-f-]{36})");
            Assert.Single(ids);
            return ids[0].Groups[1].Value;
        }

        /// <summary>日志异步写入：等到筛选出的页面含有全部期望的文字</summary>
        static string WaitForLog(Site site, string query, params string[] texts)
        {
            string html = null;
            // Checks up to 50 times. The sleep in the step part runs only after a failed check, so
            // the wait is about 10 seconds (50 × 200 ms). The last page is returned even if texts
            // are missing, so the caller's asserts report the failure.
            for (int i = 0; i < 50; i++, Thread.Sleep(200))
            {
                html = site.Get("/OperationLog/List?" + query);
                // Every text must appear on the same page before the loop stops.
                if (texts.All(html.Contains)) break;
            }
            return html;
        }

        [Fact]
        public void UserIsAddedEditedListedDisabledAndDeletedAndTheLogListsIt()
        {
            var admin = Site.SignIn("admin", "admin123");
            string name = "pu" + NewId();
            // 'a-b' breaks the user name rule only because of the hyphen, and 'p w' fails only
            // because of the space.
            Assert.Contains("用户只能由3-18个字母、数字或下划线组成！", Add(admin, "a-b", "pw1"));
            Assert.Contains("密码不能包含空格符号！", Add(admin, name, "p w"));
            Assert.Contains("新增成功！", Add(admin, name, "pw1"));
            // The upper-cased name still counts as existing, so the duplicate check ignores case.
            Assert.Contains("用户已存在！", Add(admin, name.ToUpper(), "pw1"));
            string id = UserId(admin, name);

            Assert.Contains("两次新密码不一致！", Edit(admin, id, "pw2", "pw3", "x"));
            Assert.Contains("编辑成功！", Edit(admin, id, "", "", "Real One"));
            Assert.Contains("Real One", admin.Get("/User/View?id=" + id));
            Assert.NotNull(Site.ApiLogin(name, "pw1"));
            Assert.Contains("编辑成功！", Edit(admin, id, "pw2", "pw2", "Real One"));
            // After the change the old password must fail and the new one must succeed.
            Assert.Null(Site.ApiLogin(name, "pw1"));
            Assert.NotNull(Site.ApiLogin(name, "pw2"));

            Assert.Contains("\"result\":1", admin.Post("/User/SetStatus", "ids", id, "status", "Disabled"));
            Assert.Contains("<td>禁用</td>", admin.Get("/User/List?status=Disabled&userName=" + name));
            // A disabled user is refused even with the right password, and the refusal text stays
            // on the channel context.
            Assert.Null(Site.ApiLogin(name, "pw2"));
            Assert.Equal("用户已被禁用。", DalnetecChannelContext.Current.ReturnMessage);

            Assert.Contains("\"result\":1", admin.Post("/User/Delete", "ids", id));
            Assert.DoesNotContain(id, admin.Get("/User/List?userName=" + name));

            // The test expects add and edit entries to be found by user name and status and delete
            // entries by id, so the two filters differ.
            string log = WaitForLog(admin, "userName=admin&content=" + name, "新增用户", "编辑用户");
            Assert.Contains("新增用户", log);
            Assert.Contains("编辑用户", log);
            log = WaitForLog(admin, "content=" + id, "设置用户状态", "删除用户");
            Assert.Contains("设置用户状态", log);
            Assert.Contains("删除用户", log);
        }

        [Fact]
        public void AccessPerSystemIsSavedAndSeenByTheUserApiLogin()
        {
            var admin = Site.SignIn("admin", "admin123");
            string name = "pa" + NewId(), role = "role" + NewId();
            Assert.Contains("新增成功！", Add(admin, name, "pw1"));
            string id = UserId(admin, name);
            Assert.Contains("新增成功！", admin.Post("/Role/Add", "systemId", Sys, "name", role, "description", ""));
            // If the option is missing, the match fails and roleId becomes an empty string.
            string roleId = Regex.Match(admin.Get("/User/EditRole?userId=" + id + "&systemId=" + Sys),
                "<option value=\"([0-9a-f-]{36})\">" + role + "</option>").Groups[1].Value;
            // The try lets the finally block delete the role and the user even when an assert
            // fails.
            try
            {
                // 没有 view_user 的用户
                var user = Site.SignIn(name, "pw1");
                Assert.Contains("没有权限！", user.Get("/User/List"));
                // View replies with the bare message as its whole body, so Equal is used here
                // instead of Contains.
                Assert.Equal("没有权限！", user.Get("/User/View?id=" + id));
                Assert.Contains("没有权限！", user.Post("/User/EditPermission", "userId", id, "systemId", Sys, "view_user", "true"));

                string today = DateTime.Today.ToString("yyyy-MM-dd"), rdm = Site.RdmSystemId.ToString();
                Assert.Contains("保存成功！", admin.Post("/User/EditRole", "userId", id, "systemId", Sys, "roleIds", roleId));
                Assert.Contains("编辑成功！", admin.Post("/User/EditPermission", "userId", id, "systemId", Sys,
                    "view_user", "true", "manage_role_scope", rdm));
                // An end date of yesterday with a begin date of today is rejected. The next post
                // uses today for both dates and is accepted.
                Assert.Contains("结束时间必须大于或等于开始时间！", admin.Post("/User/EditTempPermission", "userId", id, "systemId", Sys,
                    "enabled", "true", "beginDate", today, "endDate", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd")));
                Assert.Contains("编辑成功！", admin.Post("/User/EditTempPermission", "userId", id, "systemId", Sys,
                    "enabled", "true", "beginDate", today, "endDate", today, "view_operationlog", "true"));
                Assert.Contains("name=\"view_user\" value=\"true\" checked", admin.Get("/User/EditPermission?userId=" + id + "&systemId=" + Sys));

                var logined = Site.ApiLogin(name, "pw1");
                // The login must report exactly the one assigned role and the permission values as
                // strings: 'true' for the granted flags, including the temporary one covering
                // today, 'false' for one never granted, and the RDM id for the scope.
                Assert.Equal(roleId, logined.Roles.Single().Id.ToString());
                Assert.Equal("true", logined.Permissions["view_user"].Value);
                Assert.Equal("true", logined.Permissions["view_operationlog"].Value);
                Assert.Equal("false", logined.Permissions["add_user"].Value);
                Assert.Equal(rdm, logined.Permissions["manage_role_scope"].Value);
                Assert.Contains(id, Site.SignIn(name, "pw1").Get("/User/List?userName=" + name));

                Assert.Contains("请输入允许登录的IP集！", admin.Post("/User/EditLoginLimit", "userId", id, "systemId", Sys,
                    "loginEnabled", "true", "ipLimited", "true", "allowedIpSet", ""));
                Assert.Contains("编辑成功！", admin.Post("/User/EditLoginLimit", "userId", id, "systemId", Sys,
                    "loginEnabled", "true", "ipLimited", "true", "allowedIpSet", "10.0.0.1|10.0.0.2",
                    "allowedBeginTimeOfDay", "00:00:00", "allowedEndTimeOfDay", "23:59:59"));
                Assert.Null(Site.ApiLogin(name, "pw1"));
                Assert.Equal("IP(127.0.0.1)不在允许的登录IP范围。", DalnetecChannelContext.Current.ReturnMessage);

                string log = WaitForLog(admin, "systemId=" + Sys + "&content=" + id, "编辑用户角色", "编辑用户权限", "编辑用户临时权限", "编辑登录限制");
                Assert.Contains("编辑用户角色", log);
                Assert.Contains("编辑用户权限", log);
                Assert.Contains("编辑用户临时权限", log);
                Assert.Contains("编辑登录限制", log);
            }
            finally
            {
                // Cleanup results are not checked, so an assert that failed inside the try is
                // still the one reported.
                admin.Post("/Role/Delete", "ids", roleId);
                admin.Post("/User/Delete", "ids", id);
            }
        }
    }
}
