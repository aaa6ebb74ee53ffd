// Stand-in for RhinoCommon, the API of the Rhino CAD system, which is not rebuilt here.
// A document of layers, objects and materials kept in memory; no geometry, no views, no UI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Render;

namespace Rhino
{
    public static class RhinoApp
    {
        /// <summary>The scripts run so far.</summary>
        public static readonly List<string> Scripts = new List<string>();

        public static void InvokeOnUiThread(Delegate method, params object[] args)
        {
            // Runs the delegate at once on the calling thread, unlike Rhino, which runs it on the
            // UI thread.
            method.DynamicInvoke(args);
        }

        public static bool RunScript(string script, bool echo)
        {
            // Only records the script, where Rhino runs it as commands.
            lock (Scripts) Scripts.Add(script);
            return true;
        }
    }

    public static class RhinoMath
    {
        public const int UnsetIntIndex = -2147483647;
    }

    public class RhinoDoc
    {
        public static RhinoDoc ActiveDoc { get; } = new RhinoDoc();

        public RhinoDoc()
        {
            this.Objects = new ObjectTable(this);
        }

        public LayerTable Layers { get; } = new LayerTable();
        public ObjectTable Objects { get; }
        public ViewTable Views { get; } = new ViewTable();
        public MaterialTable Materials { get; } = new MaterialTable();
        public List<RenderMaterial> RenderMaterials { get; } = new List<RenderMaterial>();
    }

    public class Table<T> : IEnumerable<T>
    {
        protected readonly List<T> items = new List<T>();

        public T this[int index] => this.items[index];
        public T FindIndex(int index) => index >= 0 && index < this.items.Count ? this.items[index] : default(T);
        public IEnumerator<T> GetEnumerator() => this.items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    public class LayerTable : Table<Layer>
    {
        public int CurrentLayerIndex { get; private set; }

        public int Add(Layer layer)
        {
            layer.Table = this;
            layer.Index = this.items.Count;
            this.items.Add(layer);
            return layer.Index;
        }

        public int Add(string layerName, Color layerColor) => this.Add(new Layer { Name = layerName, Color = layerColor });
        public Layer FindName(string layerName) => this.items.Find(l => l.Name == layerName);
        public Layer FindId(Guid id) => this.items.Find(l => l.Id == id);

        /// <summary>Index of the layer whose name and its parents' names, joined by "::", are layerPath.</summary>
        public int FindByFullPath(string layerPath, int notFoundReturnValue) =>
            this.items.Find(l => l.FullPath == layerPath)?.Index ?? notFoundReturnValue;

        public bool SetCurrentLayerIndex(int layerIndex, bool quiet)
        {
            this.CurrentLayerIndex = layerIndex;
            return true;
        }
    }

    public class ObjectTable : Table<RhinoObject>
    {
        private readonly RhinoDoc doc;

        internal ObjectTable(RhinoDoc doc)
        {
            this.doc = doc;
        }

        internal void Add(RhinoObject obj) => this.items.Add(obj);
        public RhinoObject FindId(Guid id) => this.items.Find(o => o.Id == id);
        public RhinoObject[] FindByLayer(string layerName) =>
            this.items.Where(o => this.doc.Layers.FindIndex(o.Attributes.LayerIndex)?.Name == layerName).ToArray();
        /// <summary>
        /// Both flags are ignored; this stub has no lights or grips to filter.
        /// </summary>
        public IEnumerable<RhinoObject> GetSelectedObjects(bool includeLights, bool includeGrips) => this.items.Where(o => o.Selected).ToList();
        public void UnselectAll() => this.items.ForEach(o => o.Selected = false);
    }

    public class MaterialTable : Table<Material>
    {
        public int Add(Material material)
        {
            this.items.Add(material);
            return this.items.Count - 1;
        }
    }

    public class ViewTable
    {
        public bool RedrawEnabled { get; set; } = true;

        /// <summary>
        /// Empty body: no view is redrawn, unlike Rhino, which redraws the views.
        /// </summary>
        public void Redraw() { }
    }
}
