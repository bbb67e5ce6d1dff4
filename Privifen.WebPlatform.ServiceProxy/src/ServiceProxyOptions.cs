using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;
using Yarp.ReverseProxy.Configuration;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Options for delegate api.
/// </summary>
public class ServiceProxyOptions
{
    /// <inheritdoc cref="RouteMatch.Path"/>
    [Required(AllowEmptyStrings = false)]
    public required PathString BaseRoute { get; set; }

    /// <summary>
    /// The service/forwarder url.
    /// </summary>
    [Required(AllowEmptyStrings = false)]
    public required string Destination { get; set; }

    /// <inheritdoc cref="RouteConfig.Order"/>
    public int? RouteOrder { get; set; }
}
