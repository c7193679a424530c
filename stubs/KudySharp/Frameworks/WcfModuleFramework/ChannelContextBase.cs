// 代替 KudySharp 框架的 ChannelContextBase（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Web;
using Newtonsoft.Json;

namespace KudySharp.Frameworks.WcfModuleFramework
{
    /// <summary>
    /// Values that travel with every module call in a SOAP header (ContextHeaderLocalName @ ContextHeaderNamespace),
    /// from the caller to the host and back with the reply.
    /// Current is, on the host, the context of the call being served; on the caller, one context per
    /// HTTP request (HttpContext.Items) or, outside a request, per thread.
    /// </summary>
    public abstract class ChannelContextBase<T> where T : ChannelContextBase<T>, new()
    {
        internal static readonly string PropertyKey = "WcfModuleFramework.ChannelContext:" + typeof(T).FullName;

        [ThreadStatic]
        private static T threadContext;

        private Dictionary<string, object> values = new Dictionary<string, object>();
        private string remoteAddress;
        private int remotePort;

        public static T Current
        {
            get
            {
                // Host: the context of the call being served (put into the request's properties by the inspector).
                var operation = OperationContext.Current;
                var properties = operation?.IncomingMessageProperties;
                if (properties != null && properties.TryGetValue(PropertyKey, out object served) && served is T)
                {
                    return (T)served;
                }

                // Caller: one context per HTTP request, else per thread.
                var http = HttpContext.Current;
                if (http != null)
                {
                    var context = http.Items[PropertyKey] as T;
                    if (context == null)
                    {
                        context = new T();
                        http.Items[PropertyKey] = context;
                    }
                    return context;
                }
                return threadContext ?? (threadContext = new T());
            }
        }

        protected abstract string ContextHeaderLocalName { get; }

        protected abstract string ContextHeaderNamespace { get; }

        /// <summary>A missing key gives null; setting null removes the key.</summary>
        public object this[string key]
        {
            get
            {
                values.TryGetValue(key, out object value);
                return value;
            }
            set
            {
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
            }
        }

        /// <summary>Message from the host to the caller (set during the call, readable by the caller afterwards).</summary>
        public string ReturnMessage
        {
            get { return (string)this["__ReturnMessage"]; }
            set { this["__ReturnMessage"] = value; }
        }

        /// <summary>The appSettings of the running program (on the host: the host's).</summary>
        public NameValueCollection GetConfig()
        {
            return ConfigurationManager.AppSettings;
        }

        /// <summary>
        /// On the host: the caller's address, the bare IP when ipOnly is true, else "ip:port".
        /// Null on the caller's side.
        /// </summary>
        public string GetRemoteEndpointAddress(bool ipOnly)
        {
            if (remoteAddress == null || ipOnly)
            {
                return remoteAddress;
            }
            return remoteAddress + ":" + remotePort;
        }

        // ---- used by ChannelContextBehavior ----

        internal MessageHeader CreateHeader()
        {
            // Each value with its type, so that e.g. a Guid comes back as a Guid.
            var entries = new List<string[]>();
            foreach (var pair in values)
            {
                entries.Add(new[] { pair.Key, pair.Value.GetType().AssemblyQualifiedName, JsonConvert.SerializeObject(pair.Value) });
            }
            return MessageHeader.CreateHeader(ContextHeaderLocalName, ContextHeaderNamespace, JsonConvert.SerializeObject(entries));
        }

        /// <summary>Replaces the values with those of the message's header; false when the message has none.</summary>
        internal bool ReadHeader(Message message)
        {
            int index = message.Headers.FindHeader(ContextHeaderLocalName, ContextHeaderNamespace);
            if (index < 0)
            {
                return false;
            }
            var entries = JsonConvert.DeserializeObject<List<string[]>>(message.Headers.GetHeader<string>(index));
            values.Clear();
            foreach (var entry in entries ?? new List<string[]>())
            {
                var type = Type.GetType(entry[1], false);
                values[entry[0]] = type != null ? JsonConvert.DeserializeObject(entry[2], type) : JsonConvert.DeserializeObject(entry[2]);
            }
            return true;
        }

        internal void SetRemoteEndpoint(RemoteEndpointMessageProperty endpoint)
        {
            remoteAddress = endpoint?.Address;
            remotePort = endpoint?.Port ?? 0;
        }
    }
}
