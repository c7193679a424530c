// 代替 KudySharp 框架的令牌解析类型（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;

namespace KudySharp.Frameworks.WcfModuleFramework
{
    /// <summary>Makes and checks module tokens (ModuleHost calls VerifyToken(ServiceName, Token)).</summary>
    public interface ITokenResolver
    {
        string GenerateToken(string serviceName);
        bool VerifyToken(string serviceName, string tokenToVerify);
    }

    public abstract class TokenResolverBase<T> : ITokenResolver where T : TokenResolverBase<T>, new()
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        public static T Instance => instance.Value;

        public abstract string GenerateToken(string serviceName);

        public abstract bool VerifyToken(string serviceName, string tokenToVerify);
    }
}
