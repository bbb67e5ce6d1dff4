/*
 * Contract for asynchronously reporting a named component's version, cancellable through a token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.WebPlatform.AboutPage.Abstractions;

public interface IVersionResolver
{
    public string ComponentName { get; }
    
    public Task<string> ResolveVersionAsync(CancellationToken token);
}
