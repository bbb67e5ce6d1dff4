// Stands in for the device updater server that the updater client reports to (a server that
// commands other machines, not rebuilt here): the routes the client's ServerService calls, for
// devices that bring a token of the identity stand-in's password grant (the device is its
// preferred_username). Packages are the .deb files in
// <data>/DeviceUpdater/packages; a device's queued deployment is <data>/DeviceUpdater/deployments/<device id>.json
// (deleting it withdraws the deployment); what devices report is kept in <data>/DeviceUpdater/reports.
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Privifen.DeviceUpdater.Models.ClientStatus;
using StandInServers.Identity;

namespace StandInServers.DeviceUpdater;

public static class DeviceUpdaterStandIn
{
    public static IServiceCollection AddDeviceUpdaterStandIn(this IServiceCollection services, string dataFolder) =>
        services.AddSingleton(sp => new DeviceUpdaterStore(Path.Combine(dataFolder, "DeviceUpdater"), sp.GetRequiredService<ILogger<DeviceUpdaterStore>>()));

    public static RouteGroupBuilder MapDeviceUpdaterStandIn(this IEndpointRouteBuilder app)
    {
        var group = app.MapGroup("");
        group.AddEndpointFilter(async (context, next) =>
        {
            var token = await context.HttpContext.RequestServices.GetRequiredService<TokenIssuer>().ValidateBearerAsync(context.HttpContext.Request);
            if (token is null || !token.TryGetPayloadValue("preferred_username", out string? device))
            {
                return Results.Unauthorized();
            }

            context.HttpContext.Items[DeviceKey] = device;
            return await next(context);
        });

        group.MapPut("api/v2/updaterclient/status/client", async (HttpRequest request, HttpContext device, DeviceUpdaterStore store) =>
        {
            var status = JsonConvert.DeserializeObject<ClientStatusInfo>(await ReadAsync(request))!;
            store.KeepClientStatus(DeviceId(device), status);
            return Results.Ok();
        });

        group.MapGet("api/v2/updaterclient/update", (HttpContext device, DeviceUpdaterStore store) =>
            store.Deployment(DeviceId(device)) is { } deployment ? Json(deployment) : Results.NoContent());

        group.MapPut("api/v2/updaterclient/status/deployment", async (HttpRequest request, HttpContext device, DeviceUpdaterStore store) =>
        {
            var report = JsonConvert.DeserializeObject<DeploymentReport>(await ReadAsync(request))!;
            return store.KeepDeploymentStatus(DeviceId(device), report.DeploymentStatusInfo, report.DeploymentLog) ? Results.Ok() : Results.NotFound();
        });

        group.MapGet("api/v2/updaterclient/packages", (string? productId, DeviceUpdaterStore store) =>
            Json(store.Products(productId)));

        group.MapPost("api/v2/deployment", (HttpRequest request, HttpContext device, DeviceUpdaterStore store) =>
            store.Queue(DeviceId(device), $"{request.Scheme}://{request.Host}/") is { } deployment ? Json(deployment) : Results.Conflict("No packages to deploy."));

        group.MapGet("packages/{file}", (string file, DeviceUpdaterStore store) =>
            store.PackagePath(file) is { } path ? Results.File(path, "application/vnd.debian.binary-package", enableRangeProcessing: true) : Results.NotFound());

        return group;
    }

    private const string DeviceKey = "device";

    private static string DeviceId(HttpContext device) => (string)device.Items[DeviceKey]!;

    private static async Task<string> ReadAsync(HttpRequest request)
    {
        using var reader = new StreamReader(request.Body, Encoding.UTF8);
        return await reader.ReadToEndAsync();
    }

    private static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json");

    private sealed record DeploymentReport(DeploymentStatusInfo DeploymentStatusInfo, string? DeploymentLog);
}
