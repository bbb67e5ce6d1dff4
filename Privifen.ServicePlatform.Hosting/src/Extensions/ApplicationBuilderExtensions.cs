using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Privifen.ServicePlatform.Hosting.Environment;

namespace Privifen.ServicePlatform.Hosting.Extensions;

public static class ApplicationBuilderExtensions
{
    /// <summary>
    /// Adds the middleware that depends on the hosting mode: error details are shown only while
    /// debugging.
    /// </summary>
    public static IApplicationBuilder UseWebHostEnvironmentConfiguration(this IApplicationBuilder app)
    {
        var settings = app.ApplicationServices.GetRequiredService<IWebHostEnvironmentSettings>();

        return settings.HostingMode == HostingMode.Debugging ? app.UseDeveloperExceptionPage() : app;
    }
}
