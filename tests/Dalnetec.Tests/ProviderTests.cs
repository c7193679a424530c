/*
 * Round-trips each data provider against the running database. P<T>, NewId, AddSystem and AddUser
 * are also used by HostTests through a static import. Each test creates rows with unique names,
 * checks adds, edits, ordering, lookups and cascading deletes, and removes its rows in finally.
 * Where nothing is found, a lookup returns a model with Guid.Empty as its Id (or UserId) instead
 * of null, and many asserts rely on that.
 */
using System;
using System.Linq;
using Dalnetec.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Utility;
using Xunit;

namespace Dalnetec.Tests
{
    /// <summary>
    /// Dalnetec.SqlServerProvider 的各个 Provider（由 DataProviderManager 按 Dalnetec.Db_Provider 创建）对运行中数据库的往返
    /// </summary>
    public class ProviderTests
    {
        /// <summary>
        /// Resolves a provider through DataProviderManager.
        /// </summary>
        internal static T P<T>() => DataProviderManager.Get<T>();

        /// <summary>
        /// Takes the first 10 of the 32 hex digits of a "N"-formatted Guid. The result is used as a
        /// short unique suffix for names.
        /// </summary>
        internal static string NewId() => Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// Adds a system, then finds it again by name through GetAll. Single throws if the name
        /// isn't unique.
        /// </summary>
        internal static Guid AddSystem(string name)
        {
            Assert.True(P<ISystemProvider>().Add(name, "test " + name));
            return P<ISystemProvider>().GetAll().Single(s => s.Name == name).Id;
        }

        /// <summary>
        /// Hashes the password with a new salt through AppUtils, stores the user, and reads it back
        /// by name so the caller gets its Id and salt.
        /// </summary>
        internal static UserModel AddUser(string userName, string password, UserStatus status = UserStatus.Natural)
        {
            string hash, salt;
            AppUtils.CreateUserPasswordAndSalt(password, out hash, out salt);
            Assert.True(P<IUserProvider>().Add(userName, hash, salt, UserGender.Male, "real", "e@x", "123", status));
            return P<IUserProvider>().GetByUserName(userName);
        }

        [Fact]
        public void SystemsAddEditGetReorderDelete()
        {
            var systems = P<ISystemProvider>();
            string id = NewId();
            Guid a = AddSystem("pt_a_" + id), b = AddSystem("pt_b_" + id);
            try
            {
                Assert.True(systems.EditById(a, "pt_a2_" + id, "d2"));
                // Editing an id that doesn't exist returns false rather than throwing.
                Assert.False(systems.EditById(Guid.NewGuid(), "x", "y"));
                var got = systems.GetById(a);
                Assert.Equal(("pt_a2_" + id, "d2"), (got.Name, got.Description));
                // SetOrderByIds numbers the listed rows 1, 2, ... in list order, and GetAll
                // returns them in that order.
                Assert.True(systems.SetOrderByIds(new[] { b, a }));
                var ours = systems.GetAll().Where(s => s.Id == a || s.Id == b).ToList();
                Assert.Equal(new[] { b, a }, ours.Select(s => s.Id));
                Assert.Equal(new[] { 1, 2 }, ours.Select(s => s.Order));
            }
            finally
            {
                // The delete result is asserted in finally, so a failed delete also fails the
                // test.
                Assert.True(systems.DeleteByIds(new[] { a, b }));
            }
            // A deleted system comes back as a model with an empty Id.
            Assert.Equal(Guid.Empty, systems.GetById(a).Id);
        }

        [Fact]
        public void PermissionGroupsAndItemsRoundTrip()
        {
            var groups = P<IPermissionGroupProvider>();
            var items = P<IPermissionItemProvider>();
            string id = NewId();
            Guid sys = AddSystem("pt_perm_" + id);
            try
            {
                Assert.True(groups.Add(sys, "g1"));
                Assert.True(groups.Add(sys, "g2"));
                var gs = groups.GetAllBySystemId(sys);
                // Before any reordering, groups come back in the order they were added.
                Assert.Equal(new[] { "g1", "g2" }, gs.Select(g => g.Name));
                Guid g1 = gs[0].Id, g2 = gs[1].Id;
                Assert.True(groups.EditById(g1, "g1x"));
                Assert.Equal(("g1x", sys), (groups.GetById(g1).Name, groups.GetById(g1).SystemId));
                Assert.True(groups.SetOrderByIds(new[] { g2, g1 }));
                Assert.Equal(new[] { g2, g1 }, groups.GetAllBySystemId(sys).Select(g => g.Id));
                Assert.Equal(new[] { sys, sys }, groups.GetSystemIdsByIds(new[] { g1, g2 }));

                string c1 = "pc_" + id, c2 = "pv_" + id, c3 = "pt_" + id;
                Assert.True(items.Add(g1, c1, "check", PermissionItemDisplayStyle.CheckBox, "", ""));
                Assert.True(items.Add(g1, c2, "tree", PermissionItemDisplayStyle.TreeView, "Api/X", "[1]"));
                // Null JsonDataUrl and JsonDataConst are accepted.
                Assert.True(items.Add(g1, c3, "text", PermissionItemDisplayStyle.TextBox, null, null));
                // Code lookup ignores case: the upper-cased code still finds the item.
                var i1 = items.GetBySystemIdAndCode(sys, c1.ToUpper());
                Assert.Equal((g1, c1, "check", PermissionItemDisplayStyle.CheckBox), (i1.PermissionGroupId, i1.Code, i1.DisplayName, i1.DisplayStyle));
                var i2 = items.GetBySystemIdAndCode(sys, c2);
                Assert.Equal(("Api/X", "[1]", PermissionItemDisplayStyle.TreeView), (i2.JsonDataUrl, i2.JsonDataConst, i2.DisplayStyle));
                Guid i3 = items.GetBySystemIdAndCode(sys, c3).Id;
                // Codes are scoped by system, so the same code under another system finds nothing.
                Assert.Equal(Guid.Empty, items.GetBySystemIdAndCode(Site.DalnetecSystemId, c1).Id);

                // EditById can move an item to another group and change its style.
                Assert.True(items.EditById(i2.Id, g2, c2, "tree2", PermissionItemDisplayStyle.DropDownList, "", "c"));
                var e = items.GetById(i2.Id);
                Assert.Equal((g2, "tree2", PermissionItemDisplayStyle.DropDownList, "c"), (e.PermissionGroupId, e.DisplayName, e.DisplayStyle, e.JsonDataConst));
                Assert.True(items.SetOrderByIds(new[] { i3, i1.Id }));
                Assert.Equal(new[] { i3, i1.Id }, items.GetAllByPermissionGroupId(g1).Select(i => i.Id));
                // group order g2, g1, then item order
                Assert.Equal(new[] { i2.Id, i3, i1.Id }, items.GetAllBySystemId(sys).Select(i => i.Id));
                // Each id passed maps to its own system id, so two ids give two entries.
                Assert.Equal(new[] { sys, sys }, items.GetSystemIdsByIds(new[] { i1.Id, i2.Id }));

                Assert.True(items.DeleteByIds(new[] { i1.Id }));
                Assert.Equal(Guid.Empty, items.GetById(i1.Id).Id);
                // Deleting group g1 also removes its remaining item i3, leaving only i2, which had
                // moved to g2.
                Assert.True(groups.DeleteByIds(new[] { g1 }));
                Assert.Equal(Guid.Empty, groups.GetById(g1).Id);
                Assert.Equal(Guid.Empty, items.GetById(i3).Id);
                Assert.Equal(new[] { i2.Id }, items.GetAllBySystemId(sys).Select(i => i.Id));
            }
            finally
            {
                P<ISystemProvider>().DeleteByIds(new[] { sys });
            }
            // After the system delete its groups are gone.
            Assert.Empty(groups.GetAllBySystemId(sys));
        }

        [Fact]
        public void RolesAndUserRoleMappingRoundTrip()
        {
            var roles = P<IRoleProvider>();
            var mapping = P<IUserRoleMappingProvider>();
            string id = NewId();
            Guid sys = AddSystem("pt_role_" + id);
            var user = AddUser("pt_role_" + id, "pw");
            try
            {
                Assert.True(roles.Add(sys, "r1", "d1"));
                Assert.True(roles.Add(sys, "r2", "d2"));
                var rs = roles.GetAllBySystemId(sys);
                Assert.Equal(new[] { "r1", "r2" }, rs.Select(r => r.Name));
                Guid r1 = rs[0].Id, r2 = rs[1].Id;
                Assert.True(roles.EditById(r1, "r1x", "d1x"));
                // The permission JSON is stored and returned as given.
                Assert.True(roles.SetPermissionJsonDataById(r1, "{\"a\":1}"));
                var got = roles.GetById(r1);
                Assert.Equal((sys, "r1x", "d1x", "{\"a\":1}"), (got.SystemId, got.Name, got.Description, got.PermissionJsonData));
                Assert.True(roles.SetOrderByIds(new[] { r2, r1 }));
                Assert.Equal(new[] { r2, r1 }, roles.GetAllBySystemId(sys).Select(r => r.Id));
                Assert.Equal(new[] { sys, sys }, roles.GetSystemIdsByIds(new[] { r1, r2 }));

                Assert.True(mapping.Add(user.Id, r1));
                // Adding the same mapping twice still returns true.
                Assert.True(mapping.Add(user.Id, r1));
                Assert.True(mapping.Add(user.Id, r2));
                // The user's roles come back in role order (r2, r1 after reordering), not mapping
                // order. Roles of another system aren't listed.
                Assert.Equal(new[] { r2, r1 }, roles.GetAllBySystemIdAndUserId(sys, user.Id).Select(r => r.Id));
                Assert.Empty(roles.GetAllBySystemIdAndUserId(Site.DalnetecSystemId, user.Id));
                Assert.True(mapping.DeleteByUserIdAndRoleId(user.Id, r2));
                // Deleting a mapping that no longer exists returns false.
                Assert.False(mapping.DeleteByUserIdAndRoleId(user.Id, r2));
                Assert.Equal(new[] { r1 }, roles.GetAllBySystemIdAndUserId(sys, user.Id).Select(r => r.Id));

                Assert.True(roles.DeleteByIds(new[] { r1 }));
                Assert.Equal(Guid.Empty, roles.GetById(r1).Id);
                // Deleting a role also drops its mapping to the user.
                Assert.Empty(roles.GetAllBySystemIdAndUserId(sys, user.Id));
            }
            finally
            {
                P<IUserProvider>().DeleteByIds(new[] { user.Id });
                P<ISystemProvider>().DeleteByIds(new[] { sys });
            }
            Assert.Empty(roles.GetAllBySystemId(sys));
        }

        [Fact]
        public void UsersAddEditPasswordStatusDelete()
        {
            var users = P<IUserProvider>();
            string name = "pt_user_" + NewId();
            var user = AddUser(name, "pw");
            try
            {
                // A user name differing only in case is a duplicate, and Add throws.
                Assert.ThrowsAny<Exception>(() => users.Add(name.ToUpper(), "h", "s", UserGender.Female, "", "", "", UserStatus.Natural));
                var byId = users.GetById(user.Id);
                Assert.Equal((name, UserGender.Male, "real", "e@x", "123", UserStatus.Natural), (byId.UserName, byId.Gender, byId.RealName, byId.Email, byId.Mobile, byId.Status));
                // Lookup by user name ignores case.
                Assert.Equal(user.Id, users.GetByUserName(name.ToUpper()).Id);

                // EditById keeps the user name and replaces the other fields, including the hash
                // and salt.
                Assert.True(users.EditById(user.Id, "H2", "S2", UserGender.Female, "r2", "e2", "m2", UserStatus.Disabled));
                var e = users.GetById(user.Id);
                Assert.Equal((name, "H2", "S2", UserGender.Female, "r2", "e2", "m2", UserStatus.Disabled), (e.UserName, e.Password, e.PasswordSalt, e.Gender, e.RealName, e.Email, e.Mobile, e.Status));
                Assert.True(users.EditPasswordByUserName(name, "H3", "S3"));
                Assert.Equal(("H3", "S3"), (users.GetById(user.Id).Password, users.GetById(user.Id).PasswordSalt));
                // An unknown user name makes EditPasswordByUserName return false.
                Assert.False(users.EditPasswordByUserName(name + "_none", "H", "S"));
                Assert.True(users.SetStatusByIds(new[] { user.Id }, UserStatus.Natural));
                Assert.Equal(UserStatus.Natural, users.GetById(user.Id).Status);
            }
            finally
            {
                Assert.True(users.DeleteByIds(new[] { user.Id }));
            }
            // After deletion, lookup by name gives an empty Id.
            Assert.Equal(Guid.Empty, users.GetByUserName(name).Id);
        }

        [Fact]
        public void PerUserSystemRowsRoundTrip()
        {
            string id = NewId();
            Guid sys = AddSystem("pt_rows_" + id);
            var user = AddUser("pt_rows_" + id, "pw");
            try
            {
                // login limit: insert, then overwrite the same pair
                var limits = P<ILoginLimitProvider>();
                // With no limit row yet, the lookup gives an empty UserId.
                Assert.Equal(Guid.Empty, limits.GetByUserIdAndSystemId(user.Id, sys).UserId);
                Assert.True(limits.AddOrEditByUserIdAndSystemId(user.Id, sys, true, true, "10.0.0.1|10.0.0.2", true, new TimeSpan(8, 30, 0), new TimeSpan(17, 45, 10)));
                var l = limits.GetByUserIdAndSystemId(user.Id, sys);
                Assert.Equal((user.Id, sys, true, true, "10.0.0.1|10.0.0.2", true, new TimeSpan(8, 30, 0), new TimeSpan(17, 45, 10)),
                    (l.UserId, l.SystemId, l.LoginEnabled, l.IpLimited, l.AllowedIpSet, l.TimeLimited, l.AllowedBeginTimeOfDay, l.AllowedEndTimeOfDay));
                // A second call for the same (user, system) pair overwrites the row rather than
                // adding one.
                Assert.True(limits.AddOrEditByUserIdAndSystemId(user.Id, sys, false, false, "", false, TimeSpan.Zero, new TimeSpan(23, 59, 59)));
                l = limits.GetByUserIdAndSystemId(user.Id, sys);
                Assert.Equal((false, false, "", false, TimeSpan.Zero, new TimeSpan(23, 59, 59)),
                    (l.LoginEnabled, l.IpLimited, l.AllowedIpSet, l.TimeLimited, l.AllowedBeginTimeOfDay, l.AllowedEndTimeOfDay));

                // login state: the first login sets Last* = Now*, the next moves Now* to Last*; both write the new hash and salt into the user
                var states = P<ILoginStateProvider>();
                var d1 = new DateTime(2024, 1, 2, 3, 4, 5);
                var d2 = new DateTime(2024, 2, 3, 4, 5, 6);
                // Each call also writes the given hash and salt into the user, as the asserts
                // after each call show.
                Assert.True(states.AddOrEditByUserIdAndSystemId(user.Id, sys, "10.0.0.1", d1, "HASH1", "SALT1"));
                var s = states.GetByUserIdAndSystemId(user.Id, sys);
                Assert.Equal((1, "10.0.0.1", "10.0.0.1", d1, d1), (s.LoginCount, s.NowLoginIp, s.LastLoginIp, s.NowLoginDate, s.LastLoginDate));
                Assert.Equal(("HASH1", "SALT1"), (P<IUserProvider>().GetById(user.Id).Password, P<IUserProvider>().GetById(user.Id).PasswordSalt));
                Assert.True(states.AddOrEditByUserIdAndSystemId(user.Id, sys, "10.0.0.2", d2, "HASH2", "SALT2"));
                s = states.GetByUserIdAndSystemId(user.Id, sys);
                // The second call moves the first IP and date into Last* and raises LoginCount to
                // 2.
                Assert.Equal((2, "10.0.0.2", "10.0.0.1", d2, d1), (s.LoginCount, s.NowLoginIp, s.LastLoginIp, s.NowLoginDate, s.LastLoginDate));
                Assert.Equal(("HASH2", "SALT2"), (P<IUserProvider>().GetById(user.Id).Password, P<IUserProvider>().GetById(user.Id).PasswordSalt));
                // An unknown user id makes the call return false.
                Assert.False(states.AddOrEditByUserIdAndSystemId(Guid.NewGuid(), sys, "10.0.0.3", d2, "H", "S"));

                // user permission and temp permission: upserts keyed by (user, system)
                var perms = P<IUserPermissionProvider>();
                Assert.True(perms.AddOrEditByUserIdAndSystemId(user.Id, sys, "{\"a\":1}"));
                // The second call replaces the JSON for the same (user, system) pair.
                Assert.True(perms.AddOrEditByUserIdAndSystemId(user.Id, sys, "{\"b\":2}"));
                var p = perms.GetByUserIdAndSystemId(user.Id, sys);
                Assert.Equal((user.Id, sys, "{\"b\":2}"), (p.UserId, p.SystemId, p.PermissionJsonData));
                // A row for one system is not visible under another system.
                Assert.Equal(Guid.Empty, perms.GetByUserIdAndSystemId(user.Id, Site.DalnetecSystemId).UserId);

                var temps = P<IUserTempPermissionProvider>();
                Assert.True(temps.AddOrEditByUserIdAndSystemId(user.Id, sys, "{\"t\":1}", false, d1, d2));
                // The second temp call overwrites the JSON, the enabled flag and both dates.
                Assert.True(temps.AddOrEditByUserIdAndSystemId(user.Id, sys, "{\"t\":2}", true, d1, new DateTime(2024, 3, 1, 23, 59, 0)));
                var t = temps.GetByUserIdAndSystemId(user.Id, sys);
                Assert.Equal((user.Id, sys, "{\"t\":2}", true, d1, new DateTime(2024, 3, 1, 23, 59, 0)), (t.UserId, t.SystemId, t.PermissionJsonData, t.Enabled, t.BeginDate, t.EndDate));
            }
            finally
            {
                P<IUserProvider>().DeleteByIds(new[] { user.Id });
                P<ISystemProvider>().DeleteByIds(new[] { sys });
            }
            // After the user and system deletes, the login-state row is gone too.
            Assert.Equal(Guid.Empty, P<ILoginStateProvider>().GetByUserIdAndSystemId(user.Id, sys).UserId);
        }

        [Fact]
        public void UserAndOperationLogPagesFilterLiterallyAndCount()
        {
            string id = NewId();
            Guid sys = AddSystem("pt_page_" + id);
            // a % b would match a%b if % were a wildcard; o'k must not break the SQL text
            var u1 = AddUser("p" + id + "a%b", "pw");
            var u2 = AddUser("p" + id + "axb", "pw");
            var u3 = AddUser("p" + id + "o'k", "pw");
            try
            {
                var users = P<IUserProvider>();
                // The id filter matches part of all three names. With page size 2, page 1 holds 2
                // of the 3 rows and page 2 holds the last one.
                var all = users.GetPagedList(id, null, null, 2, 1);
                Assert.Equal((3, 2, 1, 2), (all.RecordCount, all.PageSize, all.PageIndex, all.Count));
                Assert.Single(users.GetPagedList(id, null, null, 2, 2));
                // % and ' are matched literally: "a%b" finds only its own user, not "axb", and
                // "o'k" finds its user.
                Assert.Equal(new[] { u1.Id }, users.GetPagedList(id + "a%b", null, null, 10, 1).Select(u => u.Id));
                Assert.Equal(new[] { u3.Id }, users.GetPagedList(id + "o'k", null, null, 10, 1).Select(u => u.Id));
                // _ is literal as well, so "a_b" matches none of the names.
                Assert.Empty(users.GetPagedList(id + "a_b", null, null, 10, 1));
                // Page sizes 0 and 51 fall back to 10, while 50 is kept.
                Assert.Equal(10, users.GetPagedList(id, null, null, 0, 1).PageSize);
                Assert.Equal(10, users.GetPagedList(id, null, null, 51, 1).PageSize);
                Assert.Equal(50, users.GetPagedList(id, null, null, 50, 1).PageSize);
                // The gender and status filters narrow the result. After u2 is disabled, Male plus
                // Disabled finds only u2.
                Assert.Equal(0, users.GetPagedList(id, UserGender.Female, null, 10, 1).RecordCount);
                users.SetStatusByIds(new[] { u2.Id }, UserStatus.Disabled);
                Assert.Equal(new[] { u2.Id }, users.GetPagedList(id, UserGender.Male, UserStatus.Disabled, 10, 1).Select(u => u.Id));

                var logs = P<IOperationLogProvider>();
                Assert.True(logs.Add(sys, u3.Id, "10.1.1.1", "t'1 100%", "c1"));
                Assert.True(logs.Add(sys, u3.Id, "10.1.1.2", "t2", "c2"));
                Assert.True(logs.Add(sys, u1.Id, "10.1.1.1", "t3", "c'3"));
                // A page size of 0 again becomes 10, and all three logs fit on one page.
                var page = logs.GetPagedList(sys, null, null, null, null, 0, 1);
                Assert.Equal((3, 10, 3), (page.RecordCount, page.PageSize, page.Count));
                // The user-name filter finds both logs written for the user whose name contains
                // o'k.
                Assert.Equal(2, logs.GetPagedList(sys, id + "o'k", null, null, null, 10, 1).RecordCount);
                Assert.Equal(u3.UserName, logs.GetPagedList(sys, id + "o'k", null, null, null, 10, 1)[0].UserName);
                Assert.Equal(1, logs.GetPagedList(sys, id + "a%b", null, null, null, 10, 1).RecordCount);
                // The IP filter matches exact text, so "10.1.1.%" finds nothing.
                Assert.Equal(2, logs.GetPagedList(sys, null, "10.1.1.1", null, null, 10, 1).RecordCount);
                Assert.Equal(0, logs.GetPagedList(sys, null, "10.1.1.%", null, null, 10, 1).RecordCount);
                // The title filter matches "1 100%" as a literal substring of "t'1 100%", while
                // "t%1" finds nothing.
                Assert.Equal(1, logs.GetPagedList(sys, null, null, "1 100%", null, 10, 1).RecordCount);
                Assert.Equal(0, logs.GetPagedList(sys, null, null, "t%1", null, 10, 1).RecordCount);
                Assert.Equal("c'3", logs.GetPagedList(sys, null, null, null, "'3", 10, 1).Single().Content);
                // With page size 2, page 2 holds the third log only.
                var paged = logs.GetPagedList(sys, null, null, null, null, 2, 2);
                Assert.Equal((3, 2, 1), (paged.RecordCount, paged.PageIndex, paged.Count));
                // An unknown system id gives an empty page.
                Assert.Equal(0, logs.GetPagedList(Guid.NewGuid(), null, null, null, null, 10, 1).RecordCount);
            }
            finally
            {
                P<IUserProvider>().DeleteByIds(new[] { u1.Id, u2.Id, u3.Id });
                P<ISystemProvider>().DeleteByIds(new[] { sys });
            }
        }

        [Fact]
        public void ServersAndParametersOnAThreeLevelTree()
        {
            var servers = P<IServerProvider>();
            var parameters = P<IServerParameterProvider>();
            string id = NewId();
            // tree: A (group, root) > B (group) > C (server); D (server, root)
            Assert.True(servers.Add(Guid.Empty, "pt_A_" + id, true));
            Assert.True(servers.Add(Guid.Empty, "pt_D_" + id, false));
            // The root also holds other tests' rows, so A and D are found by their unique names.
            var roots = servers.GetDirectGroupsAndServersByParentId(Guid.Empty);
            Guid a = roots.Single(s => s.Name == "pt_A_" + id).Id, d = roots.Single(s => s.Name == "pt_D_" + id).Id;
            try
            {
                Assert.True(servers.Add(a, "pt_B_" + id, true));
                Guid b = servers.GetDirectGroupsAndServersByParentId(a).Single().Id;
                Assert.True(servers.Add(b, "pt_C_" + id, false));
                Assert.True(servers.Add(b, "pt_C2_" + id, false));
                var cs = servers.GetDirectGroupsAndServersByParentId(b);
                // Siblings come back in the order they were added until SetOrderByIds changes it.
                Assert.Equal(new[] { "pt_C_" + id, "pt_C2_" + id }, cs.Select(s => s.Name));
                Guid c = cs[0].Id, c2 = cs[1].Id;
                Assert.True(servers.EditById(c, "pt_Cx_" + id));
                var got = servers.GetById(c);
                // EditById renames only; the parent and the IsGroup flag stay the same.
                Assert.Equal((b, false, "pt_Cx_" + id), (got.ParentId, got.IsGroup, got.Name));
                Assert.True(servers.GetById(b).IsGroup);
                Assert.True(servers.SetOrderByIds(new[] { c2, c }));
                Assert.Equal(new[] { c2, c }, servers.GetDirectGroupsAndServersByParentId(b).Select(s => s.Id));

                // GetByIds is expected to return rows in the order of the ids passed.
                Assert.Equal(new[] { c, a }, servers.GetByIds(new[] { c, a }).Select(s => s.Id));
                // GetAllGroupsByParentId lists only groups, so B appears but C and C2 don't.
                Assert.Equal(new[] { b }, servers.GetAllGroupsByParentId(a).Select(s => s.Id));
                // All descendants come in pre-order, and siblings follow their set order (C2
                // before C). The direct-children query below gives B alone.
                Assert.Equal(new[] { b, c2, c }, servers.GetAllGroupsAndServersByParentId(a).Select(s => s.Id));
                Assert.Equal(new[] { b }, servers.GetDirectGroupsAndServersByParentId(a).Select(s => s.Id));
                // the listed node with its ancestors and descendants, pre-order, and nothing else
                Assert.Equal(new[] { a, b, c2, c }, servers.GetWholeTreeByIds(new[] { b }).Select(s => s.Id));
                Assert.Equal(new[] { a, b, c }, servers.GetWholeTreeByIds(new[] { c }).Select(s => s.Id));
                // With two ids the results are merged. Only the set and the A-before-B-before-C
                // order are checked, not where D falls.
                var whole = servers.GetWholeTreeByIds(new[] { c, d }).Select(s => s.Id).ToList();
                Assert.Equal(new[] { a, b, c, d }.OrderBy(x => x), whole.OrderBy(x => x));
                Assert.True(whole.IndexOf(a) < whole.IndexOf(b) && whole.IndexOf(b) < whole.IndexOf(c));

                // parameters of server C
                Assert.True(parameters.Add(c, "host", "10.0.0.1"));
                Assert.True(parameters.Add(c, "port", "22"));
                // Parameter names are unique per server regardless of case, so "HOST" throws.
                Assert.ThrowsAny<Exception>(() => parameters.Add(c, "HOST", "x"));
                var ps = parameters.GetAllByServerId(c);
                Assert.Equal(new[] { "host", "port" }, ps.Select(x => x.Name));
                Guid p1 = ps[0].Id, p2 = ps[1].Id;
                Assert.True(parameters.EditById(p1, "ip", "10.0.0.2"));
                // Lookup by name ignores case: "IP" finds the parameter that was renamed to "ip".
                var p = parameters.GetByServerIdAndName(c, "IP");
                Assert.Equal((p1, c, "ip", "10.0.0.2"), (p.Id, p.ServerId, p.Name, p.Value));
                // Parameter lookup is scoped by server, so C2 has no "ip".
                Assert.Equal(Guid.Empty, parameters.GetByServerIdAndName(c2, "ip").Id);
                Assert.Equal("22", parameters.GetById(p2).Value);
                Assert.True(parameters.SetOrderByIds(new[] { p2, p1 }));
                Assert.Equal(new[] { p2, p1 }, parameters.GetAllByServerId(c).Select(x => x.Id));
                Assert.True(parameters.DeleteByIds(new[] { p2 }));
                Assert.Equal(new[] { p1 }, parameters.GetAllByServerId(c).Select(x => x.Id));

                // deleting the root group takes its subtree and their parameters
                Assert.True(servers.DeleteByIds(new[] { a }));
                // Deleting A removes B, C and C2 and the parameters of C.
                Assert.Empty(servers.GetByIds(new[] { a, b, c, c2 }));
                Assert.Equal(Guid.Empty, parameters.GetById(p1).Id);
            }
            finally
            {
                // A may already be gone here, so this delete's result is not asserted.
                servers.DeleteByIds(new[] { a, d });
            }
            // D, which had no children, is confirmed deleted.
            Assert.Equal(Guid.Empty, servers.GetById(d).Id);
        }
    }
}
