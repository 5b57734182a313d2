// Stands in for Nancy's NancyModule, route builders, view renderer and NancyContext (Nancy 1.x).
using System;
using System.Collections.Generic;
using Nancy.ViewEngines;

namespace Nancy
{
    public abstract class NancyModule
    {
        internal readonly List<Route> Routes = new List<Route>();

        protected NancyModule()
        {
            Get = new RouteBuilder("GET", this);
            Post = new RouteBuilder("POST", this);
            Put = new RouteBuilder("PUT", this);
            View = new ViewRenderer();
            Response = new DefaultResponseFormatter();
        }

        public RouteBuilder Get { get; private set; }
        public RouteBuilder Post { get; private set; }
        public RouteBuilder Put { get; private set; }
        public ViewRenderer View { get; private set; }
        public IResponseFormatter Response { get; private set; }
        public NancyContext Context { get; set; }
        public Request Request { get { return Context.Request; } }

        public class RouteBuilder
        {
            private readonly string method;
            private readonly NancyModule module;

            public RouteBuilder(string method, NancyModule module)
            {
                this.method = method;
                this.module = module;
            }

            public Func<dynamic, dynamic> this[string path]
            {
                set { module.Routes.Add(new Route(method, path, value)); }
            }
        }

        public class ViewRenderer
        {
            public Response this[string viewName]
            {
                get { return this[viewName, null]; }
            }

            public Response this[string viewName, object model]
            {
                get { return ViewEngine.Render(viewName, model); }
            }
        }
    }

    internal class Route
    {
        public readonly string Method;
        public readonly string[] Segments;
        public readonly Func<dynamic, dynamic> Action;

        public Route(string method, string path, Func<dynamic, dynamic> action)
        {
            Method = method;
            Segments = path.Trim('/').Split('/');
            Action = action;
        }

        /// <summary>
        /// Captures of the {name} segments, or null when the path does not match.
        /// </summary>
        public Dictionary<string, string> Match(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            if (parts.Length != Segments.Length)
            {
                return null;
            }
            Dictionary<string, string> captures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < parts.Length; i++)
            {
                // A segment such as {id:int} or {id?} is captured under the name id:int or id?
                // here and must be present, whereas Nancy treats these as a constrained segment
                // and an optional segment.
                if (Segments[i].StartsWith("{") && Segments[i].EndsWith("}"))
                {
                    captures[Segments[i].Trim('{', '}')] = parts[i];
                }
                else if (!string.Equals(Segments[i], parts[i], StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
            }
            return captures;
        }
    }

    public class NancyContext
    {
        public Request Request { get; set; }
        public Response Response { get; set; }
        public dynamic Parameters { get; set; }
    }
}
