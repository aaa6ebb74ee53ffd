// Stand-in for RhinoCommon's file import and plug-in loading (Rhino CAD system, not rebuilt here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino.DocObjects;

namespace Rhino.FileIO
{
    public class FileReadOptions
    {
        public bool ImportMode { get; set; }
        public bool ScaleGeometry { get; set; }
        public bool UseScaleGeometry { get; set; }
    }

    public class FileObjReadOptions
    {
        /// <summary>
        /// readOptions is ignored, and MapYtoZ has no effect on Read here, unlike RhinoCommon.
        /// </summary>
        public FileObjReadOptions(FileReadOptions readOptions) { }

        public bool MapYtoZ { get; set; }
    }

    public static class FileObj
    {
        /// <summary>
        /// Reads no geometry: adds one object to the current layer for each material group of the OBJ
        /// (usemtl), with a material of that name whose Bitmap texture is the .mtl's map_Kd file.
        /// The new objects are selected, beside those selected before.
        /// </summary>
        public static bool Read(string filename, RhinoDoc doc, FileObjReadOptions options)
        {
            var folder = Path.GetDirectoryName(filename);
            var lines = File.ReadAllLines(filename);
            var textures = new Dictionary<string, string>();
            foreach (var mtllib in Values(lines, "mtllib"))
            {
                string material = null;
                foreach (var line in File.ReadAllLines(Path.Combine(folder, mtllib)).Select(l => l.Trim()))
                {
                    if (line.StartsWith("newmtl ")) material = line.Substring(7).Trim();
                    if (line.StartsWith("map_Kd ") && material != null) textures[material] = Path.Combine(folder, line.Substring(7).Trim());
                }
            }
            foreach (var name in Values(lines, "usemtl").Distinct())
            {
                var material = new Material { Name = name };
                if (textures.TryGetValue(name, out var texture)) material.SetBitmapTexture(texture);
                var added = new RhinoObject { Selected = true };
                added.Attributes.Name = name;
                added.Attributes.LayerIndex = doc.Layers.CurrentLayerIndex;
                added.Attributes.MaterialIndex = doc.Materials.Add(material);
                doc.Objects.Add(added);
            }
            return true;
        }

        private static IEnumerable<string> Values(IEnumerable<string> lines, string keyword) =>
            lines.Select(l => l.Trim()).Where(l => l.StartsWith(keyword + " ")).Select(l => l.Substring(keyword.Length).Trim());
    }
}

namespace Rhino.PlugIns
{
    public enum LoadReturnCode
    {
        Success,
    }

    public abstract class PlugIn
    {
        protected virtual LoadReturnCode OnLoad(ref string errorMessage) => LoadReturnCode.Success;

        /// <summary>The host's side: loads a plug-in assembly, creates its PlugIn and calls OnLoad.</summary>
        public static PlugIn Load(string assemblyPath)
        {
            var type = Assembly.LoadFrom(assemblyPath).GetTypes().First(t => t.IsSubclassOf(typeof(PlugIn)));
            var plugIn = (PlugIn)Activator.CreateInstance(type);
            var errorMessage = string.Empty;
            if (plugIn.OnLoad(ref errorMessage) != LoadReturnCode.Success)
                throw new InvalidOperationException(errorMessage);
            return plugIn;
        }
    }
}
