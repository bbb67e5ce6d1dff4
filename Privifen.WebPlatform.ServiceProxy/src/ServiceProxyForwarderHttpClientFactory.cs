/*
 * Extends YARP's forwarder client factory so that every handler it configures gets certificate
 * validation from the identity communication library after the base setup.
 */
using System.Net.Http;
using Privifen.Identity.Communication.Certificates;
using Yarp.ReverseProxy.Forwarder;

namespace Privifen.WebPlatform.ServiceProxy;

/// <inheritdoc/>
internal class ServiceProxyForwarderHttpClientFactory : ForwarderHttpClientFactory
{
    /// <inheritdoc/>
    protected override void ConfigureHandler(ForwarderHttpClientContext context, SocketsHttpHandler handler)
    {
        base.ConfigureHandler(context, handler);

        // A new instance is created here rather than read from DI, so its constructor values are
        // what validation uses.
        var options = new IdentityCommunicationCertificateOptions();

        handler.ConfigureCertificateValidation(options);
    }
}
