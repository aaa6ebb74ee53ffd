/*
 * Tests drive the V4DRhino plug-in through a Page: each method is called by name with a JSON-style
 * argument array. Answers are checked as strings or booleans, and the EventBus scripts it emits
 * are read back by event name. The tests also rely on the service holding assets such as m1, m2
 * and v1. The model field lazily lists the models, downloads m1 together with its BIM archive and
 * adds it. This runs at most once per process; the layer and texture tests await it first.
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
    public class V4DRhinoTests
    {
        public static readonly string ApiUrl = Environment.GetEnvironmentVariable("V4D_API_URL") ?? "http://localhost:5000/";

        private static readonly Page page = new Page("V4DRhino.dll", "EvvaTra");
        private static readonly Lazy<Task> model = new Lazy<Task>(async () =>
        {
            await page.Call("getLatest", "[{'page': 1, 'count': 10, 'assetType': 'model'}]");
            await page.Call("downloadAssets", $"[{{'id': 'm1', 'urls': ['{ApiUrl}files/m1.zip', '{ApiUrl}files/m1_BIM.zip']}}]");
            await page.Call("addModel", "['m1']");
        });

        [Fact]
        public async Task AuthRegistersSignsInAndRefusesAWrongPassword()
        {
            // The third argument true registers ben. The two sign-ins after it depend on that
            // running first, so only the right password yields a token.
            Assert.Contains("token", (string)await page.Call("auth", "['ben', 'pw', true]"));
            Assert.Contains("token", (string)await page.Call("auth", "['ben', 'pw']"));
            Assert.DoesNotContain("token", (string)await page.Call("auth", "['ben', 'nope']"));
        }

        [Fact]
        public async Task GetLatestSendsAssetsOfTheTypeNewestFirst()
        {
            await page.Call("getLatest", "[{'page': 1, 'count': 2, 'assetType': 'model'}]");
            var sent = page.Sent("add-asset");
            // With count 2, exactly two add-asset scripts are expected, m1 before m2.
            Assert.Equal(2, sent.Length);
            Assert.Contains("\"id\":\"m1\"", sent[0]);
            Assert.Contains("\"id\":\"m2\"", sent[1]);
        }

        [Fact]
        public async Task SearchAnswersWhetherAnyAssetCame()
        {
            // Doubled braces survive string.Format as literal braces; {0} is the search term and
            // {1} the location.
            var args = "[{{'page': 1, 'count': 10, 'searchTerm': '{0}', 'filterBy': 'video', 'name': null, 'description': null, "
                + "'location': '{1}', 'style': null, '_abstract': null, 'comment': null, 'building': null}}]";
            Assert.True((bool)await page.Call("search", string.Format(args, "harbour", "thessaloniki")));
            // Only v1 is expected to match harbour in thessaloniki, and Single fails on zero or
            // several matches.
            Assert.Equal("v1", (string)JObject.Parse(Page.Emitted(page.Sent("add-asset").Single()))["id"]);
            Assert.False((bool)await page.Call("search", string.Format(args, "harbour", "Barcelona")));
        }

        [Fact]
        public async Task DoQueryCrawlsAUrlAndOnlyStopsTheLoaderForTags()
        {
            await page.Call("doQuery", "[{'text': 'https://example.org/hall', 'tags': null}]");
            // Query text that is a URL starts a crawl, and the init-crawl script is expected to
            // carry a queued status.
            Assert.Contains(page.Sent("init-crawl"), s => s.Contains("init-crawl") && s.Contains("queued"));
            await page.Call("doQuery", "[{'text': 'hall', 'tags': ['stone']}]");
            // The URL query also ran before this read, so exactly one script here shows that only
            // the tagged query stopped the loader.
            Assert.Equal(new[] { "window.EventBus.$emit('STOP_LOADER', '')" }, page.Sent("STOP_LOADER"));
        }

        [Fact]
        public async Task ReconstructAnswersTheQueuedJob()
        {
            // The answer is expected to be JSON naming the asset and reporting the job as queued.
            var answer = (string)await page.Call("reconstruct", "[{'id': 'm2', 'shot': 3, 'style': 'Gothic'}]");
            Assert.Contains("\"assetId\":\"m2\"", answer);
            Assert.Contains("queued", answer);
        }

        [Fact]
        public async Task StyleModifiesTheAsset()
        {
            await page.Call("style", "[{'assetId': 'm2', 'modelId': 'm2', 'style': 'Baroque'}]");
            Assert.Contains(page.Sent("modify-asset"), s => s.Contains("\"style\":\"Baroque\""));
        }

        [Fact]
        public async Task RateKeepsTheMeanAndRefusesOutOfRange()
        {
            await page.Call("rate", "[{'assetId': 'm2', 'rating': 4, 'comment': 'sharp'}]");
            Assert.Contains(page.Sent("modify-asset"), s => s.Contains("\"comment\":\"sharp\"") && s.Contains("\"rating\":4"));
            await page.Call("rate", "[{'assetId': 'm2', 'rating': 6, 'comment': 'too high'}]");
            // The earlier Sent read has already taken the first modify-asset script, so this empty
            // result means rating 6 emitted none.
            Assert.Empty(page.Sent("modify-asset"));
        }

        [Fact]
        public async Task BookmarkShowsInLaterListings()
        {
            await page.Call("addBookmarkedAsset", "[{'assetId': 'm2'}]");
            Assert.Contains(page.Sent("modify-asset"), s => s.Contains("\"bookmarked\":true"));
            await page.Call("getLatest", "[{'page': 1, 'count': 10, 'assetType': 'model'}]");
            // The bookmark must persist, so the next listing of models is expected to carry it.
            Assert.Contains(page.Sent("add-asset"), s => s.Contains("\"bookmarked\":true"));
        }

        [Fact]
        public async Task ImportAssetUploadsAVideo()
        {
            var file = Path.Combine(page.Folder, "walk.mp4");
            // The file only has to exist with this name; its content is not checked.
            File.WriteAllText(file, "video");
            var answer = (string)await page.Call("importAsset", $"[{{'file': '{file}', 'name': 'Walk', 'description': 'square', 'tags': 'a, b'}}]");
            Assert.Contains("\"type\":\"video\"", answer);
            // The tags "a, b" are expected back with the space after the comma removed.
            Assert.Contains("\"tags\":\"a,b\"", answer);
        }

        [Fact]
        public async Task DownloadAssetSavesTheZipAndTellsThePage()
        {
            await page.Call("downloadAsset", $"[{{'id': 'm1', 'url': '{ApiUrl}files/m1.zip'}}]");
            Assert.Contains("window.EventBus.$emit('download-complete', 'm1')", page.Sent("download-complete"));
            // The archive is expected in Folder, named after the asset id.
            Assert.True(File.Exists(Path.Combine(page.Folder, "m1.zip")));
            await Assert.ThrowsAsync<WebException>(() => page.Call("downloadAsset", $"[{{'id': 'm9', 'url': '{ApiUrl}files/m9.zip'}}]"));
            Assert.Contains("window.EventBus.$emit('download-failed', 'm9')", page.Sent("download-failed"));
        }

        [Fact]
        public async Task DownloadAssetsAndAddModelPutTexturedAndBimObjectsOnTheirLayers()
        {
            await model.Value;
            var doc = RhinoDoc.ActiveDoc;
            // FullPath joins parent and child layer names with ::, so each object's nesting can be
            // matched as one string.
            var paths = doc.Objects.Select(o => doc.Layers.FindIndex(o.Attributes.LayerIndex).FullPath).ToList();
            Assert.Contains("V4D_m1::Textured Asset", paths);
            // One BIM sublayer is expected for each of these five parts.
            foreach (var part in new[] { "Walls", "Roofs", "Beams", "Ceilings", "Clutter" })
                Assert.Contains("V4D_m1::BIM Asset::" + part, paths);
        }

        [Fact]
        public async Task SetTextureTakesTheTextureOfItsFolder()
        {
            await model.Value;
            await page.Call("setTexture", "[{'id': 'm1', 'textureId': 1}]");
            var doc = RhinoDoc.ActiveDoc;
            var textured = doc.Objects.First(o => doc.Layers.FindIndex(o.Attributes.LayerIndex).FullPath == "V4D_m1::Textured Asset");
            Assert.Equal(Path.Combine(page.Folder, "m1", "1", "texture.png"), doc.Materials[textured.Attributes.MaterialIndex].GetTextures()[0].FileName);
        }

        [Fact]
        public async Task CreateMaterialUsesTheDownloadedImage()
        {
            await page.Call("createMaterial", $"['{ApiUrl}files/m1/1/texture.png']");
            // The last render material is taken to be the one createMaterial just added.
            var file = RhinoDoc.ActiveDoc.RenderMaterials.Last().SimulatedMaterial.GetTextures()[0].FileName;
            // The image is expected to be saved directly in Folder under its file name, not in a
            // model subfolder.
            Assert.Equal(Path.Combine(page.Folder, "texture.png"), file);
            Assert.True(File.Exists(file));
        }

        [Fact]
        public async Task SendVersionDevToolsAndRunScriptReachTheirTargets()
        {
            await page.Call("SendVersion");
            Assert.Contains("window.EventBus.$emit('app-version', '1.0.0.0')", page.Sent("app-version"));
            // DevToolsShown is read before the call, so the check proves exactly one new show
            // whatever earlier tests did.
            var shown = page.Browser.DevToolsShown;
            await page.Call("devTools");
            Assert.Equal(shown + 1, page.Browser.DevToolsShown);
            await page.Call("doRunScript", "['_Zoom _All']");
            Assert.Contains("_Zoom _All", RhinoApp.Scripts);
        }
    }
}
