// 代替 KudySharp 框架的 ModuleHost（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;

namespace KudySharp.Frameworks.WcfModuleFramework
{
    /// <summary>Where ModuleHost serves a module: http://GetHost(name):GetPort(name)/name.</summary>
    public interface IPortConfigManager
    {
        string GetHost(string serviceName);
        int GetPort(string serviceName);
    }

    /// <summary>
    /// Serves modules over WCF (BasicHttpBinding), each at http://host:port/ServiceName.
    /// Open() finds every non-abstract IModule class with a parameterless constructor in the
    /// AppDomain's assemblies (after loading the .dll/.exe files of the base directory) and serves
    /// those whose Token the TokenResolver accepts; Close() stops them.
    /// </summary>
    public class ModuleHost
    {
        private readonly List<ServiceHost> hosts = new List<ServiceHost>();

        /// <summary>Checks each module's Token; null (the default) serves every module.</summary>
        public virtual ITokenResolver TokenResolver => null;

        /// <summary>Default: appSetting "WcfModuleFramework.Address" ("host:port", default 127.0.0.1:12321) for every module.</summary>
        public virtual IPortConfigManager PortConfigManager => AppSettingPortConfigManager.Instance;

        public void Open()
        {
            foreach (var type in FindModuleTypes())
            {
                var module = (IModule)Activator.CreateInstance(type);
                var binding = module as IModuleBinding;
                if (binding == null)
                {
                    Console.WriteLine($"Module {type.FullName} skipped: it does not derive from ModuleBase.");
                    continue;
                }
                var resolver = TokenResolver;
                if (resolver != null && !resolver.VerifyToken(module.ServiceName, module.Token))
                {
                    Console.WriteLine($"Module {type.FullName} skipped: token of {module.ServiceName} is not valid.");
                    continue;
                }

                var ports = PortConfigManager;
                var address = new Uri($"http://{ports.GetHost(module.ServiceName)}:{ports.GetPort(module.ServiceName)}/{module.ServiceName}");
                var host = new ServiceHost(binding.ServiceType, address);
                var endpoint = host.AddServiceEndpoint(binding.ContractType, ModuleBinding.Create(), "");
                KudySharp.Utility.PagedListServiceKnownTypes.Apply(endpoint.Contract);
                endpoint.Behaviors.Add(binding.CreateContextBehavior(module));
                host.Open();
                hosts.Add(host);
                Console.WriteLine($"Module {module.ServiceName} ({module.ServiceDescription}) served at {address}");
            }
        }

        public void Close()
        {
            foreach (var host in hosts)
            {
                try
                {
                    host.Close();
                }
                catch (CommunicationException)
                {
                    host.Abort();
                }
                catch (TimeoutException)
                {
                    host.Abort();
                }
            }
            hosts.Clear();
        }

        private static IEnumerable<Type> FindModuleTypes()
        {
            // Load the program's own assemblies that nothing has loaded yet.
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.FullName));
            var files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll")
                .Concat(Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.exe"));
            foreach (var file in files)
            {
                try
                {
                    var name = AssemblyName.GetAssemblyName(file);
                    if (!loaded.Contains(name.FullName))
                    {
                        Assembly.Load(name);
                    }
                }
                catch (Exception)
                {
                    // not a loadable assembly
                }
            }

            var types = new List<Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic || assembly.GlobalAssemblyCache)
                {
                    continue;
                }
                Type[] assemblyTypes;
                try
                {
                    assemblyTypes = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    assemblyTypes = ex.Types.Where(t => t != null).ToArray();
                }
                types.AddRange(assemblyTypes.Where(t => typeof(IModule).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract
                    && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null));
            }
            return types.OrderBy(t => t.FullName);
        }
    }

    internal sealed class AppSettingPortConfigManager : IPortConfigManager
    {
        public static readonly AppSettingPortConfigManager Instance = new AppSettingPortConfigManager();

        private string[] HostAndPort()
        {
            var value = ConfigurationManager.AppSettings["WcfModuleFramework.Address"];
            return (string.IsNullOrEmpty(value) ? "127.0.0.1:12321" : value).Split(':');
        }

        public string GetHost(string serviceName) => HostAndPort()[0];

        public int GetPort(string serviceName) => int.Parse(HostAndPort()[1]);
    }
}
