namespace Microsoft.Extensions.DependencyInjection
{
    using Privifen.UpdaterClient.WebHost.Common.Swagger;

    using global::Swashbuckle.AspNetCore.SwaggerGen;

    using Microsoft.AspNetCore.Mvc.Versioning;
    using Microsoft.Extensions.Options;
    using Microsoft.OpenApi.Models;

    using Swashbuckle.AspNetCore.Annotations;

    /// <summary>
    /// An extension class used to set up the swagger generation and integration with this microservice.
    /// </summary>
    public static class SwaggerExtensions
    {
        /// <summary>
        /// Configures the <see cref="Swashbuckle"/> open api spec generation and versioned api explorer
        /// tools for use with this microservice.
        /// </summary>
        /// <param name="services">The service collection.</param>
        /// <returns>The same service collection, with the open api spec generation and swagger ui added.</returns>
        public static IServiceCollection ConfigureServiceSwaggerDocumentation(this IServiceCollection services)
        {
            // Group names follow 'v'VVV, so version 1.1 is grouped as "v1.1".
            // ConfigureSwaggerOptions uses these names as document names.
            services.AddVersionedApiExplorer(options =>
            {
                options.GroupNameFormat = "'v'VVV";

                // Replaces the version route parameter in documented paths with the concrete
                // version of each group.
                options.SubstituteApiVersionInUrl = true;
            });

            // Runs when SwaggerGenOptions are first resolved, after the versioned explorer exists,
            // and adds one document per API version.
            services.AddTransient<IConfigureOptions<SwaggerGenOptions>, ConfigureSwaggerOptions>();

            /* Add swagger config and integrate with document generation middleware */
            services.AddSwaggerGen(
                gen =>
                {
                    gen.EnableAnnotations();
                    gen.OperationFilter<SwaggerDefaultValues>();

                    // The scheme name "Bearer" must match the reference Id below. An ApiKey header
                    // scheme sends the typed value verbatim, so it must include the "Bearer "
                    // prefix.
                    gen.AddSecurityDefinition(
                        "Bearer",
                        new OpenApiSecurityScheme()
                        {
                            Name = "Authorization",
                            In = ParameterLocation.Header,
                            Type = SecuritySchemeType.ApiKey,
                            Scheme = "Bearer",
                        });

                    // Applies the scheme to every operation. The empty array is the required scope
                    // list, which bearer tokens do not use.
                    gen.AddSecurityRequirement(
                        new OpenApiSecurityRequirement()
                        {
                            {
                                new OpenApiSecurityScheme()
                                {
                                    Reference = new OpenApiReference
                                    {
                                        Type = ReferenceType.SecurityScheme, Id = "Bearer",
                                    },
                                },
                                new string[] { }
                            },
                        });
                });

            return services;
        }
    }
}
