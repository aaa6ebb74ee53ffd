using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using CefSharp.WinForms;
using Rhino.PlugIns;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The page's side of a plug-in loaded as the host loads it, signed in to the stub server.
    /// </summary>
    public class Page
    {
        private int mark;

        /// <summary>
        /// Loads the plug-in from the test output folder, then registers a new random user, so
        /// every run signs in as someone the server has not seen.
        /// </summary>
        public Page(string plugIn, string folder)
        {
            PlugIn.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, plugIn));
            this.Browser = ChromiumWebBrowser.Opened.Last();
            this.Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), folder);
            this.Call("auth", "[\"" + Guid.NewGuid() + "\", \"secret\", true]").Wait();
        }

        public ChromiumWebBrowser Browser { get; }
        public string Folder { get; }

        public Task<object> Call(string method, string jsonArguments = null)
        {
            // The mark is taken before the call, so Sent sees only the scripts from this call on.
            lock (this.Browser.GetMainFrame().Scripts) this.mark = this.Browser.GetMainFrame().Scripts.Count;
            return this.Browser.JavascriptObjectRepository.CallAsync("interop", method, jsonArguments);
        }

        /// <summary>What a script sent to the page emits, as the page reads it.</summary>
        public static string Emitted(string script) =>
            Regex.Unescape(Regex.Match(script, @"^window\.EventBus\.\$emit\('[^']*', '(.*)'\)$").Groups[1].Value);

        /// <summary>The scripts sent to the page since the last call, once one holds the text (10 s at most).</summary>
        public string[] Sent(string text)
        {
            var scripts = this.Browser.GetMainFrame().Scripts;
            string[] sent;
            // At most 100 tries of 100 ms; after that the scripts are returned even if none holds
            // the text.
            for (var i = 0; ; i++)
            {
                lock (scripts) sent = scripts.Skip(this.mark).ToArray();
                if (i == 100 || sent.Any(s => s.Contains(text))) return sent;
                Thread.Sleep(100);
            }
        }
    }
}
