// Stands in for an Azure App Configuration store, answering the key-value requests that
// Microsoft.Extensions.Configuration.AzureAppConfiguration 8.6.1 makes (Identity.Configuration.AppConfig, WebPlatform.Configuration.AppConfig, ServicePlatform.Configuration.AppConfig):
// GET kv?key=<filters>&label=<filter> (the selected keys at load and at a refresh) and
// GET kv/<key> with If-None-Match (a watched sentinel: 304 while its etag holds). The keys are
// the unlabelled key-values of a JSON file ({"key": "value", ...}), read at each request, so an
// edit of the file (a changed sentinel) is what the next refresh sees; a key's etag is a hash of
// its value. The client signs each request (Authorization: HMAC-SHA256 over Date, Host and
// x-ms-content-sha256, with the connection string's Id and Secret); this stand-in accepts any
// credential and does not check the signature.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace StandInServers.AppConfiguration;

public static class AppConfigurationStandIn
{
    private const string NullLabel = "\0";

    /// <summary>
    /// The keys file in <paramref name="dataFolder"/>, made from AppConfiguration/keys.json beside
    /// the app when there is none yet.
    /// </summary>
    public static string KeysFile(string dataFolder)
    {
        string path = Path.Combine(dataFolder, "AppConfiguration", "keys.json");
        if (!File.Exists(path))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "AppConfiguration", "keys.json"), path);
        }

        return path;
    }

    public static RouteGroupBuilder MapAppConfigurationStandIn(this IEndpointRouteBuilder endpoints, string keysFile)
    {
        RouteGroupBuilder store = endpoints.MapGroup("");

        store.MapGet("kv", (string? key, string? label) =>
        {
            string[] filters = (key ?? "*").Split(',');
            var items = Read(keysFile, label).Where(kv => filters.Any(f => f.EndsWith('*') ? kv.Key.StartsWith(f[..^1], StringComparison.Ordinal) : kv.Key == f));
            return Results.Json(new { items = items.Select(kv => Item(kv.Key, kv.Value, keysFile)) }, contentType: "application/vnd.microsoft.appconfig.kvset+json; charset=utf-8");
        });

        store.MapGet("kv/{**key}", (string key, string? label, HttpRequest request, HttpResponse response) =>
        {
            if (!Read(keysFile, label).TryGetValue(key, out string? value))
            {
                return Results.NotFound();
            }

            string etag = ETag(key, value);
            if (request.Headers.IfNoneMatch.ToString().Trim('"') == etag)
            {
                return Results.StatusCode(StatusCodes.Status304NotModified);
            }

            response.Headers.ETag = $"\"{etag}\"";
            return Results.Json(Item(key, value, keysFile), contentType: "application/vnd.microsoft.appconfig.kv+json; charset=utf-8");
        });

        return store;
    }

    /// <summary>
    /// The file's key-values for the label filter: all of them (they have no label) for no
    /// filter, the null label or "*", none for any other label.
    /// </summary>
    private static Dictionary<string, string> Read(string keysFile, string? label)
        => label is null or NullLabel or "*"
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(keysFile))!
            : [];

    private static object Item(string key, string value, string keysFile) => new
    {
        etag = ETag(key, value),
        key,
        label = (string?)null,
        content_type = "",
        value,
        tags = new Dictionary<string, string>(),
        locked = false,
        last_modified = File.GetLastWriteTimeUtc(keysFile),
    };

    private static string ETag(string key, string value)
        => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes($"{key}\n{value}")))[..32];
}
