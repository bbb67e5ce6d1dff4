namespace Privifen.UpdaterClient.WebHost.Common.Swagger
{
    using System.Linq;

    using global::Swashbuckle.AspNetCore.SwaggerGen;
    using Microsoft.AspNetCore.Mvc.ApiExplorer;
    using Microsoft.OpenApi.Any;
    using Microsoft.OpenApi.Models;

    /// <summary>
    /// Represents the Swagger/Swashbuckle operation filter used to document the implicit API version parameter.
    /// </summary>
    /// <remarks>This <see cref="IOperationFilter"/> is only required due to bugs in the <see cref="SwaggerGenerator"/>.
    /// Once they are fixed and published, this class can be removed.</remarks>
    public class SwaggerDefaultValues : IOperationFilter
    {
        /// <summary>
        /// Applies the filter to the specified operation using the given context.
        /// </summary>
        /// <param name="operation">The operation to apply the filter to.</param>
        /// <param name="context">The current operation filter context.</param>
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            var apiDescription = context.ApiDescription;

            // The compound OR can only turn the deprecated flag on, never off.
            operation.Deprecated |= apiDescription.IsDeprecated();

            // REF: https://github.com/Microsoft/aspnet-api-versioning/issues/429#issuecomment-605402330
            if (operation.Parameters == null)
            {
                // Operations without parameters have a null list.
                return;
            }

            foreach (var parameter in operation.Parameters)
            {
                // First throws if a documented parameter has no ApiExplorer description with the
                // same name.
                var description = apiDescription.ParameterDescriptions.First(p => p.Name == parameter.Name);

                if (parameter.Description == null)
                {
                    parameter.Description = description.ModelMetadata?.Description;
                }

                if (parameter.Schema.Default == null && description.DefaultValue != null)
                {
                    // The default is always written as a string, whatever the parameter's type.
                    parameter.Schema.Default = new OpenApiString(description.DefaultValue.ToString());
                }

                // Keeps required if either source marks it so.
                parameter.Required |= description.IsRequired;
            }
        }
    }
}
