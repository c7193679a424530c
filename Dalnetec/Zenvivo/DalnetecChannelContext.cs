/*
 * Carries per-call caller data in a named message header. The system id, the logged-in user and
 * the user's address are stored by key in the base context's indexer, and each getter returns a
 * default rather than null when its key is absent.
 */
using System;
using KudySharp.Utility;
using KudySharp.Frameworks.WcfModuleFramework;
using Dalnetec.Model;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// 调用上下文
    /// <para>创建日期：2016-05-05；修改日期：2016-05-05</para>
    /// </summary>
    public sealed class DalnetecChannelContext : ChannelContextBase<DalnetecChannelContext>
    {
        /// <summary>
        /// 上下文请求头节点名称
        /// </summary>
        protected override string ContextHeaderLocalName
        {
            get
            {
                return "DalnetecChannelContextHeader";
            }
        }

        /// <summary>
        /// 上下文请求头节点命名空间
        /// </summary>
        protected override string ContextHeaderNamespace
        {
            get
            {
                return "http://dalnetec.domain.com";
            }
        }

        /// <summary>
        /// 用户系统Id
        /// </summary>
        public Guid SystemId
        {
            get
            {
                // A missing value reads as Guid.Empty, which the global channel verifier rejects.
                return (Guid)(this["__SystemId"] ?? Guid.Empty);
            }
            set
            {
                this["__SystemId"] = value;
            }
        }
        /// <summary>
        /// 当前登录用户信息
        /// </summary>
        public LoginedUserModel User
        {
            get
            {
                string json = (string)this["__User"];
                // The user is stored as AES-encrypted JSON. An absent or empty value is replaced
                // by "{}" without decryption and deserializes to a blank model.
                if (string.IsNullOrEmpty(json))
                {
                    json = "{}";
                }
                else
                {
                    json = Dalnetec.Utility.AppUtils.AESDecrypt(json);
                }

                return ObjectSerializer.ConvertFromJsonStringEx<LoginedUserModel>(json);
            }
            set
            {
                // Null is stored as a blank model, so reading back after assigning null gives an
                // empty model rather than null.
                string json = ObjectSerializer.ConvertToJsonStringEx(value ?? new LoginedUserModel());
                json = Dalnetec.Utility.AppUtils.AESEncrypt(json);
                this["__User"] = json;
            }
        }
        /// <summary>
        /// 用户IP地址
        /// </summary>
        public string UserIpAddress
        {
            get
            {
                return (string)this["__UserIpAddress"] ?? "";
            }
            set
            {
                this["__UserIpAddress"] = value;
            }
        }
    }
}
