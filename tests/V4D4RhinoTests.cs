/*
 * Tests drive the V4D4Rhino plug-in through a Page that calls its methods by name with JSON-style
 * argument arrays and records the EventBus scripts it emits. The tests then check the answers, the
 * emitted scripts and the active Rhino document. The model field is a one-time setup for the
 * texture tests: it lists models, downloads and adds m1, then adds a copy of its archive as m2.
 * Lazy<Task> runs that setup at most once per process, and every test that awaits it shares the
 * same task. Downloads use V4DRhinoTests.ApiUrl, so both suites talk to one service.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Rhino;
using Xunit;

namespace Tests
{
    public class V4D4RhinoTests
    {
        /// <summary>
        /// Static, so all tests in this class share one page and its download Folder.
        /// </summary>
        private static readonly Page page = new Page("V4D4Rhino.dll", "V4Design");
        private static readonly Lazy<Task> model = new Lazy<Task>(async () =>
        {
            await page.Call("getLatest", "[{'page': 1, 'count': 10, 'assetType': 'model'}]");
            await page.Call("downloadAsset", $"[{{'id': 'm1', 'url': '{V4DRhinoTests.ApiUrl}files/m1.zip'}}]");
            page.Sent("download-complete");
            await page.Call("addModel", "['m1']");
            // m2 is made by copying m1's archive inside the download folder, overwriting any
            // earlier copy, so a second model exists without a second download.
            File.Copy(Path.Combine(page.Folder, "m1.zip"), Path.Combine(page.Folder, "m2.zip"), true);
            await page.Call("addModel", "['m2']");
        });

        /// <summary>
        /// Single throws unless exactly one object sits on the Town Hall_m1 layer, and only the
        /// first texture of its material is read.
        /// </summary>
        private static string Texture()
        {
            var doc = RhinoDoc.ActiveDoc;
            return doc.Materials[doc.Objects.FindByLayer("Town Hall_m1").Single().Attributes.MaterialIndex].GetTextures()[0].FileName;
        }

        [Fact]
        public async Task SegmentationAnswersReachThePage()
        {
            Assert.Contains("running", (string)await page.Call("startSegmentation", "['m1']"));
            Assert.Contains("files/m1_BIM.zip", (string)await page.Call("getSegmentation", "['m1']"));
            // An id that was never started is expected to report not started rather than throw.
            Assert.Contains("not started", (string)await page.Call("getSegmentation", "['m9']"));
        }

        [Fact]
        public async Task AddModelPutsTheObjectsOnTheAssetsLayer()
        {
            await model.Value;
            // The first add is expected to use the texture at the root of the model's folder.
            Assert.Equal(Path.Combine(page.Folder, "m1", "texture.png"), Texture());
        }

        [Fact]
        public async Task UpdateTextureTakesTheTextureOfItsFolder()
        {
            await model.Value;
            // textureId 1 selects the subfolder named 1 inside the model's folder.
            await page.Call("updateTexture", "[{'id': 'm1', 'textureId': 1}]");
            Assert.Equal(Path.Combine(page.Folder, "m1", "1", "texture.png"), Texture());
        }

        [Fact]
        public async Task NotifyFrameKeepsQuotesAndBackslashes()
        {
            await page.Call("getLatest", "[{'page': 1, 'count': 10, 'assetType': 'video'}]");
            var script = page.Sent("add-asset").Single(s => s.Contains("Harbour"));
            // Emitted extracts the JSON payload from the script, and the decoded description is
            // compared as a whole. This proves the quotes and backslashes were escaped, not
            // dropped or doubled.
            Assert.Equal("Drone video along the \"old\" harbour, shot to C:\\videos\\harbour", (string)JObject.Parse(Page.Emitted(script))["description"]);
        }

        [Fact]
        public async Task DownloadAssetThatFailsTellsThePage()
        {
            // m9 has no archive on the server, so the WebException must escape the call while the
            // page still gets download-failed with the id.
            await Assert.ThrowsAsync<WebException>(() => page.Call("downloadAsset", $"[{{'id': 'm9', 'url': '{V4DRhinoTests.ApiUrl}files/m9.zip'}}]"));
            Assert.Contains("window.EventBus.$emit('download-failed', 'm9')", page.Sent("download-failed"));
        }
    }
}
