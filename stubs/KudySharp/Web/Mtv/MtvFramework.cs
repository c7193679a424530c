// 代替 KudySharp 框架 Mtv 的注册与分派（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Web;
using System.Web.Compilation;
using System.Web.Routing;
using System.Web.SessionState;

namespace KudySharp.Web.Mtv
{
    public class MtvLanguage
    {
        public MtvLanguage(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class MtvConfig
    {
        /// <summary>From appSettings "KudySharp.Mtv.Languages" (comma-separated names), default "zh-CN".</summary>
        public IEnumerable<MtvLanguage> Languages { get; internal set; }
    }

    /// <summary>
    /// Finds the [Mode] classes, their [Action] methods and the GlobalFilterAttribute subclasses, and
    /// routes /{mode}/{action} (default Home/Index) to them through System.Web.Routing, with a
    /// handler that has session state.
    /// </summary>
    public static class MtvFramework
    {
        internal const string Theme = "Default";

        private static readonly object SyncRoot = new object();
        private static Dictionary<string, ModeEntry> modes = new Dictionary<string, ModeEntry>(StringComparer.OrdinalIgnoreCase);
        private static List<FilterAttribute> globalFilters = new List<FilterAttribute>();
        private static bool routeAdded;
        private static MtvConfig config;

        public static MtvConfig Config
        {
            get
            {
                if (config == null)
                {
                    var setting = ConfigurationManager.AppSettings["KudySharp.Mtv.Languages"];
                    var names = (string.IsNullOrEmpty(setting) ? "zh-CN" : setting)
                        .Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(n => n.Trim()).Where(n => n.Length > 0);
                    config = new MtvConfig { Languages = names.Select(n => new MtvLanguage(n)).ToList() };
                }
                return config;
            }
        }

        /// <summary>Scans the loaded assemblies and those of the application's bin folder, and installs the route.</summary>
        public static void RegisterModeAssemblies()
        {
            var assemblies = new HashSet<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            if (HttpRuntime.AppDomainAppId != null)
            {
                foreach (Assembly assembly in BuildManager.GetReferencedAssemblies())
                    assemblies.Add(assembly);
            }

            var foundModes = new Dictionary<string, ModeEntry>(StringComparer.OrdinalIgnoreCase);
            var foundFilters = new List<FilterAttribute>();
            foreach (var assembly in assemblies)
            {
                if (assembly.IsDynamic) continue;
                foreach (var type in GetTypes(assembly))
                {
                    if (type.IsAbstract || type.IsGenericTypeDefinition) continue;

                    if (typeof(Mode).IsAssignableFrom(type) && type.IsDefined(typeof(ModeAttribute), false))
                    {
                        var entry = new ModeEntry(type);
                        foundModes[entry.Name] = entry;
                    }
                    else if (typeof(GlobalFilterAttribute).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        foundFilters.Add((FilterAttribute)Activator.CreateInstance(type));
                    }
                }
            }

            lock (SyncRoot)
            {
                modes = foundModes;
                globalFilters = foundFilters;
                if (!routeAdded)
                {
                    RouteTable.Routes.Add(new Route("{mode}/{action}",
                        new RouteValueDictionary { { "mode", "Home" }, { "action", "Index" } },
                        new MtvRouteHandler()));
                    routeAdded = true;
                }
            }
        }

        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>Runs one request: 404 for an unknown mode or action.</summary>
        internal static void Execute(HttpContext context, string modeName, string actionName)
        {
            ModeEntry entry;
            MethodInfo method;
            if (modeName == null || actionName == null
                || !modes.TryGetValue(modeName, out entry)
                || !entry.Actions.TryGetValue(actionName, out method))
            {
                throw new HttpException(404, "Not found: /" + modeName + "/" + actionName);
            }

            var mode = (Mode)Activator.CreateInstance(entry.Type);
            mode.Attach(context, entry.Name, method.Name);

            // Authorization: global, then the class's, then the action's; exceptions the other way round.
            var filters = new List<FilterAttribute>(globalFilters);
            filters.AddRange(entry.Type.GetCustomAttributes(typeof(FilterAttribute), true).Cast<FilterAttribute>());
            filters.AddRange(method.GetCustomAttributes(typeof(FilterAttribute), true).Cast<FilterAttribute>());

            try
            {
                mode.CallInitialize();

                var authorizationContext = new AuthorizationContext(mode);
                foreach (var filter in filters.OfType<IAuthorizationFilter>())
                {
                    filter.OnAuthorization(authorizationContext);
                    if (authorizationContext.FilterResult != null)
                    {
                        authorizationContext.FilterResult();
                        return;
                    }
                }

                var arguments = ActionBinder.Bind(method, context.Request);
                try
                {
                    method.Invoke(mode, arguments);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            catch (Exception e) when (!(e is ThreadAbortException))
            {
                var exceptionContext = new ExceptionContext(context, e);
                for (int i = filters.Count - 1; i >= 0; i--)
                {
                    var exceptionFilter = filters[i] as IExceptionFilter;
                    if (exceptionFilter != null)
                        exceptionFilter.OnException(exceptionContext);
                }
                if (!exceptionContext.ExceptionHandled)
                    throw;
                if (exceptionContext.FilterResult != null)
                    exceptionContext.FilterResult();
            }
        }

        private class ModeEntry
        {
            public ModeEntry(Type type)
            {
                Type = type;
                Name = type.Name.EndsWith("Mode", StringComparison.Ordinal) && type.Name.Length > 4
                    ? type.Name.Substring(0, type.Name.Length - 4)
                    : type.Name;
                Actions = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
                foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (method.IsDefined(typeof(ActionAttribute), true) && !method.IsGenericMethodDefinition)
                        Actions[method.Name] = method;
                }
            }

            public Type Type { get; private set; }
            public string Name { get; private set; }
            public Dictionary<string, MethodInfo> Actions { get; private set; }
        }
    }

    internal class MtvRouteHandler : IRouteHandler
    {
        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            return new MtvHttpHandler(
                requestContext.RouteData.Values["mode"] as string,
                requestContext.RouteData.Values["action"] as string);
        }
    }

    /// <summary>Implements IRequiresSessionState so that Session exists for every action.</summary>
    internal class MtvHttpHandler : IHttpHandler, IRequiresSessionState
    {
        private readonly string modeName;
        private readonly string actionName;

        public MtvHttpHandler(string modeName, string actionName)
        {
            this.modeName = modeName;
            this.actionName = actionName;
        }

        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            MtvFramework.Execute(context, modeName, actionName);
        }
    }
}
