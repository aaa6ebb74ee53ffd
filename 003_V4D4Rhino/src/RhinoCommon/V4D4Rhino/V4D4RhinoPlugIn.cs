/*
 * Loads the plug-in by wiring the page's browser to a platform client and a BIM client, then
 * exposing both through one UIInterop that is bound to the page as "interop".
 */
using CefSharp.WinForms;
using Rhino.PlugIns;
using System;
using System.IO;

namespace V4D4Rhino
{
    /// <summary>
    /// The V4D4Rhino plug-in: as V4DRhino, with the BIM back end's segmentation.
    /// </summary>
    public class V4D4RhinoPlugIn : PlugIn
    {
        protected override LoadReturnCode OnLoad(ref string errorMessage)
        {
            var browser = new ChromiumWebBrowser(V4DInterop.Setting("V4D_PAGE_URL", "http://localhost:8080/"));
            var v4dInterop = new V4DInterop(V4DInterop.Setting("V4D_API_URL", "http://localhost:5000/"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "V4Design"));
            // The BIM address has its own setting but the same fallback as the platform API, so
            // both reach one server unless V4D_BIM_URL is set.
            var bimInterop = new V4DBIMInterop(V4DInterop.Setting("V4D_BIM_URL", "http://localhost:5000/"));
            v4dInterop.UIInterop = new UIInterop(browser, v4dInterop, bimInterop);
            browser.JavascriptObjectRepository.Register("interop", v4dInterop.UIInterop, true);
            return LoadReturnCode.Success;
        }
    }
}
