// Stand-in for RhinoCommon's document objects (Rhino CAD system, not rebuilt here).
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Rhino.DocObjects
{
    public class Layer
    {
        internal LayerTable Table;
        private readonly Dictionary<string, string> userStrings = new Dictionary<string, string>();

        public Guid Id { get; } = Guid.NewGuid();
        public int Index { get; internal set; }
        public string Name { get; set; }
        public Color Color { get; set; }
        public Guid ParentLayerId { get; set; }

        /// <summary>The names of the layer and its parents, joined by "::".</summary>
        public string FullPath
        {
            get
            {
                var parent = this.Table?.FindId(this.ParentLayerId);
                return parent == null ? this.Name : parent.FullPath + "::" + this.Name;
            }
        }

        public bool SetUserString(string key, string value)
        {
            this.userStrings[key] = value;
            return true;
        }
    }

    public class ObjectAttributes
    {
        public string Name { get; set; }
        public int LayerIndex { get; set; }
        public int MaterialIndex { get; set; } = -1;
    }

    public class RhinoObject
    {
        public Guid Id { get; } = Guid.NewGuid();
        public ObjectAttributes Attributes { get; } = new ObjectAttributes();
        internal bool Selected;

        /// <summary>
        /// Does nothing and returns true, unlike Rhino, which writes the object's changed
        /// attributes into the document; here the table holds this same object.
        /// </summary>
        public bool CommitChanges() => true;
    }

    public enum TextureType
    {
        Bitmap,
    }

    public class Texture
    {
        public string FileName { get; set; }
        public TextureType TextureType { get; set; }
    }

    public class Material
    {
        private readonly List<Texture> textures = new List<Texture>();

        public string Name { get; set; }
        public Texture[] GetTextures() => this.textures.ToArray();

        public bool SetBitmapTexture(string filename)
        {
            this.textures.RemoveAll(t => t.TextureType == TextureType.Bitmap);
            this.textures.Add(new Texture { FileName = filename, TextureType = TextureType.Bitmap });
            return true;
        }

        /// <summary>
        /// Also a no-op returning true, where Rhino updates the document's material table.
        /// </summary>
        public bool CommitChanges() => true;
    }
}

namespace Rhino.Render
{
    public class RenderMaterial
    {
        public DocObjects.Material SimulatedMaterial { get; private set; }

        public static RenderMaterial CreateBasicMaterial(DocObjects.Material material) =>
            new RenderMaterial { SimulatedMaterial = material };
    }
}
