using Microsoft.Extensions.Options;

namespace Privifen.Identity.Communication.Authentication;

/// <summary>
/// Fills the authority and app credentials a client left unset from the builder options.
/// </summary>
internal class ConfigureIdentityCommunicationHttpClientOptions(IOptions<IdentityCommunicationBuilderOptions> builderOptionsAccessor)
    : IPostConfigureOptions<IdentityCommunicationHttpClientOptions>
{
    public void PostConfigure(string? name, IdentityCommunicationHttpClientOptions options)
    {
        IdentityCommunicationAuthenticationOptions builderAuthentication = builderOptionsAccessor.Value.Authentication;

        options.Authentication.Authority ??= builderAuthentication.Authority;
        options.Authentication.AppId ??= builderAuthentication.AppId;
        options.Authentication.AppSecret ??= builderAuthentication.AppSecret;
    }
}
