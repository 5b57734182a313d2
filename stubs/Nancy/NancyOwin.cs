// Stands in for Nancy.Owin's UseNancy() and Nancy's engine (Nancy 1.x): every HttpListener request
// goes through the bootstrapper's pipelines, static content and the modules' routes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Nancy;
using Nancy.Bootstrapper;
using Nancy.Responses;

namespace Owin
{
    public static class AppBuilderExtensions
    {
        public static IAppBuilder UseNancy(this IAppBuilder builder)
        {
            return builder.Use((Action<HttpListenerContext>)new NancyEngine().Handle);
        }
    }
}

namespace Nancy
{
    internal class NancyEngine
    {
        private readonly DefaultNancyBootstrapper bootstrapper;
        private readonly List<Type> modules;

        /// <summary>
        /// Finds the bootstrapper and the modules in the loaded assemblies that reference Nancy.
        /// </summary>
        public NancyEngine()
        {
            List<Type> types = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(n => n.Name == "Nancy"))
                .SelectMany(LoadableTypes)
                .Where(t => t != null && t.IsClass && !t.IsAbstract).ToList();
            Type bootstrapperType = types.FirstOrDefault(t => t.IsSubclassOf(typeof(DefaultNancyBootstrapper))) ?? typeof(DefaultNancyBootstrapper);
            modules = types.Where(t => t.IsSubclassOf(typeof(NancyModule))).ToList();
            bootstrapper = (DefaultNancyBootstrapper)Activator.CreateInstance(bootstrapperType);
            bootstrapper.Initialise();
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types;
            }
        }

        public void Handle(HttpListenerContext http)
        {
            Response response;
            try
            {
                NancyContext context = new NancyContext { Request = new Request(http.Request) };
                Pipelines pipelines = bootstrapper.StartRequest(context);
                context.Response = pipelines.BeforeRequest.Invoke(context) ?? StaticContent(context) ?? Route(context)
                    ?? new Response { StatusCode = HttpStatusCode.NotFound };
                pipelines.AfterRequest.Invoke(context);
                response = context.Response;
            }
            catch (Exception e)
            {
                // Every exception becomes a plain-text 500 carrying e.ToString() here, whereas
                // Nancy runs its OnError pipeline and status code handlers.
                response = Response.Text(e.ToString(), HttpStatusCode.InternalServerError);
                response.ContentType = "text/plain";
            }
            // The request runs on a pool thread: a client that went away must not end the process.
            try
            {
                MemoryStream body = new MemoryStream();
                response.Contents(body);
                http.Response.StatusCode = (int)response.StatusCode;
                http.Response.ContentType = response.ContentType;
                foreach (KeyValuePair<string, string> header in response.Headers)
                {
                    http.Response.AddHeader(header.Key, header.Value);
                }
                http.Response.ContentLength64 = body.Length;
                body.WriteTo(http.Response.OutputStream);
                http.Response.Close();
            }
            catch (Exception)
            {
                http.Response.Abort();
            }
        }

        private Response StaticContent(NancyContext context)
        {
            return bootstrapper.Conventions.StaticContentsConventions
                .Select(convention => convention(context, AppDomain.CurrentDomain.BaseDirectory))
                .FirstOrDefault(response => response != null);
        }

        /// <summary>
        /// Runs the matching route with the most literal segments, in a new module instance.
        /// </summary>
        private Response Route(NancyContext context)
        {
            NancyModule found = null;
            Route best = null;
            Dictionary<string, string> bestCaptures = null;
            foreach (Type type in modules)
            {
                // Activator needs a parameterless module constructor here, whereas Nancy resolves
                // modules from its container and injects their constructor arguments.
                NancyModule module = (NancyModule)Activator.CreateInstance(type);
                foreach (Route route in module.Routes.Where(r => r.Method == context.Request.Method))
                {
                    Dictionary<string, string> captures = route.Match(context.Request.Path);
                    if (captures != null && (best == null || route.Segments.Length - captures.Count > best.Segments.Length - bestCaptures.Count))
                    {
                        found = module;
                        best = route;
                        bestCaptures = captures;
                    }
                }
            }
            if (best == null)
            {
                return null;
            }
            found.Context = context;
            context.Parameters = new DynamicDictionary(bestCaptures);
            object result = best.Action(context.Parameters);
            // Any other object always becomes JSON here, whereas Nancy negotiates the response
            // format from the request's Accept header.
            return result as Response ?? (result is string text ? Response.Text(text) : result == null ? new Response() : new JsonResponse(result));
        }
    }
}
