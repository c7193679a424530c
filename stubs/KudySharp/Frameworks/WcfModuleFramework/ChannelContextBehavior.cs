// 代替 KudySharp 框架的通道上下文传递（无包源提供）：框架内部实现，项目不直接调用。
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace KudySharp.Frameworks.WcfModuleFramework
{
    /// <summary>
    /// Carries ChannelContextBase&lt;TContext&gt;.Current in a SOAP header, out and back.
    /// Caller: header added to the request from Current, reply header read back into Current.
    /// Host: request header read into a new context (Current for the call), the module's verifier run,
    /// the context written into the reply.
    /// </summary>
    internal sealed class ChannelContextBehavior<TContext> : IEndpointBehavior, IClientMessageInspector, IDispatchMessageInspector
        where TContext : ChannelContextBase<TContext>, new()
    {
        private readonly IModule module;

        /// <param name="module">The hosted module (host side), null on the caller's side.</param>
        public ChannelContextBehavior(IModule module)
        {
            this.module = module;
        }

        // ---- caller ----

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            request.Headers.Add(ChannelContextBase<TContext>.Current.CreateHeader());
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            if (reply != null)
            {
                ChannelContextBase<TContext>.Current.ReadHeader(reply);
            }
        }

        // ---- host ----

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            var context = new TContext();
            context.ReadHeader(request);
            request.Properties.TryGetValue(RemoteEndpointMessageProperty.Name, out object endpoint);
            context.SetRemoteEndpoint(endpoint as RemoteEndpointMessageProperty);
            request.Properties[ChannelContextBase<TContext>.PropertyKey] = context;

            var verifier = module.ChannelVerifier;
            if (verifier != null)
            {
                var result = verifier.VerifyChannel(context, request);
                if (result == null || !result.IsValid)
                {
                    throw new FaultException(result?.Message ?? "The channel is not valid.");
                }
            }
            return context;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            var context = correlationState as TContext;
            if (reply != null && context != null)
            {
                reply.Headers.Add(context.CreateHeader());
            }
        }

        // ---- IEndpointBehavior ----

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }

    internal static class ModuleBinding
    {
        /// <summary>The binding of host and caller: BasicHttpBinding with generous limits.</summary>
        public static Binding Create()
        {
            var binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxBufferPoolSize = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            binding.ReaderQuotas.MaxDepth = 128;
            binding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            return binding;
        }
    }
}
