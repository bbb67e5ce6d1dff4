using System.Reflection;

namespace Privifen.Identity.Communication.Headers.UserAgent;

/// <summary>
/// One product in the User-Agent header: a product name with the version of the given assembly,
/// and an optional comment.
/// </summary>
public class UserAgentAssemblyInfo
{
    public UserAgentAssemblyInfo(Assembly assembly, string productName, string? comment = null)
    {
        ArgumentNullException.ThrowIfNull(assembly);
        ArgumentException.ThrowIfNullOrWhiteSpace(productName);

        ProductName = productName;
        // The informational version is preferred, as it is the one the package was published with.
        Version = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                  ?? assembly.GetName().Version?.ToString();
        Comment = comment;
    }

    public string ProductName { get; }

    public string? Version { get; }

    public string? Comment { get; }
}
