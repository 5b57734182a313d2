// Stands in for Nancy's DefaultNancyBootstrapper, pipelines, conventions with static content,
// TinyIoC container and cookie sessions (Nancy 1.x), as far as a bootstrapper overrides or calls them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Nancy.Bootstrapper;
using Nancy.Conventions;
using Nancy.Responses;
using Nancy.TinyIoc;
using Newtonsoft.Json;

namespace Nancy
{
    public class DefaultNancyBootstrapper
    {
        private readonly TinyIoCContainer container = new TinyIoCContainer();
        private readonly Pipelines pipelines = new Pipelines();
        internal readonly NancyConventions Conventions = new NancyConventions();

        protected virtual NancyInternalConfiguration InternalConfiguration
        {
            // The value is never read in this stub, unlike Nancy, which builds its internal
            // services from the configuration this property returns.
            get { return NancyInternalConfiguration.Default; }
        }

        /// <summary>
        /// This body is empty here, so nothing is registered unless an override registers it;
        /// Nancy's DefaultNancyBootstrapper instead auto-registers the types it scans from the
        /// loaded assemblies.
        /// </summary>
        protected virtual void ConfigureApplicationContainer(TinyIoCContainer existingContainer)
        {
        }

        protected virtual void ConfigureConventions(NancyConventions nancyConventions)
        {
        }

        protected virtual void ApplicationStartup(TinyIoCContainer container, IPipelines pipelines)
        {
        }

        protected virtual void RequestStartup(TinyIoCContainer container, IPipelines pipelines, NancyContext context)
        {
        }

        internal void Initialise()
        {
            ConfigureApplicationContainer(container);
            ConfigureConventions(Conventions);
            ApplicationStartup(container, pipelines);
            JsonResponse.Serializer = (JsonSerializer)container.Resolve(typeof(JsonSerializer)) ?? JsonResponse.Serializer;
        }

        /// <summary>
        /// The pipelines of one request: the application's, plus what RequestStartup adds.
        /// </summary>
        internal Pipelines StartRequest(NancyContext context)
        {
            Pipelines requestPipelines = new Pipelines(pipelines);
            RequestStartup(container, requestPipelines, context);
            return requestPipelines;
        }
    }

    public class BeforePipeline
    {
        internal readonly List<Func<NancyContext, Response>> Items = new List<Func<NancyContext, Response>>();

        public void AddItemToEndOfPipeline(Func<NancyContext, Response> item)
        {
            Items.Add(item);
        }

        internal Response Invoke(NancyContext context)
        {
            foreach (Func<NancyContext, Response> item in Items)
            {
                Response response = item(context);
                if (response != null)
                {
                    return response;
                }
            }
            return null;
        }
    }

    public class AfterPipeline
    {
        internal readonly List<Action<NancyContext>> Items = new List<Action<NancyContext>>();

        public void AddItemToEndOfPipeline(Action<NancyContext> item)
        {
            Items.Add(item);
        }

        internal void Invoke(NancyContext context)
        {
            Items.ForEach(item => item(context));
        }
    }
}

namespace Nancy.Bootstrapper
{
    public interface IPipelines
    {
        BeforePipeline BeforeRequest { get; }
        AfterPipeline AfterRequest { get; }
    }

    internal class Pipelines : IPipelines
    {
        public Pipelines()
        {
            BeforeRequest = new BeforePipeline();
            AfterRequest = new AfterPipeline();
        }

        public Pipelines(Pipelines application) : this()
        {
            BeforeRequest.Items.AddRange(application.BeforeRequest.Items);
            AfterRequest.Items.AddRange(application.AfterRequest.Items);
        }

        public BeforePipeline BeforeRequest { get; private set; }
        public AfterPipeline AfterRequest { get; private set; }
    }

    public class NancyInternalConfiguration
    {
        public static NancyInternalConfiguration Default
        {
            get { return new NancyInternalConfiguration(); }
        }
    }
}

namespace Nancy.Conventions
{
    public class NancyConventions
    {
        public NancyConventions()
        {
            // The list starts empty here, so no folder is served until ConfigureConventions adds
            // one; Nancy's default conventions already serve the Content folder.
            StaticContentsConventions = new List<Func<NancyContext, string, Response>>();
        }

        /// <summary>
        /// Each takes the context and the application's root folder and gives the file's response, or null.
        /// </summary>
        public IList<Func<NancyContext, string, Response>> StaticContentsConventions { get; set; }
    }

    public static class StaticContentConventionBuilder
    {
        public static Func<NancyContext, string, Response> AddDirectory(string requestedPath, string contentPath)
        {
            string prefix = "/" + requestedPath.Trim('/') + "/";
            return (context, rootPath) =>
            {
                if (!context.Request.Path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                string folder = Path.GetFullPath(Path.Combine(rootPath, contentPath.Trim('/')));
                string file = Path.GetFullPath(Path.Combine(folder, context.Request.Path.Substring(prefix.Length)));
                if (!file.StartsWith(folder + Path.DirectorySeparatorChar) || !File.Exists(file))
                {
                    return null;
                }
                return new Response
                {
                    ContentType = MimeMapping.GetMimeMapping(file),
                    Contents = stream => { using (FileStream content = File.OpenRead(file)) { content.CopyTo(stream); } }
                };
            };
        }
    }
}

namespace Nancy.TinyIoc
{
    public sealed class TinyIoCContainer
    {
        private readonly Dictionary<Type, Type> registrations = new Dictionary<Type, Type>();

        public void Register<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            registrations[typeof(RegisterType)] = typeof(RegisterImplementation);
        }

        internal object Resolve(Type type)
        {
            // Activator needs a public parameterless constructor, each call builds a new instance,
            // and an unregistered type gives null; TinyIoC instead injects constructor arguments
            // and throws when it cannot resolve a type.
            return registrations.TryGetValue(type, out Type implementation) ? Activator.CreateInstance(implementation) : null;
        }
    }
}

namespace Nancy.Session
{
    /// <summary>
    /// Enable has an empty body here, whereas Nancy adds pipeline items that load the session from
    /// a cookie before the request and write it back after.
    /// </summary>
    public static class CookieBasedSessions
    {
        /// <summary>
        /// Nothing here reads a session, so enabling them changes no response.
        /// </summary>
        public static void Enable(IPipelines pipelines)
        {
        }
    }
}
