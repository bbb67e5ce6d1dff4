/*
 * Builds and runs the updater client as a web host. Kestrel listens on the on-premise port,
 * configuration may be overridden by an optional JSON file, and Serilog is configured from the
 * bound ServiceLogging options. When "--help" is passed, the built host is used only to print the
 * current values of every options type registered for help, and the program exits without running.
 * Otherwise it attaches process-wide exception logging and blocks in Run. Exceptions are logged
 * and turned into -1 only once a logger exists; anything thrown earlier propagates out of Main.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Privifen.ServicePlatform.Hosting.Environment;
using Privifen.UpdaterClient.WebHost.Common.Extensions;
using Privifen.UpdaterClient.WebHost.Common.Options;
using Privifen.UpdaterClient.WebHost.Common.Utility;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Serilog;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace Privifen.UpdaterClient.WebHost.Linux
{
    /// <summary>
    /// The application.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// The main entry point of the application.
        /// </summary>
        /// <param name="args">The command line arguments.</param>
        /// <returns>0 when the program exits successfully. -1 when an unrecoverable exception occurred.</returns>
        public static int Main(string[] args)
        {
            var environmentSettings = new WebHostEnvironmentSettings();
            // Stays null through host building and the help path, so the catch block rethrows
            // failures from those stages instead of logging them.
            ILogger? logger = null;
            try
            {
                var host = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder(args)
                    .ConfigureWebHostDefaults(webHostBuilder => webHostBuilder
                        .UseUrls()
                        .UseContentRoot(Directory.GetCurrentDirectory())
                        .ConfigureServices(services =>
                            services.AddSingleton<IWebHostEnvironmentSettings>(environmentSettings))
                        .ConfigureAppConfiguration((builderContext, configBuilder) =>
                        {
                            // Optional, so a missing file is ignored; added after the default
                            // sources, its keys take precedence over theirs.
                            configBuilder.AddJsonFile(Path.Combine("Overrides", "appsettings.json"), optional: true);
                        })
                        .UseStartup<Startup>()
                        .ConfigureKestrel(serverOptions =>
                        {
                            // Binds every IPv4 and IPv6 interface on that port.
                            serverOptions.ListenAnyIP(Privifen.UpdaterClient.Constants.OnPremisePort);
                        }))
                    .UseSerilog((_, serviceProvider, loggerConfig) =>
                    {
                        // Resolved from the built container, so ServiceLogging must have been
                        // registered or this throws.
                        var serviceLogging = serviceProvider.GetRequiredService<IOptions<ServiceLogging>>().Value;
                        loggerConfig.AddLoggerConfiguration(serviceLogging, environmentSettings.HostingMode, OperatingSystem.IsWindows());
                    })
                    .UseWindowsService()
                    .Build();

                // The host is built first, so the printed values reflect configuration and bound
                // options.
                if (args.Contains("--help"))
                {
                    var helpSection = new JsonObject();
                    // Each entry carries a Type recorded when that options type was registered
                    // with the help flag set.
                    foreach (var helpOption in host.Services.GetServices<ServiceCollectionExtensions.HelpOptions>())
                    {
                        // The options type is only known as a Type at runtime, so the closed
                        // IOptions<T> type is constructed by reflection.
                        var optionsType = typeof(IOptions<>).MakeGenericType(helpOption.Type);
                        var optionsTypeService = host.Services.GetService(optionsType);
                        // IOptions<T> is covariant and T is a class, so any registered IOptions<T>
                        // matches IOptions<object>; a missing service gives null and is skipped.
                        if (optionsTypeService is IOptions<object> options)
                        {
                            // Keyed by the short type name, e.g. "ServiceLocations", so two types
                            // with the same name would overwrite each other.
                            helpSection[helpOption.Type.Name] = JsonValue.Create(options.Value);
                        }
                    }

                    var jsonSerializerOptions = new JsonSerializerOptions(JsonSerializerOptions.Default)
                    {
                        WriteIndented = true,
                    };

                    // Writes enum values as their names rather than numbers.
                    jsonSerializerOptions.Converters.Add(new JsonStringEnumConverter());

                    Console.WriteLine(HelpCommandFormatter.Format(helpSection.ToJsonString(jsonSerializerOptions)));
                    return 0;
                }

                var loggerFactory = host.Services.GetRequiredService<ILoggerFactory>();
                logger = loggerFactory.CreateLogger(typeof(Program));

                // Done before Run so errors raised while the host is running are logged.
                AttachUnhandledExceptionHandling(logger);

                host.Run();
            }
            catch (Exception ex)
            {
                if (logger != null)
                {
                    logger.LogCritical(ex, "An unrecoverable error occurred in Program.Main()");
                    return -1;
                }
                else
                {
                    // Rethrow keeps the original stack trace.
                    throw;
                }
            }

            return 0;
        }

        private static void AttachUnhandledExceptionHandling(ILogger logger)
        {
            AppDomain.CurrentDomain.UnhandledException += (_, e) =>
            {
                if (e.ExceptionObject is Exception ex)
                {
                    logger.LogCritical(ex, "Exception was unhandled.");
                }
                else
                {
                    if (e.ExceptionObject is null)
                    {
                        logger.LogCritical("An unhandled exception occurred.");
                    }
                    else
                    {
                        logger.LogCritical($"An unhandled exception occurred. Exception Object: {e.ExceptionObject}");
                    }
                }
            };

            // Raised when a faulted task's exception was never observed; the handler only logs and
            // does not mark it observed.
            TaskScheduler.UnobservedTaskException += (_, e) =>
            {
                logger.LogCritical(e.Exception, "Task exception was unhandled.");
            };
        }
    }
}
