/*
 * Talks to the V4Design platform API for the plug-ins and pushes what comes back to the page
 * through UIInterop. One RestClient and one token serve every call: AuthAsync stores the token,
 * and Request adds it as a bearer header to each request built after that. Listing and search
 * results are parsed as a JSON array, recorded once per id in Assets, and forwarded entry by entry
 * to the page. Changes from the style, rate and bookmark calls reach the page only when the server
 * accepts them. UIInterop must be set before any call that lists, modifies or downloads assets.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace V4D4Rhino
{
    /// <summary>
    /// An asset sent to the page, and the Rhino objects made of it.
    /// </summary>
    public class Asset
    {
        public string AssetId { get; set; }
        public string Name { get; set; }
        public List<Guid> RhinoObjectIds { get; set; }
    }

    /// <summary>
    /// Client of the V4Design platform API; compiled into both plug-ins.
    /// </summary>
    public class V4DInterop
    {
        private readonly RestClient client;
        private readonly string appFolder;
        private string token;

        public V4DInterop(string apiUrl, string appFolder)
        {
            this.client = new RestClient(apiUrl);
            this.appFolder = appFolder;
            // Creating the folder here lets downloads write into it without checking first; an
            // existing folder is left as it is.
            Directory.CreateDirectory(appFolder);
        }

        public List<Asset> Assets { get; } = new List<Asset>();
        public UIInterop UIInterop { get; set; }

        // A setting: the environment variable of that name, else the fallback.
        public static string Setting(string name, string fallback)
        {
            return Environment.GetEnvironmentVariable(name) ?? fallback;
        }

        public async Task<string> AuthAsync(string username, string password, bool register)
        {
            var response = await this.SendAsync("api/auth", Method.POST, new { username, password, register });
            // After a failed call, any earlier token stays in use. The raw content is returned
            // either way, so the caller sees the server's answer.
            if (response.IsSuccessful)
                this.token = (string)JObject.Parse(response.Content)["token"];
            return response.Content;
        }

        public async Task GetLatestAssetsAsync(int page, int count, string assetType)
        {
            // A null assetType is dropped by AddAssetsAsync rather than sent as an empty value.
            await this.AddAssetsAsync("api/assets", new Dictionary<string, object> { ["page"] = page, ["count"] = count, ["type"] = assetType });
        }

        public async Task<bool> SearchAsync(int page, int count, string searchTerm, string filterBy, string name, string description,
            string location, string style, string _abstract, string comment, string building)
        {
            // The result is true when the search listed at least one asset, counting assets
            // already held in Assets.
            return await this.AddAssetsAsync("api/assets/search", new Dictionary<string, object>
            {
                ["page"] = page, ["count"] = count, ["searchTerm"] = searchTerm, ["filterBy"] = filterBy, ["name"] = name,
                ["description"] = description, ["location"] = location, ["style"] = style, ["abstract"] = _abstract,
                ["comment"] = comment, ["building"] = building,
            }) > 0;
        }

        public async Task<string> ReconstructAsync(string id, int shot, string style)
        {
            // The response content is returned as it is, whatever the status.
            return (await this.SendAsync($"api/assets/{id}/reconstruct", Method.POST, new { shot, style })).Content;
        }

        public async Task StyleAsync(string assetId, string modelId, string style)
        {
            await this.ModifyAsync($"api/assets/{assetId}/style", new { modelId, style });
        }

        public async Task RateAsync(string assetId, int rating, string comment)
        {
            await this.ModifyAsync($"api/assets/{assetId}/rate", new { rating, comment });
        }

        public async Task AddBookmark(string assetId)
        {
            await this.ModifyAsync("api/bookmarks", new { assetId });
        }

        public string Crawl(dynamic query)
        {
            // Runs synchronously. query.text is bound at run time and cast to string before it is
            // sent as the JSON field text.
            return this.client.Execute(this.Request("api/crawl", Method.POST, new { text = (string)query.text })).Content;
        }

        public string ImportAsset(string file, string name, string description, List<string> tags)
        {
            var request = this.Request("api/assets", Method.POST);
            // The file goes up as a multipart part named file, with the other values as form
            // fields. Tags ["wall", "roof"] become "wall,roof".
            request.AddFile("file", file);
            request.AddParameter("name", name);
            request.AddParameter("description", description);
            request.AddParameter("tags", string.Join(",", tags));
            return this.client.Execute(request).Content;
        }

        public async Task DownloadAsset(string id, string url)
        {
            // Only the last segment of the URL's path names the local file. A URL whose path ends
            // in /files/model.3dm is saved as model.3dm in the app folder, and two URLs with the
            // same file name write to the same file.
            var file = Path.Combine(this.appFolder, Path.GetFileName(new Uri(url).LocalPath));
            using (var webClient = new WebClient())
            {
                // UIInterop supplies the handlers for each download: the progress handler is keyed
                // by asset id and the completion handler by local path.
                webClient.DownloadProgressChanged += this.UIInterop.Client_DownloadProgressChanged(id);
                webClient.DownloadFileCompleted += this.UIInterop.Client_DownloadFileCompleted(file);
                await webClient.DownloadFileTaskAsync(new Uri(url), file);
            }
        }

        public async Task DownloadAssetsAsync(string id, List<string> urls)
        {
            // Downloads run one after another, and a failing one ends the loop before the later
            // URLs are fetched.
            foreach (var url in urls)
                await this.DownloadAsset(id, url);
        }

        private RestRequest Request(string resource, Method method, object body = null)
        {
            var request = new RestRequest(resource, method);
            if (this.token != null)
                request.AddHeader("Authorization", "Bearer " + this.token);
            if (body != null)
                request.AddJsonBody(body);
            return request;
        }

        private Task<IRestResponse> SendAsync(string resource, Method method, object body = null)
        {
            return this.client.ExecuteAsync(this.Request(resource, method, body));
        }

        // Each asset listed goes into Assets and to the page.
        private async Task<int> AddAssetsAsync(string resource, Dictionary<string, object> query)
        {
            var request = this.Request(resource, Method.GET);
            // Null values are skipped and the rest are sent through ToString, so page 2 goes out
            // as "2".
            foreach (var parameter in query)
                if (parameter.Value != null)
                    request.AddQueryParameter(parameter.Key, parameter.Value.ToString());
            var response = await this.client.ExecuteAsync(request);
            // A failed request counts as an empty list, so the method returns 0 and nothing
            // reaches the page.
            var assets = response.IsSuccessful ? JArray.Parse(response.Content) : new JArray();
            foreach (JObject asset in assets)
            {
                var id = (string)asset["id"];
                // Assets keeps one entry per id, but the page receives every listed asset as
                // compact JSON, repeats included.
                if (!this.Assets.Exists(a => a.AssetId == id))
                    this.Assets.Add(new Asset { AssetId = id, Name = (string)asset["name"] });
                this.UIInterop.AddEntry(asset.ToString(Formatting.None));
            }
            return assets.Count;
        }

        // The changed asset goes to the page.
        private async Task ModifyAsync(string resource, object body)
        {
            var response = await this.SendAsync(resource, Method.POST, body);
            // The answer is parsed as a JSON object and passed on only on success; a failure
            // changes nothing.
            if (response.IsSuccessful)
                this.UIInterop.ModifyEntry(JObject.Parse(response.Content));
        }
    }
}
