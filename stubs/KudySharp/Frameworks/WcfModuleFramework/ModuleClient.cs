// 代替 KudySharp 框架的 ModuleClient（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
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

            // One factory per call: on Mono, aborting a faulted channel disposes its factory's transport.
            var factory = new ChannelFactory<TChannel>(ModuleBinding.Create(), new EndpointAddress($"http://{server}:{port}/{module.ServiceName}"));
            KudySharp.Utility.PagedListServiceKnownTypes.Apply(factory.Endpoint.Contract);
            factory.Endpoint.Behaviors.Add(binding.CreateContextBehavior(null));
            binding.ClearReturnMessage();
            IClientChannel channel = null;
            try
            {
                var proxy = factory.CreateChannel();
                channel = (IClientChannel)proxy;
                var result = action(proxy);
                channel.Close();
                factory.Close();
                return result;
            }
            catch
            {
                channel?.Abort();
                factory.Abort();
                throw;
            }
        }
    }
}
