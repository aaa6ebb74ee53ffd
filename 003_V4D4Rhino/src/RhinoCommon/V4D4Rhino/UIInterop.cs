/*
 * Connects a browser-hosted Vue page to Rhino and to the V4D services. Request methods forward
 * arguments, often dynamic objects read by member name, to V4DInterop and V4DBIMInterop.
 * NotifyFrame sends results back by running script that emits on window.EventBus, and the download
 * handlers built here report progress and completion the same way. Models take the path addModel,
 * then unzipAsset, then importFiles, which puts OBJ geometry on a layer named after the asset.
 * updateTexture later finds objects by that same layer name, and both depend on the asset being
 * present in V4DInterop.Assets.
 */
using CefSharp;
using CefSharp.WinForms;
using Newtonsoft.Json;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Net;

namespace V4D4Rhino
{
    public class UIInterop
    {       

        /// <summary>
        /// Every event pushed to the page goes through this browser's main frame.
        /// </summary>
        public ChromiumWebBrowser Browser { get; private set; }

        public V4DInterop V4DInterop { get; private set; }

        public V4DBIMInterop V4DBIMInterop { get; private set; }

      

        public UIInterop(ChromiumWebBrowser browser, V4DInterop v4dInterop, V4DBIMInterop v4dBIMInterop)
        {

            this.Browser = browser;
            this.V4DInterop = v4dInterop;
            this.V4DBIMInterop = v4dBIMInterop;
       
        }

     

        public void ShowDev()
        {
            this.Browser.ShowDevTools();
        }

        //Event system to communicate from C# to Vue
        public void NotifyFrame(string eventType, string eventInfo)
        {
            // Backslashes are doubled first so the backslashes added for quotes and line breaks
            // are not doubled again; the value sits inside a single-quoted JS literal, so it's
            // becomes it\'s and a newline becomes the two characters \n. A null value is sent as
            // an empty string.
            string safeInfo = (eventInfo ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
            string jsEmit = $"window.EventBus.$emit('{eventType}', '{safeInfo}')";
            try
            {
                // The returned task is not awaited, and an exception thrown while starting the
                // call is swallowed, so a failed notification never interrupts the caller.
                Browser.GetMainFrame().EvaluateScriptAsync(jsEmit);
            } catch {

            }
         
        }

        public void AddEntry(string asset)
        {
            NotifyFrame("add-asset", asset);
        }

        public void ModifyEntry(dynamic assetData)
        {
            // The object is turned into a JSON string, which NotifyFrame then escapes and passes
            // to the page as a single string argument.
            NotifyFrame("modify-asset", JsonConvert.SerializeObject(assetData));
        }

        //dev tools reescaped
        public void devTools()
        {
            this.ShowDev();
        }

        //END POINTS V4D CLIENT VUE

        public async Task<string> auth(string username, string password, bool register = false)
        {
            return await this.V4DInterop.AuthAsync(username, password, register);
        }


        public async Task getLatest(dynamic args)
        {
            await this.V4DInterop.GetLatestAssetsAsync(args.page, args.count, args.assetType);
        }

        public async Task<string> reconstruct(dynamic args)
        {
            return await this.V4DInterop.ReconstructAsync(args.id, args.shot, args.style);
        }

        public void doQuery(dynamic query)
        {

            if (query.text.Contains("http") && query.text.Contains("://"))
            {

                var data = this.V4DInterop.Crawl(query);
                NotifyFrame("init-crawl", data);
            } else
            {
                List<String> hashTags = new List<String>();
                if (query.tags != null) { 
                    foreach (var tag in query.tags)
                    {
                        hashTags.Add(tag);
                    }
                } else
                {
                    // With no tags the page is told to clear its assets; the loader is stopped
                    // whether or not tags were given.
                    NotifyFrame("clear-assets", "");
                }
                NotifyFrame("STOP_LOADER", "");
                
            }
  
        }

        //Search Assets
        public async Task search(dynamic args)
        {
            await V4DInterop.SearchAsync(args.page, args.count, args.searchTerm, args.filterBy, args.name, args.description, args.location, args.style, args._abstract, args.comment, args.building);
        }

        //Local saved directories
        public void selectFile()
        {
            Action action = () =>
            {

                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.InitialDirectory = @"c:\";
                fileDialog.Filter = "Video files (*.mp4)|*.mp4;";
                fileDialog.FilterIndex = 0;
                fileDialog.RestoreDirectory = true;

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {

                    string path = fileDialog.FileName;
                    // The path is sent as Base64 of its UTF-8 bytes. That output uses only
                    // letters, digits, '+', '/' and '=', so backslashes in a Windows path arrive
                    // without escaping.
                    string base64Path = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(path));
                    NotifyFrame("file-selected", base64Path);


                }

            };

            RhinoApp.InvokeOnUiThread(action);
        }

        public string importAsset(dynamic args)
        {
            var tags = new List<String>();
            // The tags value is added as one single element, not split.
            tags.Add(args.tags);

            return V4DInterop.ImportAsset(args.file, args.name, args.description, tags);
        }

        public async Task downloadAsset(dynamic args)
        {

            // The download is started on a thread-pool thread rather than on the calling thread.
            await Task.Run(async () =>
            {

                await V4DInterop.DownloadAsset(args.id, args.url);

            });
       
        }

        /// <summary>
        /// Returns a handler that closes over the downloaded file's path. Success needs both no
        /// error and a non-empty file; FileInfo.Length throws if the file is missing, which also
        /// ends in download-failed. Either event carries the file name without its extension, so
        /// C:\x\abc.zip sends "abc".
        /// </summary>
        internal AsyncCompletedEventHandler Client_DownloadFileCompleted(string filename)
        {
            return (sender, e) =>
            {
                try
                {
                    var info = new System.IO.FileInfo(filename);
                    var length = info.Length;
                    if (e.Error == null && length > 0)
                    {
                        string file = Path.GetFileNameWithoutExtension(filename);
                        NotifyFrame("download-complete", file);
                    }
                    else
                    {

                        // The throw only routes this case into the catch below, which reports the
                        // failure.
                        throw new System.IO.FileLoadException("Empty File");

                    }

                }
                catch (Exception)
                {
                    NotifyFrame("download-failed", Path.GetFileNameWithoutExtension(filename));

                }           

            };
   
        }

        /// <summary>
        /// Each returned handler keeps its own last-sent percentage, so downloads running at once
        /// throttle independently.
        /// </summary>
        internal DownloadProgressChangedEventHandler Client_DownloadProgressChanged(string assetId)
        {
            int progress = 0;
            return (sender, e) =>
            {
               
                Dictionary<string, object> results = new Dictionary<string, object>();
                results.Add("id", assetId);
                results.Add("value", e.ProgressPercentage);
                // An update is sent only after rising at least 5 points past the last one sent:
                // with a last value of 0, 3 is skipped, 7 is sent, 11 is skipped, and 12 is sent.
                if ((e.ProgressPercentage - progress) >= 5)
                {
                    NotifyFrame("download-progress-update", JsonConvert.SerializeObject(results));
                    progress = e.ProgressPercentage;
                }
              


            };
         
        }


        //BIM STUFF


        public async Task<string> startSegmentation(string id)
        {
            return await V4DBIMInterop.StartSegmentationAsync(id);
        }

        public async Task<string> getSegmentation(string id)
        {
            return await V4DBIMInterop.GetSegmentationAsync(id);
        }

        //RHINO INTERACTIONS

        public void addModel(string assetId)
        {

            // The archive is expected at %AppData%\V4Design\<assetId>.zip and is extracted into
            // the folder %AppData%\V4Design\<assetId>.
            string directory = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "V4Design");
            string downloadPath = System.IO.Path.Combine(directory, assetId);
            var filename = System.IO.Path.ChangeExtension(downloadPath, ".zip");
            var files = unzipAsset(filename, assetId);

            importFiles(files, assetId);

        }

        public void updateTexture(dynamic textureData)
        {
            // The asset must already be in Assets, because the lines below read its fields
            // directly.
            var asset = this.V4DInterop.Assets.Find(a => a.AssetId == textureData.id);
            string directory = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "V4Design", asset.AssetId);
            int textureId = textureData.textureId;
            // Texture id 0 means the asset's root folder; any other id names a subfolder, so 2
            // gives ...\V4Design\<id>\2.
            string folder = textureId == 0 ? directory : System.IO.Path.Combine(directory, textureId.ToString());
            // The layer name must match the one importFiles builds from the asset's name and id.
            foreach (RhinoObject obj in Rhino.RhinoDoc.ActiveDoc.Objects.FindByLayer($"{asset.Name}_{asset.AssetId}"))
            {
                // Each object's material is looked up through that object's material index in the
                // document table.
                Material mat = Rhino.RhinoDoc.ActiveDoc.Materials[obj.Attributes.MaterialIndex];
                Texture texture = mat.GetTextures().FirstOrDefault(t => t.TextureType == TextureType.Bitmap);
                if (texture != null)
                {
                    // Only the folder changes; the bitmap keeps its current file name, so every
                    // texture folder must hold files with the same names.
                    mat.SetBitmapTexture(System.IO.Path.Combine(folder, System.IO.Path.GetFileName(texture.FileName)));
                    mat.CommitChanges();
                }
            }
        }

        public string[] unzipAsset(string filename, string assetId)
        {
            string dir = System.IO.Path.GetDirectoryName(filename);
            string file = System.IO.Path.GetFileNameWithoutExtension(filename);
            string fileDir = System.IO.Path.Combine(dir, file);
            // CreateDirectory does nothing if the folder already exists.
            System.IO.Directory.CreateDirectory(fileDir);

            try
            {
                // Extraction fails if an archive file already exists in the folder, as after an
                // earlier extraction. That error is swallowed, so the files already on disk are
                // returned anyway.
                ZipFile.ExtractToDirectory(filename, fileDir);
            }
            catch (Exception)
            {

            }

            // Returns every file under the folder, including files in subfolders.
            return Directory.GetFiles(fileDir, "*.*", System.IO.SearchOption.AllDirectories);
        }

        public void importFiles(string[] files, string assetId)
        {

            // Paths are matched on the substring ".obj", so a.obj is kept and a.mtl is not.
            var objs = files.Where(f => f.Contains(".obj")).ToList();
            var asset = V4DInterop.Assets.Find(a => a.AssetId == assetId);
            var model = $"{asset.Name}_{asset.AssetId}";
            // A black layer named <Name>_<AssetId> is made and set as current, so imported objects
            // land there.
            var layerIndex = Rhino.RhinoDoc.ActiveDoc.Layers.Add(model, System.Drawing.Color.Black);
            Rhino.RhinoDoc.ActiveDoc.Layers.SetCurrentLayerIndex(layerIndex, true);
            // Redraw stays off for the whole import and is turned back on, with one redraw, after
            // the loop.
            Rhino.RhinoDoc.ActiveDoc.Views.RedrawEnabled = false;


            foreach (string filePath in objs)
            {

                // ImportMode merges the file into the active document; MapYtoZ below turns the
                // OBJ's Y-up axis into Rhino's Z-up.
                FileReadOptions readOptions = new Rhino.FileIO.FileReadOptions()
                {
                    ImportMode = true,
                    ScaleGeometry = false,
                    UseScaleGeometry = true
                };


                FileObjReadOptions objOptions = new FileObjReadOptions(readOptions)
                {
                    MapYtoZ = true

                };

                // Clearing the selection first means the selected objects read afterward are only
                // those this read left selected, which is how they get moved to the asset layer.
                Rhino.RhinoDoc.ActiveDoc.Objects.UnselectAll();
                FileObj.Read(filePath, Rhino.RhinoDoc.ActiveDoc, objOptions);

                IEnumerable<RhinoObject> rhinoObjs = Rhino.RhinoDoc.ActiveDoc.Objects.GetSelectedObjects(false, false);

                foreach (var obj in rhinoObjs)
                {
                    obj.Attributes.LayerIndex = layerIndex;
                    obj.CommitChanges();
                }

                // This is sent once for each OBJ file, so an archive with several OBJ files raises
                // several model-added events.
                NotifyFrame("model-added", assetId);

            }

            Rhino.RhinoDoc.ActiveDoc.Views.RedrawEnabled = true;
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();

        }



        //JS to C#
        public void doRunScript(string script)
        {
            // The command string runs with echo turned off.
            Rhino.RhinoApp.RunScript(script, false);
        }

    }
}
