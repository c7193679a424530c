/*
 * Bundles a UserModel profile, a RoleModel list, a permission dictionary keyed by string and a
 * LoginStateModel into one serializable object with no logic of its own.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dalnetec.Model
{
    /// <summary>
    /// 已登录用户：资料、角色、权限与登录状态
    /// </summary>
    [Serializable]
    [DataContract]
    public class LoginedUserModel
    {
        private UserModel profile;
        [DataMember]
        public UserModel Profile
        {
            get { return profile; }
            set { profile = value; }
        }

        private IList<RoleModel> roles;
        [DataMember]
        public IList<RoleModel> Roles
        {
            get { return roles; }
            set { roles = value; }
        }

        private Dictionary<string, PermissionValueModel> permissions;
        [DataMember]
        public Dictionary<string, PermissionValueModel> Permissions
        {
            get { return permissions; }
            set { permissions = value; }
        }

        private LoginStateModel loginState;
        [DataMember]
        public LoginStateModel LoginState
        {
            get { return loginState; }
            set { loginState = value; }
        }

        /// <summary>
        /// Gives all four members empty objects, so a new instance never returns null from them.
        /// Dictionary keys use the default case-sensitive comparer. DataContractSerializer skips
        /// this constructor, so a member missing from the data stays null.
        /// </summary>
        public LoginedUserModel()
        {
            profile = new UserModel();
            roles = new List<RoleModel>();
            permissions = new Dictionary<string, PermissionValueModel>();
            loginState = new LoginStateModel();
        }
    }
}
