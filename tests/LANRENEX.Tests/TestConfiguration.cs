using System;
using System.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace LANRENEX.Tests
{
    internal static class TestConfiguration
    {
        /// <summary>
        /// Mono's HttpRuntime, which System.Web types start on first use, puts the web
        /// configuration in place of App.config; start it here and keep App.config.
        /// </summary>
        [ModuleInitializer]
        internal static void KeepAppConfig()
        {
            var settings = ConfigurationManager.AppSettings.Count;
            var field = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            var config = field.GetValue(null);
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            field.SetValue(null, config);
        }
    }
}
