using System.Net;
using System.Text;
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.DeviceUpdater.Models.Product;
using Privifen.UpdaterClient.Services.Config;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Privifen.UpdaterClient.Services.Server;

/// <summary>
/// Talks to the device updater server through the named device updater client, in the same
/// Newtonsoft JSON the client stores these models in. A non-success answer throws an
/// <see cref="HttpRequestException"/> that carries its status code.
/// </summary>
public class ServerService : IServerService
{
    private readonly ILogger<ServerService> logger;
    private readonly IHttpClientFactory httpClientFactory;
    private readonly IConfigService configService;
    private readonly IVenusCertificateValidation venusCertificateValidation;
    /// <summary>
    /// The semaphore lets only one caller fetch the root certificate. The flag below lets later
    /// calls skip the semaphore.
    /// </summary>
    private readonly SemaphoreSlim rootCertificateSemaphore = new(1);
    private bool rootCertificateChecked;

    public ServerService(
        ILogger<ServerService> logger,
        IHttpClientFactory httpClientFactory,
        IConfigService configService,
        IVenusCertificateValidation venusCertificateValidation)
    {
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        this.httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
        this.configService = configService ?? throw new ArgumentNullException(nameof(configService));
        this.venusCertificateValidation = venusCertificateValidation ?? throw new ArgumentNullException(nameof(venusCertificateValidation));

        // Another server may be signed by another root, so a config change drops the saved one.
        this.configService.RegisterAsyncChangeListener(_ =>
        {
            venusCertificateValidation.DeleteRootCertificate();
            rootCertificateChecked = false;
            return Task.CompletedTask;
        });
    }

    public async Task<HttpClient> GetHttpClientAsync(CancellationToken cancellationToken)
    {
        await EnsureRootCertificateAsync(cancellationToken);

        return httpClientFactory.CreateClient(Constants.Server.DeviceUpdaterHttpClientName);
    }

    public async Task PutUpdaterClientStatusAsync(ClientStatusInfo clientStatusInfo, CancellationToken cancellationToken)
    {
        // The response is disposed at once. Only success matters, and a failure has already
        // thrown.
        using var response = await SendAsync(HttpMethod.Put, Constants.Server.UpdaterClientStatusRoute, clientStatusInfo, cancellationToken);
    }

    public async Task<DeploymentInfo> GetDeploymentInfoAsync(CancellationToken cancellationToken)
    {
        using var response = await SendAsync(HttpMethod.Get, Constants.Server.UpdaterClientDeploymentRoute, null, cancellationToken);

        // The server answers without content when it has no deployment for this device.
        var content = await response.Content.ReadAsStringAsync(cancellationToken);
        // Empty or whitespace content returns null despite the non-nullable return type, so
        // callers must check for null.
        return string.IsNullOrWhiteSpace(content) ? null! : JsonConvert.DeserializeObject<DeploymentInfo>(content)!;
    }

    public async Task PutDeploymentStatusAsync(DeploymentStatusInfo deploymentStatusInfo, string deploymentLog, CancellationToken cancellationToken)
    {
        // Only the newest part of a log past the size limit is sent.
        var logBytes = Encoding.UTF8.GetBytes(deploymentLog ?? string.Empty);
        // The cut is made in bytes. With a limit of 1000 and a 1500-byte log, bytes 500 to 1499
        // are kept. A cut inside a multi-byte character decodes to a replacement character at the
        // start.
        if (logBytes.Length > Constants.Server.MaxDeploymentLogSizeBytes)
        {
            deploymentLog = Encoding.UTF8.GetString(logBytes, logBytes.Length - Constants.Server.MaxDeploymentLogSizeBytes, Constants.Server.MaxDeploymentLogSizeBytes);
        }

        using var response = await SendAsync(
            HttpMethod.Put,
            Constants.Server.UpdaterClientDeploymentStatusRoute,
            new { DeploymentStatusInfo = deploymentStatusInfo, DeploymentLog = deploymentLog },
            cancellationToken);
    }

    public async Task<IReadOnlyCollection<productUpdateDetails>> GetAvailablePackagesAsync(string productId, CancellationToken cancellationToken)
    {
        using var response = await SendAsync(
            HttpMethod.Get,
            $"{Constants.Server.UpdaterClientPackagesRoute}?productId={Uri.EscapeDataString(productId ?? string.Empty)}",
            null,
            cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);
        // A literal null or empty body yields an empty list, never null.
        return JsonConvert.DeserializeObject<List<productUpdateDetails>>(content) ?? new List<productUpdateDetails>();
    }

    public async Task<bool> CreateDeploymentAsync(CancellationToken cancellationToken)
    {
        try
        {
            using var response = await SendAsync(HttpMethod.Post, Constants.Server.DeploymentCreateRoute, null, cancellationToken);
            return true;
        }
        catch (HttpRequestException ex)
        {
            logger.LogWarning(ex, "The server did not create a deployment. Status Code [{StatusCode}]", ex.StatusCode);
            return false;
        }
    }

    /// <summary>
    /// The route is relative and resolves against the named client's base address. On success the
    /// caller owns the response and must dispose it.
    /// </summary>
    private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string route, object? body, CancellationToken cancellationToken)
    {
        var client = await GetHttpClientAsync(cancellationToken);
        using var request = new HttpRequestMessage(method, route);
        if (body != null)
        {
            request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }

        var response = await client.SendAsync(request, cancellationToken);
        if (!response.IsSuccessStatusCode)
        {
            // StatusCode and ReasonPhrase stay readable after Dispose, which releases only the
            // content.
            response.Dispose();
            throw new HttpRequestException($"{method} {route} answered [{(int)response.StatusCode}] {response.ReasonPhrase}", null, response.StatusCode);
        }

        return response;
    }

    /// <summary>
    /// The emulator (a server on a non-default port) signs its certificates with a root of its
    /// own that Fusion publishes. It is fetched once and saved where the certificate validation
    /// of the device updater and identity clients reads it.
    /// </summary>
    private async Task EnsureRootCertificateAsync(CancellationToken cancellationToken)
    {
        // This read happens outside the semaphore, as a fast path once the check is done.
        if (rootCertificateChecked)
        {
            return;
        }

        await rootCertificateSemaphore.WaitAsync(cancellationToken);
        try
        {
            var config = await configService.GetOrCreateConfigAsync(cancellationToken);
            // Checked again under the semaphore because another caller may have finished while
            // this one waited. On the default port nothing is fetched, but the check still counts
            // as done.
            if (!rootCertificateChecked && !config.DeviceUpdaterServiceUri.IsDefaultPort)
            {
                using var fusionClient = httpClientFactory.CreateClient(Constants.Server.FusionHttpClientName);
                using var response = await fusionClient.GetAsync(Constants.Server.VenusCertificateRoute, cancellationToken);
                // A failure throws before the flag is set, so the next request tries again.
                response.EnsureSuccessStatusCode();

                using var certificate = new MemoryStream(await response.Content.ReadAsByteArrayAsync(cancellationToken));
                venusCertificateValidation.SaveRootCertificate(certificate);
            }

            rootCertificateChecked = true;
        }
        finally
        {
            rootCertificateSemaphore.Release();
        }
    }
}
