// Stand-in for the licensing and download server the app calls: binds 127.0.0.1 on
// MILATRO_SERVER_PORT (default 5180), reads each call in the form the app sends it (any path prefix
// before the script name, bare flag keys, unencoded query values, form or raw string bodies) and
// hands it to the script it names.
using System.Text;
using Server;

var port = Environment.GetEnvironmentVariable("MILATRO_SERVER_PORT") is { Length: > 0 } p ? p : "5180";
var data = Environment.GetEnvironmentVariable("MILATRO_SERVER_DATA") is { Length: > 0 } d ? d : Path.Combine(AppContext.BaseDirectory, "data");
var cache = Directory.CreateTempSubdirectory("milatro-server-").FullName;
var scripts = new Scripts(new Store(Path.GetFullPath(data), cache));

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
var app = builder.Build();
app.Lifetime.ApplicationStopped.Register(() => Directory.Delete(cache, true));
app.Run(async http =>
{
    var path = http.Request.Path.Value ?? "/";
    var cut = path.LastIndexOf('/') + 1;
    var call = new Call(http, path[..cut], ParseQuery(http.Request.QueryString.Value), "");
    if (http.Request.HasFormContentType)
        foreach (var (key, value) in await http.Request.ReadFormAsync())
            call.Args[key] = value.ToString();
    else
        call = call with { Body = await new StreamReader(http.Request.Body, Encoding.UTF8).ReadToEndAsync() };
    var reply = scripts.Run(path[cut..], call);
    http.Response.StatusCode = reply.Status;
    http.Response.ContentType = reply.Type;
    await http.Response.Body.WriteAsync(reply.Body);
});
app.Run();

static Dictionary<string, string> ParseQuery(string? query)
{
    var args = new Dictionary<string, string>();
    foreach (var piece in (query ?? "").TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
    {
        var eq = piece.IndexOf('=');
        var key = Uri.UnescapeDataString(eq < 0 ? piece : piece[..eq]);
        args[key] = eq < 0 ? "" : Uri.UnescapeDataString(piece[(eq + 1)..]);
    }
    return args;
}
