// Stands in for the identity server's records, kept in memory: the clients and secrets it accepts
// (clients.json, and the apps registered through PUT api/v1/apps/{id}), the first password of
// each password-grant username, and the codes and refresh tokens it has handed out.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace StandInServers.Identity;

/// <summary>
/// What a code or a refresh token stands for: the client it was given to, the claims of the
/// identity behind it, and what was asked for with it.
/// </summary>
public sealed record Grant(string ClientId, Dictionary<string, object> Claims, string? Scope, string? Resource, string? RedirectUri = null, string? Nonce = null);

/// <summary>
/// An app as registered by PUT api/v1/apps/{id}; its resource is urn:obdenia:app:{NameIdentifier}.
/// </summary>
public sealed record RegisteredApp(
    string NameIdentifier,
    string Secret,
    string PrimaryBaseUri,
    string[]? AdditionalBaseUris = null,
    string? DisplayName = null,
    string? Description = null,
    string? LogoPath = null,
    Guid UserId = default,
    bool Enabled = true);

public sealed class IdentityStore(string clientsFile)
{
    /// <summary>Client id to secret.</summary>
    public ConcurrentDictionary<string, string> Clients { get; } = new(JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(clientsFile))!);

    public ConcurrentDictionary<string, RegisteredApp> Apps { get; } = new();

    /// <summary>Password-grant username to the first password it came with.</summary>
    public ConcurrentDictionary<string, string> Passwords { get; } = new();

    public ConcurrentDictionary<string, Grant> Codes { get; } = new();

    public ConcurrentDictionary<string, Grant> RefreshTokens { get; } = new();

    public bool Authenticates(string? clientId, string? secret)
        => clientId is not null && Clients.TryGetValue(clientId, out string? known) && known == secret;

    /// <summary>
    /// Keeps the app, which from then on is a client with its secret and a resource found by its
    /// base addresses.
    /// </summary>
    public void Register(RegisteredApp app)
    {
        Apps[app.NameIdentifier] = app;
        Clients[app.NameIdentifier] = app.Secret;
    }

    public static string NewHandle() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32));

    /// <summary>
    /// The subject id of a user, device or client name: the name itself when it is a Guid, else a
    /// Guid made from it, so the same name always gets the same id.
    /// </summary>
    public static string SubjectOf(string name)
        => Guid.TryParse(name, out _) ? name : new Guid(MD5.HashData(Encoding.UTF8.GetBytes(name))).ToString();
}
