// 代替 KudySharp 框架的 IModule / ModuleBase（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.ServiceModel.Description;

namespace KudySharp.Frameworks.WcfModuleFramework
{
    /// <summary>
    /// A module: one WCF service (contract + implementation) served by ModuleHost under ServiceName.
    /// </summary>
    public interface IModule
    {
        string Token { get; }
        string ServiceName { get; }
        string ServiceDescription { get; }
        IChannelVerifier ChannelVerifier { get; }
    }

    /// <summary>What the host and the client need from a module beyond IModule.</summary>
    internal interface IModuleBinding
    {
        Type ContractType { get; }
        Type ServiceType { get; }
        /// <summary>The behaviour that carries the module's channel context (host side when module is given).</summary>
        IEndpointBehavior CreateContextBehavior(IModule hostedModule);
        void ClearReturnMessage();
    }

    /// <summary>
    /// Base of every module: TContract is the service contract, TService its implementation,
    /// TContext the channel context carried in a SOAP header on every call.
    /// </summary>
    public abstract class ModuleBase<TContext, TContract, TService> : IModule, IModuleBinding
        where TContext : ChannelContextBase<TContext>, new()
        where TService : TContract, new()
    {
        /// <summary>Registration key; the host serves the module only when its TokenResolver accepts it.</summary>
        public abstract string Token { get; }

        /// <summary>The name the service is served under: http://host:port/ServiceName.</summary>
        public virtual string ServiceName => typeof(TService).Name;

        public virtual string ServiceDescription => ServiceName;

        /// <summary>Runs on the host for every call; null means no verification.</summary>
        public virtual IChannelVerifier ChannelVerifier => null;

        Type IModuleBinding.ContractType => typeof(TContract);

        Type IModuleBinding.ServiceType => typeof(TService);

        IEndpointBehavior IModuleBinding.CreateContextBehavior(IModule hostedModule)
        {
            return new ChannelContextBehavior<TContext>(hostedModule);
        }

        void IModuleBinding.ClearReturnMessage()
        {
            ChannelContextBase<TContext>.Current.ReturnMessage = null;
        }
    }
}
