using CefSharp.WinForms;
using Rhino.PlugIns;
using System;
using System.IO;

namespace V4D4Rhino
{
    /// <summary>
    /// The V4DRhino plug-in: opens the page in its browser and binds UIInterop into it as "interop".
    /// </summary>
    public class V4DRhinoPlugIn : PlugIn
    {
        protected override LoadReturnCode OnLoad(ref string errorMessage)
        {
            var browser = new ChromiumWebBrowser(V4DInterop.Setting("V4D_PAGE_URL", "http://localhost:8080/"));
            var v4dInterop = new V4DInterop(V4DInterop.Setting("V4D_API_URL", "http://localhost:5000/"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EvvaTra"));
            v4dInterop.UIInterop = new UIInterop(browser, v4dInterop);
            browser.JavascriptObjectRepository.Register("interop", v4dInterop.UIInterop, true);
            return LoadReturnCode.Success;
        }
    }
}
