// 代替 KudySharp 框架 Mtv 的参数绑定（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web;

namespace KudySharp.Web.Mtv
{
    /// <summary>
    /// Binds form and query values (form first) to action parameters by name, ignoring case.
    /// Missing or unparsable values give the parameter's [DefaultValue], else null for strings,
    /// arrays and nullables, else the type's default (false, 0, Guid.Empty, TimeSpan.Zero, ...).
    /// Repeated fields and comma-joined values both fill arrays.
    /// </summary>
    internal static class ActionBinder
    {
        public static object[] Bind(MethodInfo method, HttpRequest request)
        {
            var form = request.Unvalidated.Form;
            var query = request.Unvalidated.QueryString;
            return method.GetParameters().Select(p => BindParameter(p, form[p.Name] ?? query[p.Name])).ToArray();
        }

        private static object BindParameter(ParameterInfo parameter, string raw)
        {
            var type = parameter.ParameterType;
            object value = null;
            if (raw != null)
            {
                try
                {
                    value = Convert(type, raw);
                }
                catch (FormatException) { }
                catch (OverflowException) { }
                catch (ArgumentException) { }
            }
            if (value != null)
                return value;

            var defaultValue = (DefaultValueAttribute)parameter.GetCustomAttributes(typeof(DefaultValueAttribute), false).FirstOrDefault();
            if (defaultValue != null)
                return defaultValue.Value;
            return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
        }

        // Returns null when the value gives nothing (for example "" for a Guid?).
        private static object Convert(Type type, string raw)
        {
            if (type == typeof(string))
                return raw;

            if (type.IsArray)
            {
                var elementType = type.GetElementType();
                var parts = raw.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
                var array = Array.CreateInstance(elementType, parts.Length);
                for (int i = 0; i < parts.Length; i++)
                    array.SetValue(Convert(elementType, parts[i]), i);
                return array;
            }

            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            var text = raw.Trim();
            if (text.Length == 0)
                return null;

            if (underlying == typeof(bool))
            {
                // A checkbox with a hidden "false" posts "true,false"; the first value counts.
                var first = text.Split(',')[0].Trim();
                return first.Equals("true", StringComparison.OrdinalIgnoreCase)
                    || first.Equals("on", StringComparison.OrdinalIgnoreCase)
                    || first == "1";
            }
            if (underlying == typeof(Guid))
                return Guid.Parse(text);
            if (underlying.IsEnum)
                return Enum.Parse(underlying, text, true);
            if (underlying == typeof(TimeSpan))
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            if (underlying == typeof(DateTime))
                return DateTime.Parse(text, CultureInfo.CurrentCulture);
            return System.Convert.ChangeType(text, underlying, CultureInfo.InvariantCulture);
        }
    }
}
