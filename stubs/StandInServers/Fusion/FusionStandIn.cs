// Stands in for the Fusion server: its public files, where the certificate authority that signs
// the emulator's servers is published for devices to download.
using System.Security.Cryptography.X509Certificates;

namespace StandInServers.Fusion;

public static class FusionStandIn
{
    public static RouteGroupBuilder MapFusionStandIn(this IEndpointRouteBuilder app, X509Certificate2 authority)
    {
        var group = app.MapGroup("");

        // The root that devices of the emulator trust its servers by.
        group.MapGet("pub/public/b666dddb-a1fd-402c-a093-fa27778aa3a6.crt", () =>
            Results.Text(authority.ExportCertificatePem(), "application/x-pem-file"));

        return group;
    }
}
