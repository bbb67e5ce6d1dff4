namespace Privifen.UpdaterClient.WebHost.Common.Swagger
{
    using System;
    using System.Reflection;

    using Microsoft.AspNetCore.Mvc.ApiExplorer;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Options;
    using global::Swashbuckle.AspNetCore.SwaggerGen;
    using Microsoft.OpenApi.Models;

    /// <summary>
    /// An options object that governs the swagger generation to include descriptions.
    /// </summary>
    public class ConfigureSwaggerOptions : IConfigureOptions<SwaggerGenOptions>
    {
        /// <summary>
        /// Resolved through the options system, so the version provider comes from the same
        /// container as the explorer.
        /// </summary>
        private readonly IApiVersionDescriptionProvider provider;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigureSwaggerOptions"/> class.
        /// </summary>
        /// <param name="provider">An <see cref="IApiVersionDescriptionProvider"/> that indicates the relationship
        /// between an <see cref="ApiVersion"/> and an <see cref="ApiVersionDescription"/>.</param>
        public ConfigureSwaggerOptions(IApiVersionDescriptionProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// Configures the Swagger generation options.
        /// </summary>
        /// <param name="options">The Swagger generation options.</param>
        /// <remarks>This operation of configuring the <see cref="SwaggerGenOptions"/>.</remarks>
        public void Configure(SwaggerGenOptions options)
        {
            // add a swagger document for each discovered API version
            // note: you might choose to skip or document deprecated API
            // versions differently
            foreach (var description in this.provider.ApiVersionDescriptions)
            {
                // The document name must equal the explorer group name, e.g. "v1.1". Otherwise
                // that version's endpoints are not placed in the document.
                options.SwaggerDoc(description.GroupName, CreateInfoForApiVersion(description));

                // integrate xml comments
                var xmlFile = $"{Assembly.GetExecutingAssembly().GetName().Name}.xml";
                // The XML file is named after the assembly holding this class and must sit in the
                // base directory. The same file is added again for every version.
                var xmlPath = System.IO.Path.Combine(AppContext.BaseDirectory, xmlFile);

                // False means controller summaries are not used as tag descriptions.
                options.IncludeXmlComments(xmlPath, false);
            }
        }

        private static OpenApiInfo CreateInfoForApiVersion(ApiVersionDescription description)
        {
            var info = new OpenApiInfo()
            {
                Title = "Updater Client API",
                Version = description.ApiVersion.ToString(),
            };

            if (description.IsDeprecated)
            {
                // Description starts null, so a deprecated version gets just this text with a
                // leading space.
                info.Description += " This API version has been deprecated.";
            }

            return info;
        }
    }
}
