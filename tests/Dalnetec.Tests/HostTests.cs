/*
 * Exercises the running host end to end. User API calls go through Site.UserApi, other modules
 * through ZenvivoUtils.CreateChannel or ModuleClient, and rows are prepared or checked directly
 * through the providers from P<T>() in ProviderTests. Each test creates its own system and user,
 * named with a fresh NewId suffix so runs don't collide, and deletes them in a finally block.
 * Refusals are read through ReturnMessage right after the call that set them. The last test starts
 * a second host process from a copied build folder whose config has been edited.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Linq;
using DALNETEC.Core.Modules;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Zenvivo;
using KudySharp.Frameworks.WcfModuleFramework;
using KudySharp.Utility;
using Xunit;
using static Dalnetec.Tests.ProviderTests;

namespace Dalnetec.Tests
{
    /// <summary>
    /// start.sh 启动的 ZENVIVO 主机上的模块：用户 API、服务器 API、ServerModule、Provider 模块的 IP 限制、模块令牌
    /// </summary>
    public class HostTests
    {
        /// <summary>
        /// Reads the message the last call left in DalnetecChannelContext.Current, so it must be
        /// read before another call can overwrite it.
        /// </summary>
        private static string ReturnMessage => DalnetecChannelContext.Current.ReturnMessage;

        /// <summary>
        /// The IP defaults to loopback and the date to DateTime.Now when null. Tests pass their own
        /// date to show which clock the host checks.
        /// </summary>
        private static LoginedUserModel Login(Guid systemId, string userName, string password, string ip = "127.0.0.1", DateTime? date = null)
        {
            return Site.UserApi(p => p.Login(systemId, userName, password, ip, date ?? DateTime.Now));
        }

        /// <summary>
        /// Builds permission JSON as a dictionary keyed by code, with each value's DisplayName
        /// repeating its code. ToDictionary throws on a duplicate code. Example: Json(("cb",
        /// CheckBox, "true")) gives one entry under "cb" whose Value is "true".
        /// </summary>
        private static string Json(params (string Code, PermissionItemDisplayStyle Style, string Value)[] values)
        {
            return ObjectSerializer.ConvertToJsonStringEx(values.ToDictionary(v => v.Code,
                v => new PermissionValueModel { Code = v.Code, DisplayName = v.Code, DisplayStyle = v.Style, Value = v.Value }));
        }

        /// <summary>
        /// The host's build folder, found from the test's folder upwards (tests/Dalnetec.Tests/bin/... in the repository)
        /// </summary>
        private static string HostFolder()
        {
            // Walks from the test binary's folder up to the file-system root. It returns the first
            // ancestor, nearest first, whose build/Dalnetec.Host/bin/Release holds
            // Dalnetec.Host.exe.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string folder = Path.Combine(dir.FullName, "build", "Dalnetec.Host", "bin", "Release");
                if (File.Exists(Path.Combine(folder, "Dalnetec.Host.exe")))
                    return folder;
            }
            // Reached only when no ancestor of the test folder contains the host build.
            throw new DirectoryNotFoundException("build/Dalnetec.Host/bin/Release");
        }

        [Fact]
        public void AdminLoginGetsTheSeededPermissions()
        {
            // Logs in with the seeded admin credentials, which the host is expected to have
            // created.
            var admin = Site.ApiLogin("admin", "admin123");
            Assert.NotNull(admin);
            Assert.Equal("admin", admin.Profile.UserName);
            Assert.Equal("true", admin.Permissions["view_user"].Value);
            // manage_role_scope carries a Guid string, here Guid.Empty.
            Assert.Equal(Guid.Empty.ToString(), admin.Permissions["manage_role_scope"].Value);
            // The salt in the returned profile must match the stored one, because each login
            // writes a fresh salt back into the user.
            Assert.Equal(admin.Profile.PasswordSalt, P<IUserProvider>().GetById(admin.Profile.Id).PasswordSalt);
        }

        [Fact]
        public void LoginMergesTempUserAndRolePermissionsAndResaltsEachTime()
        {
            string id = NewId();
            Guid sys = AddSystem("ht_merge_" + id);
            var user = AddUser("ht_merge_" + id, "pw1");
            try
            {
                // Sets up one group with one item of each display style, plus an item that no
                // permission source gives a value.
                Assert.True(P<IPermissionGroupProvider>().Add(sys, "g"));
                Guid group = P<IPermissionGroupProvider>().GetAllBySystemId(sys).Single().Id;
                var cb = ("cb", PermissionItemDisplayStyle.CheckBox);
                var tb = ("tb", PermissionItemDisplayStyle.TextBox);
                var tv = ("tv", PermissionItemDisplayStyle.TreeView);
                foreach (var item in new[] { cb, tb, tv })
                    Assert.True(P<IPermissionItemProvider>().Add(group, item.Item1, item.Item1, item.Item2, "", ""));
                // No source sets "unset", and the test expects it to come out as "false" (checked
                // below).
                Assert.True(P<IPermissionItemProvider>().Add(group, "unset", "unset", PermissionItemDisplayStyle.CheckBox, "", ""));

                // merge order: temp, user, roles
                Assert.True(P<IUserTempPermissionProvider>().AddOrEditByUserIdAndSystemId(user.Id, sys,
                    Json(("cb", cb.Item2, "false"), ("tb", tb.Item2, " "), ("tv", tv.Item2, "a,b")), true, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1)));
                // Gives the user-level permissions. The role below adds a third source that also
                // carries a code "gone", which has no matching item.
                Assert.True(P<IUserPermissionProvider>().AddOrEditByUserIdAndSystemId(user.Id, sys,
                    Json(("cb", cb.Item2, "true"), ("tb", tb.Item2, "U"), ("tv", tv.Item2, "b, c"))));
                Assert.True(P<IRoleProvider>().Add(sys, "r", ""));
                Guid role = P<IRoleProvider>().GetAllBySystemId(sys).Single().Id;
                Assert.True(P<IRoleProvider>().SetPermissionJsonDataById(role,
                    Json(("cb", cb.Item2, "false"), ("tb", tb.Item2, "R"), ("tv", tv.Item2, "d"), ("gone", tb.Item2, "x"))));
                Assert.True(P<IUserRoleMappingProvider>().Add(user.Id, role));

                // The asserts pin the merge result. cb is true when any source holds true (temp
                // false, user true, role false). tb takes "U" because the temp value " " is blank,
                // the user value comes next, and the role's "R" comes after it. tv is the union of
                // "a,b", "b, c" and "d", trimmed and deduplicated. "gone" still passes through
                // with "x".
                var first = Login(sys, user.UserName, "pw1", "10.0.0.7");
                Assert.NotNull(first);
                Assert.Equal("true", first.Permissions["cb"].Value);
                Assert.Equal("U", first.Permissions["tb"].Value);
                Assert.Equal(new[] { "a", "b", "c", "d" }, first.Permissions["tv"].Value.Split(',').OrderBy(s => s));
                Assert.Equal("false", first.Permissions["unset"].Value);
                Assert.Equal("x", first.Permissions["gone"].Value);
                Assert.Equal(new[] { role }, first.Roles.Select(r => r.Id));
                // The first login starts LoginCount at 1 and records the caller's IP as
                // NowLoginIp.
                Assert.Equal((1, "10.0.0.7"), (first.LoginState.LoginCount, first.LoginState.NowLoginIp));

                // each login writes a new salt (and hash) into the user; AutoLogin takes only the current salt
                Assert.NotEqual(user.PasswordSalt, first.Profile.PasswordSalt);
                var second = Login(sys, user.UserName, "pw1");
                Assert.NotNull(second);
                Assert.NotEqual(first.Profile.PasswordSalt, second.Profile.PasswordSalt);
                var stored = P<IUserProvider>().GetById(user.Id);
                // The stored hash and salt equal the second login's profile, so both are written
                // together on each login.
                Assert.Equal((second.Profile.PasswordSalt, second.Profile.Password), (stored.PasswordSalt, stored.Password));
                Assert.Equal((2, "10.0.0.7"), (second.LoginState.LoginCount, second.LoginState.LastLoginIp));

                // AutoLogin takes the user id and the current salt in place of a password.
                var auto = Site.UserApi(p => p.AutoLogin(sys, user.Id, second.Profile.PasswordSalt, "127.0.0.1", DateTime.Now));
                Assert.NotNull(auto);
                Assert.Equal("U", auto.Permissions["tb"].Value);
                // The first login's salt was rotated away by the second login, so AutoLogin with
                // it returns null.
                Assert.Null(Site.UserApi(p => p.AutoLogin(sys, user.Id, first.Profile.PasswordSalt, "127.0.0.1", DateTime.Now)));

                // a temp permission out of its dates is left out
                Assert.True(P<IUserTempPermissionProvider>().AddOrEditByUserIdAndSystemId(user.Id, sys,
                    Json(("tb", tb.Item2, "T")), true, DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1)));
                // The temp row was replaced by one whose window ended yesterday, so its "T" is
                // ignored and the user's "U" wins again.
                Assert.Equal("U", Login(sys, user.UserName, "pw1").Permissions["tb"].Value);
            }
            finally
            {
                // Removes the user before the system that its rows refer to.
                P<IUserProvider>().DeleteByIds(new[] { user.Id });
                P<ISystemProvider>().DeleteByIds(new[] { sys });
            }
        }

        [Fact]
        public void LoginRefusalsSetTheReturnMessage()
        {
            string id = NewId();
            Guid sys = AddSystem("ht_refuse_" + id);
            var user = AddUser("ht_refuse_" + id, "pw1");
            try
            {
                // Each refusal returns null and leaves its own message: a wrong password, then an
                // unknown user name, then a random system id.
                Assert.Null(Login(sys, user.UserName, "bad"));
                Assert.Equal("密码不正确。", ReturnMessage);
                Assert.Null(Login(sys, user.UserName + "_none", "pw1"));
                Assert.Equal("用户不存在。", ReturnMessage);
                Assert.Null(Login(Guid.NewGuid(), user.UserName, "pw1"));
                Assert.Equal("系统不存在。", ReturnMessage);

                // Disables the user, checks the refusal, then restores Natural at the end so the
                // later steps reach the other checks.
                Assert.True(P<IUserProvider>().SetStatusByIds(new[] { user.Id }, UserStatus.Disabled));
                Assert.Null(Login(sys, user.UserName, "pw1"));
                Assert.Equal("用户已被禁用。", ReturnMessage);
                Assert.True(P<IUserProvider>().SetStatusByIds(new[] { user.Id }, UserStatus.Natural));

                var limits = P<ILoginLimitProvider>();
                // A limit row with LoginEnabled false refuses the login even with the right
                // password.
                Assert.True(limits.AddOrEditByUserIdAndSystemId(user.Id, sys, false, false, "", false, TimeSpan.Zero, TimeSpan.Zero));
                Assert.Null(Login(sys, user.UserName, "pw1"));
                Assert.Equal("没有权限登录。", ReturnMessage);

                Assert.True(limits.AddOrEditByUserIdAndSystemId(user.Id, sys, true, true, "10.0.0.1|10.0.0.2", false, TimeSpan.Zero, TimeSpan.Zero));
                Assert.Null(Login(sys, user.UserName, "pw1", "10.0.0.3"));
                Assert.Equal("IP(10.0.0.3)不在允许的登录IP范围。", ReturnMessage);
                Assert.NotNull(Login(sys, user.UserName, "pw1", "10.0.0.2"));

                // the window is held against the host's clock, not the time the caller sends
                TimeSpan begin = new TimeSpan(DateTime.Now.Hour < 12 ? 13 : 1, 0, 0), end = begin + TimeSpan.FromHours(1);
                // begin is 13:00 when the host's clock is before noon and 01:00 otherwise, so the
                // one-hour window excludes the current time. Example: at 10:30 the window is
                // 13:00:00-14:00:00, and the request dated today at 13:00 still fails. The message
                // embeds each TimeSpan's default ToString form.
                string refusal = "只允许时间段（" + begin + "-" + end + "）登录。";
                Assert.True(limits.AddOrEditByUserIdAndSystemId(user.Id, sys, true, false, "", true, begin, end));
                Assert.Null(Login(sys, user.UserName, "pw1", date: DateTime.Today + begin));
                Assert.Equal(refusal, ReturnMessage);
                // the limit also holds for AutoLogin
                string salt = P<IUserProvider>().GetById(user.Id).PasswordSalt;
                Assert.Null(Site.UserApi(p => p.AutoLogin(sys, user.Id, salt, "127.0.0.1", DateTime.Today + begin)));
                Assert.Equal(refusal, ReturnMessage);
                // A window of 00:00:00 to 23:59:59 covers every second of the day except the last,
                // so the following login is let in.
                Assert.True(limits.AddOrEditByUserIdAndSystemId(user.Id, sys, true, false, "", true, TimeSpan.Zero, new TimeSpan(23, 59, 59)));
                Assert.NotNull(Login(sys, user.UserName, "pw1"));

                // ChangePassword
                Assert.False(Site.UserApi(p => p.ChangePassword(user.UserName, "bad", "pw2")));
                // A wrong old password is refused with its own message; an unknown user name is
                // refused next.
                Assert.Equal("原密码不正确。", ReturnMessage);
                Assert.False(Site.UserApi(p => p.ChangePassword(user.UserName + "_none", "pw1", "pw2")));
                Assert.Equal("用户不存在。", ReturnMessage);
                // After a successful change, only the new password logs in.
                Assert.True(Site.UserApi(p => p.ChangePassword(user.UserName, "pw1", "pw2")));
                Assert.Null(Login(sys, user.UserName, "pw1"));
                Assert.NotNull(Login(sys, user.UserName, "pw2"));
            }
            finally
            {
                // Removes the user before the system that its rows refer to.
                P<IUserProvider>().DeleteByIds(new[] { user.Id });
                P<ISystemProvider>().DeleteByIds(new[] { sys });
            }
        }

        [Fact]
        public void AddOperationLogShowsInTheLogPage()
        {
            string id = NewId();
            Guid sys = AddSystem("ht_log_" + id);
            var user = AddUser("ht_log_" + id, "pw1");
            try
            {
                // Writes a log entry through the user API, with a title made unique by the run's
                // id.
                Assert.True(Site.UserApi(p => p.AddOperationLog(sys, user.Id, "10.2.2.2", "登录 " + id, "\"c\"")));
                // Reads the log back through the provider module over a channel. Every module
                // needs a SystemId in the context, as the server test below shows.
                var page = ZenvivoUtils.CreateChannel<OperationLogProviderModule, IOperationLogProvider, IPagedList<OperationLogModel>>(p =>
                {
                    DalnetecChannelContext.Current.SystemId = Site.DalnetecSystemId;
                    // The arguments are system, user-name filter, three null filters, page size 10
                    // and page 1.
                    return p.GetPagedList(sys, user.UserName, null, null, null, 10, 1);
                });
                Assert.Equal(1, page.RecordCount);
                var log = page.Single();
                // The log row also carries the user name, which was resolved from the user id
                // passed to AddOperationLog.
                Assert.Equal((sys, user.Id, user.UserName, "10.2.2.2", "登录 " + id, "\"c\""), (log.SystemId, log.UserId, log.UserName, log.UserIp, log.Title, log.Content));
            }
            finally
            {
                P<IUserProvider>().DeleteByIds(new[] { user.Id });
                P<ISystemProvider>().DeleteByIds(new[] { sys });
            }
        }

        [Fact]
        public void ServerApiAndServerModuleAnswer()
        {
            string id = NewId();
            // Adds a group (the true flag) at the root, whose parent is Guid.Empty.
            Assert.True(P<IServerProvider>().Add(Guid.Empty, "ht_G_" + id, true));
            // The root can hold rows from other tests, so our group is picked out by its unique
            // name.
            Guid g = P<IServerProvider>().GetDirectGroupsAndServersByParentId(Guid.Empty).Single(s => s.Name == "ht_G_" + id).Id;
            try
            {
                Assert.True(P<IServerProvider>().Add(g, "ht_S_" + id, false));
                Guid s = P<IServerProvider>().GetDirectGroupsAndServersByParentId(g).Single().Id;
                // Asks the server API for the whole tree around the new server. The result holds
                // the ancestor group first, then the server.
                var tree = ZenvivoUtils.CreateChannel<ServerApiModule, IServerApiService, IList<ServerModel>>(p =>
                {
                    DalnetecChannelContext.Current.SystemId = Site.DalnetecSystemId;
                    return p.GetServerWholeTreeByIds(new[] { s });
                });
                Assert.Equal(new[] { g, s }, tree.Select(x => x.Id));

                // Sets a "uid" entry in the context before calling TestConnect. The reply starts
                // with that entry, "info:" and the argument, and the service sets ReturnMessage to
                // "ServerService".
                string reply = ZenvivoUtils.CreateChannel<ServerModule, IServerService, string>(p =>
                {
                    DalnetecChannelContext.Current.SystemId = Site.DalnetecSystemId;
                    DalnetecChannelContext.Current["uid"] = "u1";
                    return p.TestConnect("ping");
                });
                Assert.StartsWith("u1info:ping ", reply);
                Assert.Equal("ServerService", ReturnMessage);

                // without a SystemId every module refuses
                var ex = Assert.ThrowsAny<FaultException>(() => ZenvivoUtils.CreateChannel<ServerModule, IServerService, string>(p =>
                {
                    // With an empty SystemId the module refuses with a FaultException carrying the
                    // message checked below.
                    DalnetecChannelContext.Current.SystemId = Guid.Empty;
                    return p.TestConnect("ping");
                }));
                Assert.Equal("SystemId is empty.", ex.Message);
            }
            finally
            {
                // Deletes only the group; deleting a group also deletes its subtree, as
                // ProviderTests shows.
                P<IServerProvider>().DeleteByIds(new[] { g });
            }
        }

        [Fact]
        public void TokenResolverAcceptsEachModulesTokenAndRefusesAChangedOne()
        {
            // Uses reflection over the assembly that holds UserApiModule. It takes every concrete,
            // non-generic IModule type and builds each with its parameterless constructor.
            var modules = typeof(UserApiModule).Assembly.GetTypes()
                .Where(t => typeof(IModule).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                .Select(t => (IModule)Activator.CreateInstance(t)).ToList();
            // The count is fixed at 16, so adding or removing a module type changes this assert.
            Assert.Equal(16, modules.Count);
            var resolver = DalnetecTokenResolver.Instance;
            foreach (var m in modules)
            {
                Assert.True(resolver.VerifyToken(m.ServiceName, m.Token), m.ServiceName);
                // Flips the character at index 10 ('a' becomes 'b', anything else becomes 'a'), so
                // the token differs in exactly one place. This needs tokens of at least 11
                // characters.
                string changed = m.Token.Substring(0, 10) + (m.Token[10] == 'a' ? 'b' : 'a') + m.Token.Substring(11);
                Assert.False(resolver.VerifyToken(m.ServiceName, changed), m.ServiceName);
                // The right token under a different service name is refused, so each token is
                // bound to its service name.
                Assert.False(resolver.VerifyToken(m.ServiceName + "X", m.Token), m.ServiceName);
            }
        }

        [Fact]
        public void ProviderModuleRefusesACallerOutsideTheAllowedIpSet()
        {
            // a second host from a copy of the host's folder that allows only 127.0.0.2
            string source = HostFolder();
            // Copies only the top-level files of the build folder into a uniquely named temp
            // folder.
            string dir = Path.Combine(Path.GetTempPath(), "dalnetec-host-" + NewId());
            Directory.CreateDirectory(dir);
            foreach (var file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            // Binding to port 0 lets the OS pick a free port; the listener is stopped straight
            // away so the second host can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string configPath = Path.Combine(dir, "Dalnetec.Host.exe.config");
            var config = XDocument.Load(configPath);
            foreach (var add in config.Root.Element("appSettings").Elements("add"))
            {
                string key = (string)add.Attribute("key");
                if (key == "ProviderModulesAllowedConnectIpSet")
                    add.SetAttributeValue("value", "127.0.0.2");
                else if (key == "Dalnetec.ZENVIVO" || key == "WcfModuleFramework.Address")
                    add.SetAttributeValue("value", "127.0.0.1:" + port);
            }
            config.Save(configPath);

            // Standard output is redirected so that readiness can be seen in the host's log line.
            var start = new ProcessStartInfo("mono", "Dalnetec.Host.exe")
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // Sets MONO_IOMAP=all for Mono's path mapping.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var host = Process.Start(start))
            {
                try
                {
                    // Reads output lines until the start marker appears. It returns false if the
                    // stream ends first, for example because the host exited.
                    var started = Task.Run(() =>
                    {
                        string line;
                        while ((line = host.StandardOutput.ReadLine()) != null)
                            if (line.Contains("ZENVIVO host started"))
                                return true;
                        return false;
                    });
                    // Allows up to 90 seconds for start-up.
                    Assert.True(started.Wait(TimeSpan.FromSeconds(90)) && started.Result, "the second host did not start");

                    var ex = Assert.ThrowsAny<FaultException>(() =>
                        ModuleClient.CreateChannel<SystemProviderModule, ISystemProvider, IList<SystemModel>>("127.0.0.1", port, p =>
                        {
                            DalnetecChannelContext.Current.SystemId = Site.DalnetecSystemId;
                            return p.GetAll();
                        }));
                    Assert.Equal("IP(\"127.0.0.1\") is not allowed to connect provider modules on ZENVIVO.", ex.Message);
                }
                finally
                {
                    // Waits for the killed host to exit so its files are released before the
                    // folder is deleted.
                    host.Kill();
                    host.WaitForExit();
                    Directory.Delete(dir, true);
                }
            }
        }
    }
}
