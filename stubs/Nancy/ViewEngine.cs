// Stands in for Nancy's Razor view engine (Nancy.ViewEngines.Razor). It renders plain .cshtml views
// with these forms only: @Model.Prop, @Model.A.B, @foreach (var x in Model.List) { ... @x.Prop ... }
// and @if (Model.Flag) { ... }; a leading @model line is skipped. Output is HTML-encoded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Nancy.ViewEngines
{
    internal static class ViewEngine
    {
        private static readonly Regex Directive = new Regex(@"\Gmodel\s[^\n]*\n?");
        private static readonly Regex Block = new Regex(@"\G(?:foreach\s*\(\s*var\s+(\w+)\s+in\s+([\w.]+)\s*\)|if\s*\(\s*([\w.]+)\s*\))\s*\{");
        private static readonly Regex Value = new Regex(@"\G[A-Za-z_]\w*(?:\.[A-Za-z_]\w*)*");

        /// <summary>
        /// Views are found relative to the application's folder.
        /// </summary>
        public static Response Render(string viewName, object model)
        {
            string template = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, viewName.TrimStart('/')));
            StringBuilder output = new StringBuilder();
            Render(template, new Dictionary<string, object> { { "Model", model } }, output);
            return Response.Text(output.ToString());
        }

        private static void Render(string template, Dictionary<string, object> scope, StringBuilder output)
        {
            int i = 0;
            int at;
            while ((at = template.IndexOf('@', i)) >= 0)
            {
                output.Append(template, i, at - i);
                i = at + 1;
                Match match;
                if ((match = Directive.Match(template, i)).Success)
                {
                    i += match.Length;
                }
                else if ((match = Block.Match(template, i)).Success)
                {
                    int start = i + match.Length;
                    int end = ClosingBrace(template, start);
                    string body = template.Substring(start, end - start);
                    if (match.Groups[1].Success)
                    {
                        foreach (object item in (IEnumerable)Evaluate(match.Groups[2].Value, scope))
                        {
                            Render(body, new Dictionary<string, object>(scope) { [match.Groups[1].Value] = item }, output);
                        }
                    }
                    else if ((bool)Evaluate(match.Groups[3].Value, scope))
                    {
                        Render(body, scope, output);
                    }
                    i = end + 1;
                }
                else if ((match = Value.Match(template, i)).Success && scope.ContainsKey(match.Value.Split('.')[0]))
                {
                    output.Append(WebUtility.HtmlEncode(Convert.ToString(Evaluate(match.Value, scope))));
                    i += match.Length;
                }
                else
                {
                    // Unlike Razor, which turns "@@" into a single literal '@', this stub copies
                    // the '@' of any form it doesn't support as it stands. It then reads the next
                    // '@' again as the start of a form, so "@@Model.Name" gives "@" followed by
                    // the encoded name.
                    output.Append('@');
                }
            }
            output.Append(template, i, template.Length - i);
        }

        private static int ClosingBrace(string template, int start)
        {
            int depth = 1;
            for (int i = start; i < template.Length; i++)
            {
                depth += template[i] == '{' ? 1 : template[i] == '}' ? -1 : 0;
                if (depth == 0)
                {
                    return i;
                }
            }
            throw new FormatException("A '{' in the view is never closed.");
        }

        private static object Evaluate(string path, Dictionary<string, object> scope)
        {
            string[] names = path.Split('.');
            object value = scope[names[0]];
            for (int i = 1; i < names.Length && value != null; i++)
            {
                value = value.GetType().GetProperty(names[i]).GetValue(value);
            }
            return value;
        }
    }
}
