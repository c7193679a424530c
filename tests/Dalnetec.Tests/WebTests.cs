/*
 * Checks site behaviour through Site: the picture code on login, the signed-in home pages, the
 * language switch and logout, changing one's own password, signed-out and unknown requests, and
 * the permission scope trees. Each test starts from its own Site, so cookies from one test never
 * reach another. Users and server groups that the test needs as data are created through
 * ProviderTests helpers or data providers rather than through pages.
 */
using System;
using System.Linq;
using Dalnetec.Data;
using Dalnetec.IDataProvider;
using Xunit;
using static Dalnetec.Tests.ProviderTests;

namespace Dalnetec.Tests
{
    public class WebTests
    {
        [Fact]
        public void LoginAsksForThePictureCodeFirst()
        {
            var site = new Site();
            // Before any picture is loaded the reply is result 2 even with the right password.
            // After VerifyImage on the same cookies, a wrong code gives result 3.
            Assert.Contains("\"result\":2", site.Post("/Account/Login", "userName", "admin", "password", "admin123", "verifyCode", "abcd"));
            site.Get("/Account/VerifyImage");
            Assert.Contains("\"result\":3", site.Post("/Account/Login", "userName", "admin", "password", "admin123", "verifyCode", "!!!!"));
            // a guessed code is used up: the next post needs a new picture
            Assert.Contains("\"result\":2", site.Post("/Account/Login", "userName", "admin", "password", "admin123", "verifyCode", "!!!!"));
        }

        [Fact]
        public void SignedInUserUsesTheIndexWelcomeLanguageAndLogout()
        {
            var site = Site.SignIn("admin", "admin123");
            string html = site.Get("/Home/Index");
            Assert.Contains("/User/List", html);
            Assert.Contains("/OperationLog/List", html);
            Assert.Contains("\"result\":1", site.Post("/Home/Welcome", "refreshLoginedUser", "true"));

            int status;
            // Send is used so the status can be read: the 302 is seen directly, and the language
            // cookie it sets has the user name in its name.
            site.Send("/Home/SetLanguage?lang=en-US", null, out status);
            Assert.Equal(302, status);
            Assert.Contains("Dalnetec_Language_admin=en-US", site.Cookies.GetCookieHeader(new Uri(Site.BaseUrl)));

            site.Send("/Account/Logout", null, out status);
            Assert.Equal(302, status);
            // Once signed out, the index answers with a script that moves the top window instead
            // of showing the page.
            Assert.Contains("window.top.location.replace", site.Get("/Home/Index"));
        }

        [Fact]
        public void EditPasswordChangesTheOwnPassword()
        {
            string userName = "web" + NewId();
            // The user is created through AddUser with a space in the password and signs in with
            // that password through the API.
            AddUser(userName, "old pass");
            var site = Site.SignIn(userName, "old pass");
            Assert.Contains("两次新密码不一致！", site.Post("/Home/EditPassword", "password", "old pass", "newPassword", "new-1", "newPasswordConfirm", "new-2"));
            Assert.Contains("修改失败！原密码不正确。", site.Post("/Home/EditPassword", "password", "wrong", "newPassword", "new-1", "newPasswordConfirm", "new-1"));
            Assert.Contains("修改成功！", site.Post("/Home/EditPassword", "password", "old pass", "newPassword", "new-1", "newPasswordConfirm", "new-1"));
            // Only the new password logs in afterwards.
            Assert.NotNull(Site.ApiLogin(userName, "new-1"));
            Assert.Null(Site.ApiLogin(userName, "old pass"));
        }

        [Fact]
        public void SignedOutRequestsAreSentToTheLoginAndUnknownAddressesGetThe404Page()
        {
            var site = new Site();
            Assert.Contains("window.top.location.replace(\"/Account/Login\")", site.Get("/User/List"));
            // A signed-out POST gets the login message as its reply, while a GET gets the redirect
            // script.
            Assert.Contains("还没登录或登录已失效！", site.Post("/Permission/EditGroup", "id", Guid.NewGuid().ToString(), "name", "x"));
            // Unknown routes return the 404 page body, which Send reads from the error response.
            Assert.Contains("<h1>404</h1>", site.Get("/NoSuchMode/NoSuchAction"));
        }

        [Fact]
        public void PermissionControlJsonDataServesTheScopeTrees()
        {
            var site = new Site();
            // This new Site has no cookies, and the scope data is still returned.
            string systems = site.Get("/Api/GetPermissionControlJsonData?systemId=" + Site.DalnetecSystemId + "&permissionCode=manage_role_scope");
            Assert.Contains("\"id\":\"00000000-0000-0000-0000-000000000000\"", systems);
            Assert.Contains("\"id\":\"" + Site.RdmSystemId + "\"", systems);

            var servers = DataProviderManager.Get<IServerProvider>();
            string groupName = "grp" + NewId();
            // true makes a group and false makes a server, which matches isParent in the tree. The
            // group is found again by name among the children of Guid.Empty.
            Assert.True(servers.Add(Guid.Empty, groupName, true));
            var group = servers.GetAllGroupsByParentId(Guid.Empty).First(s => s.Name == groupName);
            Assert.True(servers.Add(group.Id, groupName + "-server", false));
            try
            {
                string tree = site.Get("/Api/GetPermissionControlJsonData?systemId=" + Site.RdmSystemId + "&permissionCode=remote_login_server_scope");
                Assert.Contains("\"name\":\"" + groupName + "\",\"isParent\":true", tree);
                Assert.Contains("\"name\":\"" + groupName + "-server\",\"isParent\":false", tree);
                // An unknown permission code gives an empty JSON array.
                Assert.Equal("[]", site.Get("/Api/GetPermissionControlJsonData?systemId=" + Site.RdmSystemId + "&permissionCode=unknown"));
            }
            finally
            {
                // The group is deleted even when an assert failed.
                servers.DeleteByIds(new[] { group.Id });
            }
        }
    }
}
