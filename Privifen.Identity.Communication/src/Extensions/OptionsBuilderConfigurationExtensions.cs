using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Extensions for <see cref="OptionsBuilder{TOptions}"/>.
/// </summary>
public static class OptionsBuilderConfigurationExtensions
{
    /// <summary>
    /// Binds the configuration section at <paramref name="configSectionPath"/> to the options, like
    /// BindConfiguration, but leaves the options as they are when no <see cref="IConfiguration"/> is
    /// registered.
    /// </summary>
    public static OptionsBuilder<TOptions> BindConfigurationFix<TOptions>(this OptionsBuilder<TOptions> optionsBuilder, string configSectionPath)
        where TOptions : class
    {
        ArgumentNullException.ThrowIfNull(optionsBuilder);
        ArgumentNullException.ThrowIfNull(configSectionPath);

        optionsBuilder.Configure<IServiceProvider>((options, sp) =>
            sp.GetService<IConfiguration>()?.GetSection(configSectionPath).Bind(options));
        return optionsBuilder;
    }
}
