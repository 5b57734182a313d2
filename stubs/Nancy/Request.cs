// Stands in for Nancy's Request, DynamicDictionary / DynamicDictionaryValue and the
// Nancy.Extensions AsString() on the request body (Nancy 1.x).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Net;
using Nancy.Extensions;

namespace Nancy
{
    public class Request
    {
        internal Request(HttpListenerRequest request)
        {
            Method = request.HttpMethod;
            Path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            ContentType = request.ContentType ?? string.Empty;
            MemoryStream body = new MemoryStream();
            request.InputStream.CopyTo(body);
            Body = body;
            Query = new DynamicDictionary(request.QueryString);
            // A multipart/form-data body leaves Form empty here, whereas Nancy reads its fields
            // into Form and its files into Files.
            Form = new DynamicDictionary(ContentType.StartsWith("application/x-www-form-urlencoded")
                ? ParseForm(Body.AsString()) : new NameValueCollection());
        }

        /// <summary>
        /// Not System.Web's HttpUtility: on Mono it switches the configuration system to the web one,
        /// and in an application domain with its own config file WCF clients then find no endpoints.
        /// </summary>
        private static NameValueCollection ParseForm(string body)
        {
            NameValueCollection form = new NameValueCollection();
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                form.Add(WebUtility.UrlDecode(parts[0]), parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty);
            }
            return form;
        }

        public string Method { get; private set; }
        public string Path { get; private set; }
        public dynamic Query { get; private set; }
        public dynamic Form { get; private set; }
        public Stream Body { get; private set; }
        internal string ContentType { get; private set; }
    }

    public class DynamicDictionary : DynamicObject
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal DynamicDictionary(NameValueCollection collection)
        {
            foreach (string key in collection.AllKeys)
            {
                if (key != null)
                {
                    values[key] = collection[key];
                }
            }
        }

        internal DynamicDictionary(IDictionary<string, string> dictionary)
        {
            foreach (KeyValuePair<string, string> pair in dictionary)
            {
                values[pair.Key] = pair.Value;
            }
        }

        internal string this[string name]
        {
            get { return values.TryGetValue(name, out string value) ? value : null; }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = new DynamicDictionaryValue(this[binder.Name]);
            return true;
        }
    }

    /// <summary>
    /// A query, form or route value; it converts to the string or int it is read as.
    /// </summary>
    public class DynamicDictionaryValue
    {
        private readonly string value;

        public DynamicDictionaryValue(string value)
        {
            this.value = value;
        }

        public static implicit operator string(DynamicDictionaryValue dynamicValue)
        {
            return dynamicValue.value;
        }

        public static implicit operator int(DynamicDictionaryValue dynamicValue)
        {
            return int.Parse(dynamicValue.value, CultureInfo.InvariantCulture);
        }
    }
}

namespace Nancy.Extensions
{
    public static class StreamExtensions
    {
        public static string AsString(this Stream stream)
        {
            stream.Position = 0;
            StreamReader reader = new StreamReader(stream);
            string text = reader.ReadToEnd();
            stream.Position = 0;
            return text;
        }
    }
}
