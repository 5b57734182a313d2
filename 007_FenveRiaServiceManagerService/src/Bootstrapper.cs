/*
 * Sets up the Nancy host. At application start it turns on cookie-based sessions and CORS,
 * replaces the default static-content folders with a fixed set of URL-prefix-to-folder mappings,
 * and registers a camel-case, indented JSON serializer in the container. On every request it adds
 * an after-request hook that puts CORS headers on the response once the route has run.
 */
using Nancy;
using Nancy.Bootstrapper;
using Nancy.Conventions;
using Nancy.Responses;
using Nancy.Session;
using Nancy.TinyIoc;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace FenveRia.ServiceManagerService
{
    public class Bootstrapper : DefaultNancyBootstrapper
    {
        protected override void ApplicationStartup(TinyIoCContainer container, Nancy.Bootstrapper.IPipelines pipelines)
        {
            base.ApplicationStartup(container, pipelines);

            // Hooks session loading and saving into the application pipelines, so session values
            // travel in a cookie on each request and response rather than being held in server
            // memory.
            Nancy.Session.CookieBasedSessions.Enable(pipelines);

            pipelines.EnableCORS();
        }
        protected override NancyInternalConfiguration InternalConfiguration
        {
            get
            {
                return NancyInternalConfiguration.Default;
            }
        }

        protected override void ConfigureConventions(NancyConventions nancyConventions)
        {
            base.ConfigureConventions(nancyConventions);
            // Clearing first removes Nancy's default content folder convention, so only the
            // mappings added below serve static files.
            nancyConventions.StaticContentsConventions.Clear();
            // Maps request prefix /css to folder content/css, so /css/site.css and
            // /content/css/site.css reach the same file once the "content" mapping below is added.
            nancyConventions.StaticContentsConventions.Add(StaticContentConventionBuilder.AddDirectory("css", @"/content/css"));
            nancyConventions.StaticContentsConventions.Add(StaticContentConventionBuilder.AddDirectory("fonts", @"/fonts"));
            nancyConventions.StaticContentsConventions.Add(StaticContentConventionBuilder.AddDirectory("content", @"/content"));
            nancyConventions.StaticContentsConventions.Add(StaticContentConventionBuilder.AddDirectory("scripts", @"/scripts"));
            nancyConventions.StaticContentsConventions.Add(StaticContentConventionBuilder.AddDirectory("App", @"/App"));
            nancyConventions.StaticContentsConventions.Add(StaticContentConventionBuilder.AddDirectory("assets", @"/assets"));
        }

        protected override void ConfigureApplicationContainer(TinyIoCContainer container)
        {
            base.ConfigureApplicationContainer(container);
            // Any component that resolves a Newtonsoft JsonSerializer from the container gets
            // CustomJsonSerializer, and with it camel-cased, indented output.
            container.Register<JsonSerializer, CustomJsonSerializer>();
        }

        /// <summary>
        /// Runs once per request, so the hook below is added to that request's pipeline only.
        /// </summary>
        protected override void RequestStartup(TinyIoCContainer container, IPipelines pipelines, NancyContext context)
        {
            // No registrations should be performed in here, however you may
            // resolve things that are needed during request startup.
            pipelines.AfterRequest.
            AddItemToEndOfPipeline(ctx =>
            {
                ctx.Response.WithHeader("Access-Control-Allow-Origin", "*");
                // Headers.Add on the header dictionary fails if a header with that name is already
                // present.
                ctx.Response.Headers.Add("Access-Control-Allow-Methods", "POST, PUT, GET, OPTIONS");
                ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Origin, X-Requested-With, Content-Type, Accept, Authorization");
            });
        }

        /// <summary>
        /// For example, FactoryValues with Frequency 50 and Amplitude 2 serialises to multi-line
        /// JSON with the keys "frequency" and "amplitude".
        /// </summary>
        public class CustomJsonSerializer : JsonSerializer
        {
            public CustomJsonSerializer()
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver();
                Formatting = Formatting.Indented;
            }
        }
    }
}
