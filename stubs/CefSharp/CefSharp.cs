// Stand-in for CefSharp, the Chromium browser embedded in the plug-ins, which is not rebuilt here.
// It shows no page: it keeps the scripts sent to the page and the objects bound by name, so that
// the page's side (the example, the tests) can call a bound object and read what the page was sent.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace CefSharp
{
    public class Frame
    {
        /// <summary>The scripts sent to the page so far.</summary>
        public List<string> Scripts { get; } = new List<string>();

        /// <summary>
        /// Runs no script and gives no response, unlike CefSharp, which runs it in the page.
        /// </summary>
        public Task EvaluateScriptAsync(string script)
        {
            lock (this.Scripts) this.Scripts.Add(script);
            return Task.CompletedTask;
        }
    }

    public class JavascriptObjectRepository
    {
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>();

        public void Register(string name, object objectToBind, bool isAsync = false)
        {
            // isAsync is ignored here; in CefSharp it decides whether the page's calls get
            // promises.
            this.objects[name] = objectToBind;
        }

        /// <summary>
        /// The page's call of a bound object's method: the JSON array's items become the arguments as
        /// CefSharp hands them on; a returned Task is awaited, and its result answered.
        /// </summary>
        public async Task<object> CallAsync(string name, string method, string jsonArguments)
        {
            var target = this.objects[name];
            var info = target.GetType().GetMethods().First(m => string.Equals(m.Name, method, StringComparison.OrdinalIgnoreCase));
            var given = string.IsNullOrWhiteSpace(jsonArguments) ? new JArray() : JArray.Parse(jsonArguments);
            var arguments = info.GetParameters().Select((p, i) => i < given.Count ? ToPage(given[i]) : p.DefaultValue).ToArray();
            var result = info.Invoke(target, arguments);
            if (!(result is Task task)) return result;
            await task;
            return info.ReturnType.GetProperty("Result")?.GetValue(task);
        }

        private static object ToPage(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Integer: return (int)token;
                case JTokenType.Float: return (double)token;
                case JTokenType.Array: return token.Select(ToPage).ToList();
                case JTokenType.Object:
                    IDictionary<string, object> expando = new ExpandoObject();
                    foreach (var property in (JObject)token) expando[property.Key] = ToPage(property.Value);
                    return expando;
                default: return ((JValue)token).Value;
            }
        }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser
    {
        /// <summary>The browsers opened so far, for the page's side to reach.</summary>
        public static readonly List<ChromiumWebBrowser> Opened = new List<ChromiumWebBrowser>();

        private readonly Frame mainFrame = new Frame();

        public ChromiumWebBrowser(string address)
        {
            lock (Opened) Opened.Add(this);
        }

        public int DevToolsShown { get; private set; }
        public JavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        public Frame GetMainFrame() => this.mainFrame;
        public void ShowDevTools() => this.DevToolsShown++;
    }
}
