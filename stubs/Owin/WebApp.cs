// Stands in for Microsoft.Owin.Hosting.WebApp (Katana's self-host): Start<TStartup>(url) creates the
// startup class, calls its Configuration(IAppBuilder) and serves the app on System.Net.HttpListener.
using System;
using System.Net;
using System.Threading;
using Owin;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            ListenerAppBuilder app = new ListenerAppBuilder();
            typeof(TStartup).GetMethod("Configuration").Invoke(Activator.CreateInstance(typeof(TStartup)), new object[] { app });

            HttpListener listener = new HttpListener();
            // HttpListener takes only prefixes that end with "/".
            listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => app.Middleware(context));
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return new Server(listener);
        }

        private class ListenerAppBuilder : IAppBuilder
        {
            public Action<HttpListenerContext> Middleware;

            public IAppBuilder Use(object middleware)
            {
                // Each call replaces the middleware kept before, so only the last one passed to
                // Use answers requests. Katana instead chains every middleware in the order of the
                // calls.
                Middleware = (Action<HttpListenerContext>)middleware;
                return this;
            }
        }

        private class Server : IDisposable
        {
            private readonly HttpListener listener;

            public Server(HttpListener listener)
            {
                this.listener = listener;
            }

            public void Dispose()
            {
                listener.Close();
            }
        }
    }
}
