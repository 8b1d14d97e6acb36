// Stand-in for OWIN and Katana (Owin, Microsoft.Owin, Microsoft.Owin.Security), which are not
// served here: only the members the site calls. The OWIN startup class is run once at application
// start (see Start.cs), and each request gets its own context holding one instance of every type
// that the startup registered with CreatePerOwinContext.
namespace Owin
{
    using System;
    using System.Collections.Generic;
    using Microsoft.AspNet.Identity.Owin;
    using Microsoft.Owin;

    public interface IAppBuilder
    {
        IDictionary<Type, Func<IOwinContext, object>> Factories { get; }
    }

    public static class AppBuilderExtensions
    {
        public static IAppBuilder CreatePerOwinContext<T>(this IAppBuilder app, Func<T> createCallback) where T : class
        {
            // Instances are never disposed here; Katana's registration disposes each one when its
            // request ends.
            app.Factories[typeof(T)] = context => createCallback();
            return app;
        }

        public static IAppBuilder CreatePerOwinContext<T>(this IAppBuilder app, Func<IdentityFactoryOptions<T>, IOwinContext, T> createCallback) where T : class
        {
            app.Factories[typeof(T)] = context => createCallback(new IdentityFactoryOptions<T>(), context);
            return app;
        }
    }
}

namespace Microsoft.Owin
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Security;
    using Microsoft.Owin.Security;

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class OwinStartupAttribute : Attribute
    {
        public OwinStartupAttribute(Type startupType)
        {
            StartupType = startupType;
        }

        public Type StartupType { get; private set; }
    }

    public interface IOwinContext
    {
        IAuthenticationManager Authentication { get; }

        T Get<T>();
    }

    public class AppBuilder : global::Owin.IAppBuilder
    {
        public static readonly AppBuilder Instance = new AppBuilder();

        public IDictionary<Type, Func<IOwinContext, object>> Factories { get; } = new Dictionary<Type, Func<IOwinContext, object>>();
    }

    public class OwinContext : IOwinContext, IAuthenticationManager
    {
        private readonly Dictionary<Type, object> _items = new Dictionary<Type, object>();

        public IAuthenticationManager Authentication => this;

        public T Get<T>()
        {
            object item;
            if (!_items.TryGetValue(typeof(T), out item))
            {
                Func<IOwinContext, object> factory;
                item = AppBuilder.Instance.Factories.TryGetValue(typeof(T), out factory) ? factory(this) : null;
                _items[typeof(T)] = item;
            }
            return (T)item;
        }

        public void SignOut(params string[] authenticationTypes)
        {
            // The given authentication types are ignored and the Forms cookie is removed; the
            // library signs out only the named types.
            FormsAuthentication.SignOut();
        }
    }
}

namespace Microsoft.Owin.Security
{
    public interface IAuthenticationManager
    {
        void SignOut(params string[] authenticationTypes);
    }
}

namespace System.Web
{
    using Microsoft.Owin;

    public static class HttpContextBaseExtensions
    {
        public static IOwinContext GetOwinContext(this HttpContextBase context)
        {
            var owin = context.Items["owin.Context"] as IOwinContext;
            // A missing context is created here; the library throws when the request has no OWIN
            // environment.
            if (owin == null)
            {
                owin = new OwinContext();
                context.Items["owin.Context"] = owin;
            }
            return owin;
        }
    }
}
