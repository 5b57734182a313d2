// Stands in for Nancy's Response, HttpStatusCode, WithHeader, IResponseFormatter with AsJson, and
// Nancy.Responses.JsonResponse (Nancy 1.x with its Json.NET serializer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Nancy.Responses;
using Newtonsoft.Json;

namespace Nancy
{
    public enum HttpStatusCode
    {
        OK = 200,
        NotFound = 404,
        InternalServerError = 500
    }

    public class Response
    {
        public Response()
        {
            StatusCode = HttpStatusCode.OK;
            ContentType = "text/html";
            Headers = new Dictionary<string, string>();
            Contents = stream => { };
        }

        public HttpStatusCode StatusCode { get; set; }
        public string ContentType { get; set; }
        public IDictionary<string, string> Headers { get; set; }
        public Action<Stream> Contents { get; set; }

        internal static Response Text(string text, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            return new Response { StatusCode = statusCode, Contents = stream => stream.Write(bytes, 0, bytes.Length) };
        }
    }

    public static class ResponseExtensions
    {
        public static Response WithHeader(this Response response, string header, string value)
        {
            response.Headers[header] = value;
            return response;
        }
    }

    public interface IResponseFormatter
    {
    }

    internal class DefaultResponseFormatter : IResponseFormatter
    {
    }

    public static class FormatterExtensions
    {
        /// <summary>
        /// Nancy's AsJson builds the JsonResponse with the JSON serializer it finds among the
        /// formatter's serializers; this stub ignores the formatter, and every JsonResponse uses
        /// the one static Serializer.
        /// </summary>
        public static Response AsJson<TModel>(this IResponseFormatter formatter, TModel model, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            return new JsonResponse(model) { StatusCode = statusCode };
        }
    }
}

namespace Nancy.Responses
{
    public class JsonResponse : Response
    {
        /// <summary>
        /// The JsonSerializer the bootstrapper registers, else Json.NET's default.
        /// </summary>
        internal static JsonSerializer Serializer = new JsonSerializer();

        public JsonResponse(object model)
        {
            ContentType = "application/json; charset=utf-8";
            Contents = stream =>
            {
                StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
                Serializer.Serialize(writer, model);
                writer.Flush();
            };
        }
    }
}
