// Stand-in for the BIM back end and the V4Design platform API, one program on 127.0.0.1.
// It keeps real state in memory over data/, but runs no network: style transfers, frame renders,
// reconstructions, crawls and segmentations are only recorded.
using System.IO.Compression;
using System.Text.Json.Nodes;

var app = WebApplication.CreateBuilder(args).Build();
var data = Path.Combine(AppContext.BaseDirectory, "data");
var gate = new object();
var jobs = new List<JsonObject>();
var styles = new[] { "Baroque", "Gothic", "Modern", "Renaissance" };
var segmentations = new Dictionary<string, string>();
var users = new Dictionary<string, string>();
var tokens = new Dictionary<string, string>();
var bookmarks = new Dictionary<string, HashSet<string>>();
var assets = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "assets.json"))).AsArray()
    .Select(a => a.AsObject()).ToList();
string[] fields = { "name", "description", "location", "style", "abstract", "comment", "building" };

IResult Record(string kind, JsonObject job)
{
    lock (gate)
    {
        job["job"] = jobs.Count + 1;
        job["kind"] = kind;
        job["status"] = "queued";
        jobs.Add(job);
        return Results.Ok(job);
    }
}

string UserOf(HttpRequest request)
{
    var header = request.Headers.Authorization.ToString();
    lock (gate) return header.StartsWith("Bearer ") && tokens.TryGetValue(header[7..], out var user) ? user : null;
}

// An asset as the client sees it: absolute urls, and whether this user bookmarked it.
JsonObject Out(JsonObject asset, HttpRequest request)
{
    lock (gate)
    {
        var copy = asset.DeepClone().AsObject();
        foreach (var key in new[] { "zipUrl", "bimZipUrl", "textureUrl" })
            if (copy[key] != null) copy[key] = $"{request.Scheme}://{request.Host}/{copy[key]}";
        var user = UserOf(request);
        copy["bookmarked"] = user != null && bookmarks.TryGetValue(user, out var set) && set.Contains((string)asset["id"]);
        return copy;
    }
}

IEnumerable<JsonObject> Page(IEnumerable<JsonObject> found, int page, int count, HttpRequest request) =>
    found.OrderByDescending(a => (string)a["created"]).Skip((page - 1) * count).Take(count > 0 ? count : int.MaxValue)
        .Select(a => Out(a, request)).ToList();

bool Has(JsonObject asset, string field, string value) =>
    string.IsNullOrEmpty(value) || ((string)asset[field] ?? "").Contains(value, StringComparison.OrdinalIgnoreCase);

// A write: refused without a signed-in user, 404 for an unknown asset, else done under the lock.
IResult Write(HttpRequest request, string id, Func<JsonObject, string, IResult> write)
{
    var user = UserOf(request);
    if (user == null) return Results.Unauthorized();
    lock (gate)
    {
        var asset = assets.Find(a => (string)a["id"] == id);
        return id != null && asset == null ? Results.NotFound(id) : write(asset, user);
    }
}

// BIM back end
app.MapGet("/api/Reconstruction/GetStyleList", () => styles);
app.MapGet("/api/Reconstruction/RenderFramePos", (string id, int? idx) =>
    string.IsNullOrEmpty(id) ? Results.BadRequest("id is required")
        : Record("frame", new JsonObject { ["modelId"] = id, ["idx"] = idx ?? 0 }));
app.MapPost("/api/Reconstruction/StartStyleTransfer", (JsonObject body) =>
    string.IsNullOrEmpty((string)body["modelId"]) ? Results.BadRequest("modelId is required")
        : !styles.Contains((string)body["styleName"]) ? Results.BadRequest("unknown style")
        : Record("style-transfer", body));
app.MapGet("/api/Reconstruction/StartStyleTransfer", () =>
    Record("style-transfer", new JsonObject { ["modelId"] = "test", ["styleName"] = styles[0] }));
app.MapPost("/api/Segmentation/StartSegmentation", (string id) =>
{
    if (string.IsNullOrEmpty(id)) return Results.BadRequest("id is required");
    lock (gate) segmentations[id] = "running";
    return Results.Ok(new { id, state = "running" });
});
app.MapGet("/api/Segmentation/GetSegmentation", (string id, HttpRequest request) =>
{
    lock (gate)
        if (id == null || !segmentations.ContainsKey(id)) return Results.NotFound(new { id, state = "not started" });
    return Directory.Exists(Path.Combine(data, id + "_BIM"))
        ? Results.Ok(new { id, state = "finished", bimZipUrl = $"{request.Scheme}://{request.Host}/files/{id}_BIM.zip" })
        : Results.Ok(new { id, state = segmentations[id] });
});

// V4Design platform
app.MapPost("/api/auth", (JsonObject body) =>
{
    var username = (string)body["username"];
    var password = (string)body["password"];
    lock (gate)
    {
        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password)) return Results.BadRequest("username and password are required");
        if ((bool?)body["register"] == true)
        {
            if (users.ContainsKey(username)) return Results.Conflict("user exists");
            users[username] = password;
        }
        else if (!users.TryGetValue(username, out var known) || known != password) return Results.Unauthorized();
        var token = Guid.NewGuid().ToString("N");
        tokens[token] = username;
        return Results.Ok(new { username, token });
    }
});
app.MapGet("/api/assets", (int? page, int? count, string type, HttpRequest request) =>
    Page(assets.Where(a => string.IsNullOrEmpty(type) || (string)a["type"] == type), page ?? 1, count ?? 0, request));
app.MapGet("/api/assets/search", (HttpRequest request, int? page, int? count, string searchTerm, string filterBy) =>
    Page(assets.Where(a => (string.IsNullOrEmpty(searchTerm) || fields.Any(f => Has(a, f, searchTerm)))
        && Has(a, "type", filterBy) && fields.All(f => Has(a, f, request.Query[f]))), page ?? 1, count ?? 0, request));
app.MapPost("/api/assets/{id}/reconstruct", (string id, JsonObject body, HttpRequest request) =>
    Write(request, id, (asset, user) => { body["assetId"] = id; return Record("reconstruction", body); }));
app.MapPost("/api/assets/{id}/style", (string id, JsonObject body, HttpRequest request) =>
    Write(request, id, (asset, user) => { asset["style"] = (string)body["style"]; return Results.Ok(Out(asset, request)); }));
app.MapPost("/api/assets/{id}/rate", (string id, JsonObject body, HttpRequest request) =>
    Write(request, id, (asset, user) =>
    {
        var rating = (int?)body["rating"];
        if (rating is not (>= 1 and <= 5)) return Results.BadRequest("rating must be 1 to 5");
        var votes = (int?)asset["votes"] ?? 0;
        asset["rating"] = (((double?)asset["rating"] ?? 0) * votes + rating.Value) / (votes + 1);
        asset["votes"] = votes + 1;
        asset["comment"] = (string)body["comment"] ?? (string)asset["comment"];
        return Results.Ok(Out(asset, request));
    }));
app.MapPost("/api/bookmarks", (JsonObject body, HttpRequest request) =>
    Write(request, (string)body["assetId"] ?? "", (asset, user) =>
    {
        if (!bookmarks.ContainsKey(user)) bookmarks[user] = new HashSet<string>();
        bookmarks[user].Add((string)asset["id"]);
        return Results.Ok(Out(asset, request));
    }));
app.MapPost("/api/crawl", (JsonObject body, HttpRequest request) =>
    Write(request, null, (asset, user) => string.IsNullOrEmpty((string)body["text"]) ? Results.BadRequest("text is required") : Record("crawl", body)));
app.MapPost("/api/assets", async (HttpRequest request) =>
{
    var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
    return Write(request, null, (asset, user) =>
    {
        if (form?.Files.GetFile("file") == null || string.IsNullOrEmpty(form["name"])) return Results.BadRequest("file and name are required");
        var upload = new JsonObject
        {
            ["id"] = "u" + (assets.Count + 1), ["type"] = "video", ["created"] = DateTime.UtcNow.ToString("o"),
            ["name"] = form["name"].ToString(), ["description"] = form["description"].ToString(),
            ["tags"] = form["tags"].ToString(), ["size"] = form.Files["file"].Length,
        };
        assets.Add(upload);
        return Results.Ok(upload);
    });
});
app.MapGet("/files/{**path}", (string path) =>
{
    var folder = Path.Combine(data, Path.ChangeExtension(path, null));
    if (path.EndsWith(".zip") && Directory.Exists(folder))
    {
        var zip = new MemoryStream();
        ZipFile.CreateFromDirectory(folder, zip);
        return Results.Bytes(zip.ToArray(), "application/zip");
    }
    var file = Path.Combine(data, path);
    return File.Exists(file) ? Results.File(file) : Results.NotFound(path);
});

app.Run();
