using Nancy;
using Nancy.Bootstrapper;

namespace FenveRia.ServiceManagerService
{
    public static class CorsExtensions
    {
        /// <summary>
        /// Answers cross-origin preflight OPTIONS requests with an empty response; the
        /// Access-Control-Allow headers are added after every request by Bootstrapper.RequestStartup.
        /// </summary>
        public static void EnableCORS(this IPipelines pipelines)
        {
            pipelines.BeforeRequest.AddItemToEndOfPipeline(ctx => ctx.Request.Method == "OPTIONS" ? new Response() : null);
        }
    }
}
