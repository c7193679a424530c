// 代替 KudySharp 框架的通道验证类型（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.ServiceModel.Channels;

namespace KudySharp.Frameworks.WcfModuleFramework
{
    /// <summary>
    /// Checks every incoming call on the host. contextState is the call's channel context
    /// (the module's TContext), message the incoming request.
    /// </summary>
    public interface IChannelVerifier
    {
        VerifyChannelResult VerifyChannel(object contextState, Message message);
    }

    public abstract class ChannelVerifierBase<T> : IChannelVerifier where T : ChannelVerifierBase<T>, new()
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        public static T Instance => instance.Value;

        public virtual VerifyChannelResult VerifyChannel(object contextState, Message message)
        {
            return VerifyChannelResult.Valid;
        }
    }

    public class VerifyChannelResult
    {
        public static readonly VerifyChannelResult Valid = new VerifyChannelResult(true, null);

        public VerifyChannelResult(bool isValid, string message)
        {
            IsValid = isValid;
            Message = message;
        }

        public bool IsValid { get; }

        /// <summary>Why the call is refused; the caller receives it as the FaultException's message.</summary>
        public string Message { get; }
    }
}
