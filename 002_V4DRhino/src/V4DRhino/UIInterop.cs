/*
 * Connects a web page in an embedded Chromium browser to the open Rhino document. The page calls
 * the lowercase methods, which unpack dynamic argument objects and pass them to V4DInterop.
 * Results and events go back to the page through NotifyFrame, which emits named events on
 * window.EventBus. The download handler factories also report progress and completion to the page
 * this way. addModel extracts an asset's zip archives with unzipAsset and passes the files to
 * importFiles, which reads OBJ files into a per-asset layer tree and records object ids that
 * setTexture later uses to swap bitmap textures.
 */
using CefSharp;
using CefSharp.WinForms;
using IO.Swagger.BIM.Model;
using Newtonsoft.Json;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Render;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace V4D4Rhino
{
    /// <summary>
    /// Browser and V4DInterop are set once in the constructor and are only read after that.
    /// </summary>
    public class UIInterop
    {
        public ChromiumWebBrowser Browser { get; private set; }
        public V4DInterop V4DInterop { get; private set; }

        public UIInterop(ChromiumWebBrowser browser, V4DInterop v4dInterop)
        {
            this.Browser = browser;
            this.V4DInterop = v4dInterop;
        }

        public void ShowDev()
        {
            this.Browser.ShowDevTools();
        }

        public async Task NotifyFrame(string eventType, string eventInfo)
        {
            var script = string.Format(
                "window.EventBus.$emit('{0}', {1})",
                eventType,
                JsonConvert.ToString(eventInfo, '\''));
            try
            {
                await this.Browser.GetMainFrame().EvaluateScriptAsync(script);
            }
            catch { }
        }

        public async Task AddEntry(string asset)
        {
            await this.NotifyFrame("add-asset", asset);
        }

        public void ModifyEntry(dynamic assetData)
        {
            // The object is serialized to JSON text, which NotifyFrame then quotes again, so the
            // page gets a JSON string to parse. The task is not awaited, so this returns before
            // the script runs.
            this.NotifyFrame("modify-asset", JsonConvert.SerializeObject(assetData));
        }

        public async Task SendVersion()
        {
            // The version comes from the file version resource of the assembly file on disk, not
            // from the assembly version attribute.
            Assembly assembly = Assembly.GetExecutingAssembly();
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(assembly.Location);
            string version = fvi.FileVersion;
            await this.NotifyFrame("app-version", version);
        }

        public void devTools()
        {
            this.ShowDev();
        }

        /// <summary>
        /// register is passed through unchanged, and the page receives whatever string AuthAsync
        /// produces.
        /// </summary>
        public async Task<string> auth(string username, string password, bool register = false)
        {
            return await this.V4DInterop.AuthAsync(username, password, register);
        }

        public async Task getLatest(dynamic args)
        {

            await this.V4DInterop.GetLatestAssetsAsync(
                args.page,
                args.count,
                args.assetType
                );
        }

        public async Task<string> reconstruct(dynamic args)
        {
            return await this.V4DInterop.ReconstructAsync(
                args.id,
                args.shot,
                args.style);
        }

        public void doQuery(dynamic query)
        {
            var isUrl = query.text.Contains("http") && query.text.Contains("://");
            if (isUrl)
            {
                var crawlInfo = this.V4DInterop.Crawl(query);
                this.NotifyFrame("init-crawl", crawlInfo);
            }
            else
            {
                List<string> search = new List<string>();
                // When tags are missing, the page is told to clear its assets. In either non-URL
                // case the loader is then stopped.
                if (query.tags != null)
                    foreach (var t in query.tags)
                        search.Add(t);
                else
                    this.NotifyFrame("clear-assets", "");
                this.NotifyFrame("STOP_LOADER", "");
            }
        }

        /// <summary>
        /// abstract is a C# keyword, so the incoming member must be named _abstract for the dynamic
        /// lookup to find it.
        /// </summary>
        public async Task<bool> search(dynamic args)
        {
            return await this.V4DInterop.SearchAsync(
                args.page,
                args.count,
                args.searchTerm,
                args.filterBy,
                args.name,
                args.description,
                args.location,
                args.style,
                args._abstract,
                args.comment,
                args.building
            );
        }

        public async Task style(dynamic args)
        {
            await this.V4DInterop.StyleAsync(
                args.assetId,
                args.modelId,
                args.style);
        }

        public async Task rate(dynamic args)
        {
            await this.V4DInterop.RateAsync(
                args.assetId,
                args.rating,
                args.comment);
        }
        /// <summary>
        /// The dialog is built and shown inside a delegate run through InvokeOnUiThread, so it runs
        /// on Rhino's UI thread whichever thread the call comes from. The method returns before the
        /// dialog closes.
        /// </summary>
        public void selectFile()
        {
            Action PickOne = async delegate ()
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();

                // Only .mp4 files are offered.
                openFileDialog1.Filter = "Video files (*.mp4)|*.mp4;";
                openFileDialog1.FilterIndex = 0;
                openFileDialog1.RestoreDirectory = true;

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    var selectedFileName = openFileDialog1.FileName;
                    // The path is sent as Base64 of its UTF-8 bytes, so backslashes and quotes
                    // reach the page without being changed.
                    var data = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(selectedFileName));
                    await NotifyFrame("file-selected", data);
                }
            };
            RhinoApp.InvokeOnUiThread(PickOne);
        }

        public string importAsset(dynamic args)
        {
            // args.tags must be a string. If it is not, the as-cast yields null and Replace
            // throws.
            string tagsString = args.tags as string;
            tagsString = tagsString.Replace(" ", string.Empty);
            // All spaces are removed before splitting on commas, so "red, old ,brick" becomes
            // ["red", "old", "brick"]. An empty string gives one empty tag.
            List<string> tags = tagsString.Split(',').ToList();
            tags.ForEach(t =>
            {
                t = "\"" + t + "\"";
            });
            return V4DInterop.ImportAsset(
                args.file,
                args.name,
                args.description,
                tags);
        }

        public async Task downloadAsset(dynamic args)
        {
            await this.V4DInterop.DownloadAsset(
                args.id,
                args.url);
        }

        public async Task downloadAssets(dynamic args)
        {
            List<string> ids = new List<string>();
            // Each entry of args.urls is copied into a typed list so it can be passed as
            // List<string>.
            foreach (var u in args.urls)
            {
                ids.Add(u);
            }
            await this.V4DInterop.DownloadAssetsAsync(
                args.id,
                ids);
        }

        public async Task addBookmarkedAsset(dynamic data)
        {
            await this.V4DInterop.AddBookmark(
                data.assetId);
        }

        /// <summary>
        /// Archives are looked up in the app folder under ApplicationData. For assetId "abc", the
        /// regular archive is ...\abc.zip and the BIM archive is ...\abc_BIM.zip. The regular
        /// archive must be imported first: importFiles names its child layer "BIM Asset" only when
        /// the "Textured Asset" layer already exists.
        /// </summary>
        public void addModel(string assetId)
        {
            var pathToApp = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EvvaTra");
            var pathToAsset = Path.Combine(pathToApp, assetId);
            // ChangeExtension replaces anything after a dot in assetId, so an id containing a dot
            // maps to a different zip name.
            var pathToRegularAssetZip = Path.ChangeExtension(pathToAsset, 
                ".zip");
            var files = unzipAsset(pathToRegularAssetZip, assetId);
            importFiles(files, assetId);
            var pathToBIMAssetZip = pathToAsset + "_BIM.zip";
            if (File.Exists(pathToBIMAssetZip))
            {
                var BIMfiles = unzipAsset(pathToBIMAssetZip, assetId);
                importFiles(BIMfiles, assetId);
            }

        }
        /// <summary>
        /// Only objects whose ids were recorded by importFiles for this asset and that are still in
        /// the document are changed. For each one, the first bitmap texture of its material keeps
        /// its file name but is pointed at a new folder.
        /// </summary>
        public Task setTexture(dynamic textureData)
        {
            var assetId = textureData.id as String;
            var textureId = textureData.textureId as int?;
            var asset = this.V4DInterop.Assets.Find(a => a.AssetId == assetId);
            if (asset.RhinoObjectIds != null && asset.RhinoObjectIds.Count > 0)
            {
                foreach (Guid id in asset.RhinoObjectIds)
                {
                    RhinoObject obj = RhinoDoc.ActiveDoc.Objects.FindId(id);
                    if (obj != null)
                    {
                        Rhino.DocObjects.Material mat = RhinoDoc.ActiveDoc.Materials[obj.Attributes.MaterialIndex];
                        List<Rhino.DocObjects.Texture> textures = mat.GetTextures().ToList();
                        Rhino.DocObjects.Texture texture = textures.Find(t => t.TextureType == TextureType.Bitmap);
                        var pathToApp = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EvvaTra");
                        var pathToAsset = Path.Combine(pathToApp, asset.AssetId);
                        // For textureId 2 and texture "wall.jpg", the new path is
                        // ...\<assetId>\2\wall.jpg. textureId 0 means the asset folder itself.
                        var pathToFolder = Path.Combine(pathToAsset, textureId.ToString());
                        if (textureId == 0)
                            pathToFolder = pathToAsset;
                        var fileName = Path.GetFileName(texture.FileName);
                        mat.SetBitmapTexture(Path.Combine(pathToFolder, fileName));
                        mat.CommitChanges();
                    }
                }
            }
            return null;

        }

        /// <summary>
        /// The image is saved into the app folder under the file name from its URL, replacing any
        /// earlier file of that name. The new render material is added to the document but not
        /// assigned to any object.
        /// </summary>
        public async Task createMaterial(string imageUrl)
        {
            var doc = RhinoDoc.ActiveDoc;
            var mat = new Rhino.DocObjects.Material();

            var imageName = Path.GetFileName(imageUrl);
            var appDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EvvaTra");
            var tmp = Path.Combine(appDir, imageName);

            using (var client = new WebClient())
            {
                await client.DownloadFileTaskAsync(new Uri(imageUrl), tmp);
            }

            mat.SetBitmapTexture(tmp);
            RenderMaterial rmat = RenderMaterial.CreateBasicMaterial(mat);
            doc.RenderMaterials.Add(rmat);
        }

        /// <summary>
        /// Builds a completion handler that captures filename. A download counts as successful only
        /// if it has no error and the file is longer than zero bytes.
        /// </summary>
        internal AsyncCompletedEventHandler Client_DownloadFileCompleted(string filename)
        {
            Action<object, AsyncCompletedEventArgs> downloadCompleted = (sender, e) =>
            {
                try
                {
                    var info = new FileInfo(filename);
                    var fileSize = info.Length;
                    if (e.Error == null && fileSize > 0)
                    {
                        var name = Path.GetFileNameWithoutExtension(filename);
                        NotifyFrame("download-complete", name);
                    }
                    else
                    {
                        // This throw sends control to the catch below. That catch also handles
                        // FileInfo.Length failing on a missing file, so every failure is reported
                        // as download-failed.
                        throw new FileLoadException("Empty File");
                    }
                }

                catch (Exception)
                {
                    // The payload is the file name without extension, so "abc.zip" reports "abc".
                    NotifyFrame("download-failed", Path.GetFileNameWithoutExtension(filename));
                }

            };
            return new AsyncCompletedEventHandler(downloadCompleted);
        }

        /// <summary>
        /// Each handler keeps its own last-reported percentage, starting at 0. It only sends an
        /// update once progress has moved at least 5 points. For example, 3 and 4 are skipped, 5 is
        /// sent, 9 is skipped and 10 is sent.
        /// </summary>
        internal DownloadProgressChangedEventHandler Client_DownloadProgressChanged(string assetId)
        {
            int progress = 0;
            Action<object, DownloadProgressChangedEventArgs> progressChanged = (sender, e) =>
            {
                var percentage = new Dictionary<string, object>();
                percentage.Add("id", assetId);
                percentage.Add("value", e.ProgressPercentage);
                if ((e.ProgressPercentage - progress) >= 5)
                {
                    this.NotifyFrame("download-progress-update", JsonConvert.SerializeObject(percentage));
                    progress = e.ProgressPercentage;
                }

            };
            return new DownloadProgressChangedEventHandler(progressChanged);
        }

        /// <summary>
        /// Both archives of an asset go to the same folder, because "_BIM" is removed from the
        /// name. abc.zip and abc_BIM.zip both map to ...\abc. The BIM archive is placed in an
        /// abc\BIM subfolder when that folder already exists.
        /// </summary>
        public string[] unzipAsset(string filename, string assetId)
        {
            var dirname = Path.GetDirectoryName(filename);
            var unzipFolderName = Path.GetFileNameWithoutExtension(filename);
            if (filename.Contains("BIM"))
                unzipFolderName = unzipFolderName.Replace("_BIM", string.Empty);
            var pathtoUnzipFolder = Path.Combine(dirname, unzipFolderName);
            if (Directory.Exists(pathtoUnzipFolder) && filename.Contains("BIM"))
            {
                pathtoUnzipFolder = Path.Combine(pathtoUnzipFolder, "BIM");
            }
            Directory.CreateDirectory(pathtoUnzipFolder);
            try
            {
                // Extraction errors are swallowed, for example files already present from an
                // earlier run. The folder's current contents are still listed.
                System.IO.Compression.ZipFile.ExtractToDirectory(filename, pathtoUnzipFolder);
            }
            catch (Exception)
            {
            }
            // Only top-level files are returned, so a BIM subfolder's files never appear in the
            // regular archive's list.
            return Directory.GetFiles(pathtoUnzipFolder, "*.*", SearchOption.TopDirectoryOnly);
        }


        public void importFiles(string[] files, string assetId)
        {
            // The asset must already be in V4DInterop.Assets. Otherwise Find returns null and
            // reading AssetId throws.
            var asset = V4DInterop.Assets.Find(a => a.AssetId == assetId);
            var layerName = "V4D_" + asset.AssetId;
            Layer layer = RhinoDoc.ActiveDoc.Layers.FindName(layerName);
            if (layer == null)
                RhinoDoc.ActiveDoc.Layers.Add(layerName, System.Drawing.Color.Black);
            layer = RhinoDoc.ActiveDoc.Layers.FindName(layerName);
            Guid layerGUID = layer.Id;
            // The top layer is made current so that objects read from the OBJ files land on it,
            // where FindByLayer can collect them.
            RhinoDoc.ActiveDoc.Layers.SetCurrentLayerIndex(layer.Index, true);
            Layer assetLayer = new Layer();

            assetLayer.Name = "Textured Asset";
            assetLayer.ParentLayerId = layerGUID;
            assetLayer.SetUserString("assetId", assetId);
            // The child layer is named "Textured Asset" on the first import. It is named "BIM
            // Asset" if a "Textured Asset" layer already exists under the top layer.
            if (RhinoDoc.ActiveDoc.Layers.FindByFullPath(
                layerName + "::" + assetLayer.Name,
                RhinoMath.UnsetIntIndex) > 0)
            {
                assetLayer.Name = "BIM Asset";
            }
            var assetLayerIndex = RhinoDoc.ActiveDoc.Layers.Add(assetLayer);
            Guid assetLayerGUID = RhinoDoc.ActiveDoc.Layers.FindIndex(assetLayerIndex).Id;
            // Redrawing is turned off for the whole import and turned back on, with one redraw, at
            // the end.
            RhinoDoc.ActiveDoc.Views.RedrawEnabled = false;
            // Files are matched by ".obj" anywhere in the path. Only the first SE_Mesh.obj found
            // is left out.
            var objfiles = files.Where(f => f.Contains(".obj")).ToList();
            var seMeshPos = objfiles.FindIndex(f => f.Contains("SE_Mesh.obj"));
            if (seMeshPos != -1)
                objfiles.RemoveAt(seMeshPos);
            foreach (var objfile in objfiles)
            {
                var commonOptions = new Rhino.FileIO.FileReadOptions()
                {
                    ImportMode = true,
                    ScaleGeometry = false,
                    UseScaleGeometry = true,
                };

                var objOptions = new Rhino.FileIO.FileObjReadOptions(commonOptions)
                {
                    MapYtoZ = true
                };
                FileObj.Read(objfile, RhinoDoc.ActiveDoc, objOptions);

                // After each read, every object on the top layer is moved to the child layer. This
                // keeps the next read's FindByLayer limited to newly imported objects.
                var rhobjs = RhinoDoc.ActiveDoc.Objects.FindByLayer(layerName);
                if (asset.RhinoObjectIds == null)
                    asset.RhinoObjectIds = new List<Guid>();
                foreach (RhinoObject rho in rhobjs)
                {
                    rho.Attributes.LayerIndex = assetLayerIndex;
                    if (assetLayer.Name == "Textured Asset")
                        asset.RhinoObjectIds.Add(rho.Id);
                    if (assetLayer.Name == "BIM Asset")
                    {
                        var matIndex = rho.Attributes.MaterialIndex;
                        var matName = RhinoDoc.ActiveDoc.Materials.FindIndex(matIndex).Name;
                        Layer bimLayer = new Layer();
                        bimLayer.ParentLayerId = assetLayerGUID;

                        // The checks run in order and later matches replace earlier ones. A
                        // material named "Walls_Roofs" ends up on the Roofs layer.
                        if (matName.Contains("Clutter"))
                        {
                            bimLayer.Name = "Clutter";
                            bimLayer.Color = System.Drawing.Color.FromArgb(255, 255, 255);
                        }

                        if (matName.Contains("Beams"))
                        {
                            bimLayer.Name = "Beams";
                            bimLayer.Color = System.Drawing.Color.FromArgb(255, 255, 0);
                        }

                        if (matName.Contains("Walls"))
                        {
                            bimLayer.Name = "Walls";
                            bimLayer.Color = System.Drawing.Color.FromArgb(0, 128, 0);
                        }

                        if (matName.Contains("Roofs"))
                        {
                            bimLayer.Name = "Roofs";
                            bimLayer.Color = System.Drawing.Color.FromArgb(0, 0, 255);
                        }

                        if (matName.Contains("Ceilings"))
                        {
                            bimLayer.Name = "Ceilings";
                            bimLayer.Color = System.Drawing.Color.FromArgb(128, 0, 128);
                        }

                        // The existing sublayer is looked up by its full path and added only when
                        // missing, so objects of the same category share one layer.
                        var bimLayerIndex = RhinoDoc.ActiveDoc.Layers.FindByFullPath(
                        layer.Name + "::" + assetLayer.Name + "::" + bimLayer.Name,
                        RhinoMath.UnsetIntIndex);

                        if (bimLayerIndex == RhinoMath.UnsetIntIndex)
                            bimLayerIndex = RhinoDoc.ActiveDoc.Layers.Add(bimLayer);
                        rho.Attributes.LayerIndex = bimLayerIndex;

                    }

                    rho.CommitChanges();
                }
                // The page is notified once for each OBJ file read.
                NotifyFrame("model-added", assetId);
            }
            RhinoDoc.ActiveDoc.Views.RedrawEnabled = true;
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        public void doRunScript(string script)
        {
            // The command string runs with echo turned off, so the commands are not echoed to
            // Rhino's command line.
            Rhino.RhinoApp.RunScript(script, false);
        }
    }
}
