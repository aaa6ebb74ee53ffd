using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CefSharp.WinForms;
using Newtonsoft.Json;
using Rhino;
using Rhino.PlugIns;

namespace Page
{
    /// <summary>
    /// Plays the host and the page: loads the plug-in it is given through the Rhino stand-in, calls the
    /// bound "interop" object for each input line "method [JSON arguments]" ("wait TEXT" waits for a
    /// script holding TEXT) and prints the answers, the scripts sent to the page and the Rhino document.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// args[0] must be the path of the plug-in assembly to load; without it the first line
        /// throws.
        /// </summary>
        public static async Task Main(string[] args)
        {
            PlugIn.Load(args[0]);
            // The browser the plug-in opened last while loading; if it opened none, Last() throws.
            var browser = ChromiumWebBrowser.Opened.Last();
            var scripts = browser.GetMainFrame().Scripts;
            var printed = 0;
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Splits at the first space only, so the JSON arguments keep their own spaces.
                var words = line.Split(new[] { ' ' }, 2);
                try
                {
                    // Polls 100 times at 100 ms, so about 10 s, over the scripts not yet printed,
                    // then goes on whether or not TEXT came. Blank lines and lines starting with #
                    // are skipped.
                    if (words[0] == "wait")
                        for (var i = 0; i < 100 && !Sent(scripts, printed).Any(s => s.Contains(words[1])); i++)
                            Thread.Sleep(100);
                    else if (words[0] != "" && !words[0].StartsWith("#"))
                        Console.WriteLine("{0} -> {1}", words[0], JsonConvert.SerializeObject(
                            await browser.JavascriptObjectRepository.CallAsync("interop", words[0], words.ElementAtOrDefault(1))));
                }
                catch (Exception e)
                {
                    // GetBaseException gives the invoked method's own message rather than that of
                    // the reflection wrapper around it.
                    Console.WriteLine("{0} failed: {1}", words[0], e.GetBaseException().Message);
                }
                // The plug-in may add scripts from other threads under the same lock; printed
                // moves on so each script is printed once.
                lock (scripts)
                    for (; printed < scripts.Count; printed++)
                        Console.WriteLine("  page <- " + scripts[printed]);
            }
            var doc = RhinoDoc.ActiveDoc;
            foreach (var layer in doc.Layers)
            {
                Console.WriteLine("layer " + layer.FullPath);
                foreach (var obj in doc.Objects.Where(o => o.Attributes.LayerIndex == layer.Index))
                    Console.WriteLine("  {0}: {1}", obj.Attributes.Name, doc.Materials[obj.Attributes.MaterialIndex].GetTextures().FirstOrDefault()?.FileName);
            }
            foreach (var renderMaterial in doc.RenderMaterials)
                Console.WriteLine("render material: " + renderMaterial.SimulatedMaterial.GetTextures()[0].FileName);
            Console.WriteLine("scripts run: " + string.Join("; ", RhinoApp.Scripts));
        }

        private static string[] Sent(List<string> scripts, int from)
        {
            lock (scripts) return scripts.Skip(from).ToArray();
        }
    }
}
