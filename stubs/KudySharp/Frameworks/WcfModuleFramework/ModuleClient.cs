// 代替 KudySharp 框架的 ModuleClient（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.Collections.Concurrent;
using System.ServiceModel;

namespace KudySharp.Frameworks.WcfModuleFramework
{
    /// <summary>
    /// Calls a module served by ModuleHost at http://server:port/ServiceName.
    /// Set the module's context (TContext.Current) inside the action before calling the proxy;
    /// after the call Current holds the context the host sent back (e.g. its ReturnMessage).
    /// Failures (unreachable host, refused channel, faults) are thrown to the caller.
    /// </summary>
    public static class ModuleClient
    {
        private static readonly ConcurrentDictionary<string, ChannelFactory> factories = new ConcurrentDictionary<string, ChannelFactory>();

        /// <param name="routingServers">Accepted and ignored (calls go straight to server:port).</param>
        public static void CreateChannel<TModule, TChannel>(string server, int port, Action<TChannel> action, params string[] routingServers)
            where TModule : IModule, new()
        {
            CreateChannel<TModule, TChannel, object>(server, port, proxy => { action(proxy); return null; }, routingServers);
        }

        /// <param name="routingServers">Accepted and ignored (calls go straight to server:port).</param>
        public static TResult CreateChannel<TModule, TChannel, TResult>(string server, int port, Func<TChannel, TResult> action, params string[] routingServers)
            where TModule : IModule, new()
        {
            var module = new TModule();
            var binding = module as IModuleBinding;
            if (binding == null)
            {
                throw new InvalidOperationException(typeof(TModule).FullName + " does not derive from ModuleBase.");
            }

            var factory = GetFactory<TChannel>(binding, $"http://{server}:{port}/{module.ServiceName}");
            binding.ClearReturnMessage();
            var proxy = factory.CreateChannel();
            var channel = (IClientChannel)proxy;
            try
            {
                var result = action(proxy);
                channel.Close();
                return result;
            }
            catch
            {
                channel.Abort();
                throw;
            }
        }

        private static ChannelFactory<TChannel> GetFactory<TChannel>(IModuleBinding binding, string address)
        {
            string key = typeof(TChannel).AssemblyQualifiedName + "|" + address;
            if (factories.TryGetValue(key, out ChannelFactory cached) && cached.State != CommunicationState.Faulted && cached.State != CommunicationState.Closed)
            {
                return (ChannelFactory<TChannel>)cached;
            }
            var factory = new ChannelFactory<TChannel>(ModuleBinding.Create(), new EndpointAddress(address));
            factory.Endpoint.Behaviors.Add(binding.CreateContextBehavior(null));
            factories[key] = factory;
            return factory;
        }
    }
}
