/*
 * Builds the Serilog pipeline for the updater client. The root minimum is set to Verbose,
 * enrichers are added, and Microsoft and System sources are capped at Information. Sinks are then
 * chosen by hosting mode: Windows service and CLI modes write to a rolling file and, on Windows,
 * to the event log, and debugging mode adds a console sink in front of those. Each sink applies
 * its own minimum level from ServiceLogging. The private helpers return the same
 * LoggerConfiguration so they can be chained.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Privifen.ServicePlatform.Hosting.Environment;
using Privifen.ServicePlatform.Utility.FileSystem;
using Privifen.UpdaterClient.WebHost.Common.Options;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

using Serilog;
using Serilog.Events;
using Serilog.Exceptions;
using Serilog.Exceptions.Core;
using Serilog.Sinks.EventLog;

namespace Privifen.UpdaterClient.WebHost.Common.Extensions
{
    public static class LoggingConfiguration
    {
        public static LoggerConfiguration AddLoggerConfiguration(this LoggerConfiguration loggerConfiguration, ServiceLogging loggingOptions, HostingMode hostingMode, bool isWindows)
        {
            // Verbose at the root leaves filtering to the namespace overrides and the per-sink
            // levels; a higher root level would drop events before any sink level is checked.
            loggerConfiguration.MinimumLevel.Verbose();

            loggerConfiguration
                .Enrich.FromLogContext()
                .Enrich.WithProperty("Application", "UpdaterClient")
                .Enrich.WithExceptionDetails(new DestructuringOptionsBuilder()
                    .WithDefaultDestructurers()
                    .WithFilter(new Serilog.Exceptions.Filters.IgnorePropertyByNameExceptionFilter(
                            $"{nameof(Exception.Message)}",
                            $"{nameof(Exception.StackTrace)}",
                            $"{nameof(Exception.TargetSite)}"
                        )
                    )
                )
                .Enrich.WithMachineName()
                .Enrich.WithDemystifiedStackTraces();

            // Only Windows service mode adds demystified exception properties; CLI and debugging
            // modes keep just the demystified stack traces added above.
            if (hostingMode == HostingMode.WindowsService)
            {
                loggerConfiguration.Enrich.WithDemystifiedExceptionProperties();
            }

            // Dictionary of overrides to the current Serilog minimum log level
            var minimumLevelOverrides = new Dictionary<string, LogEventLevel>
            {
                // Re-reinforce Microsoft namespaces minimum logging level to informational to prevent chattiness.
                { "Microsoft", LogEventLevel.Information },
                // Re-reinforce System namespaces minimum logging level to informational to prevent chattiness.
                { "System", LogEventLevel.Information },
            };

            // Overrides match by source-context prefix, so a Debug event from
            // "Microsoft.AspNetCore.Hosting" is dropped, while its Information and higher events
            // pass on to the sinks.
            foreach (KeyValuePair<string, LogEventLevel> overrideKeyValue in minimumLevelOverrides)
            {
                loggerConfiguration.MinimumLevel.Override(overrideKeyValue.Key, overrideKeyValue.Value);
            }

            // A HostingMode value not listed in these cases adds no sinks, so the logger built
            // from this configuration writes nothing.
            switch (hostingMode)
            {
                case HostingMode.WindowsService:
                case HostingMode.Cli:
                    loggerConfiguration
                        .ConfigureFileLogging(loggingOptions, isWindows)
                        // Configure Windows event log.
                        .TryConfigureWindowsEventLogLogging(loggingOptions, isWindows);
                    break;

                case HostingMode.Debugging:
                    loggerConfiguration
                        // configure console logging
                        .ConfigureConsoleLogging(loggingOptions)
                        // Configure rolling log output file.
                        .ConfigureFileLogging(loggingOptions, isWindows)
                        // Configure Windows event log.
                        .TryConfigureWindowsEventLogLogging(loggingOptions, isWindows);
                    break;
            }

            return loggerConfiguration;
        }

        static LoggerConfiguration ConfigureConsoleLogging(
            this LoggerConfiguration loggerConfiguration,
            ServiceLogging loggingOptions
        ) => loggerConfiguration.WriteTo
            .Console(
                restrictedToMinimumLevel: loggingOptions.ConsoleLevel,
                outputTemplate: "{Timestamp:u} [{SourceContext}] [{Level}] {Message} {Properties:j}{NewLine}{Exception}"
            );

        static LoggerConfiguration ConfigureFileLogging(
            this LoggerConfiguration loggerConfiguration,
            ServiceLogging loggingOptions,
            bool isWindows
        )
        {
            // Off Windows, the path is lower-cased to /var/log/updaterclient/updaterclient-.log.
            // With daily rolling, Serilog inserts the date after the hyphen, giving names such as
            // UpdaterClient-yyyyMMdd.log.
            string logFilePath = isWindows
                    ? Path.Combine(ServicePaths.PrivifenProgramDataFolderPath, "UpdaterClient", "Log", "UpdaterClient-.log")
                    : Path.Combine("/var", "log", "UpdaterClient".ToLowerInvariant(), "UpdaterClient-.log".ToLowerInvariant());

            // Files roll at each new day and also on reaching the size limit. Old files are
            // removed by the count and age limits in Constants.Logging.
            return loggerConfiguration.WriteTo
                .File(
                    logFilePath,
                    restrictedToMinimumLevel: loggingOptions.FileLevel,
                    fileSizeLimitBytes: Constants.Logging.FileSizeLimitBytes,
                    retainedFileTimeLimit: TimeSpan.FromDays(Constants.Logging.LogFilesRetentionTimeLimitDays),
                    outputTemplate: "{Timestamp:u} [{SourceContext}] [{Level}] {Message} {Properties:j}{NewLine}{Exception}",
                    rollingInterval: RollingInterval.Day,
                    retainedFileCountLimit: Constants.Logging.LogFilesRetentionTotalCountLimit,
                    rollOnFileSizeLimit: true
                );
        }

        static LoggerConfiguration TryConfigureWindowsEventLogLogging(
            this LoggerConfiguration loggerConfiguration,
            ServiceLogging loggingOptions,
            bool isWindows
        )
        {
            // Off Windows this returns the configuration unchanged. With manageEventSource set,
            // the sink tries to create the "UpdaterClient" source in the "Privifen" log on the
            // local machine ("."), which can need elevated rights.
            if (isWindows)
            {
                loggerConfiguration.WriteTo
                    .EventLog(
                        source: "UpdaterClient",
                        manageEventSource: true,
                        restrictedToMinimumLevel: loggingOptions.EventLogLevel,
                        machineName: ".",
                        logName: "Privifen",
                        outputTemplate: "{Timestamp:u} [{SourceContext}] [{Level}] {Message} {Properties:j}{NewLine}{Exception}"
                    );
            }

            return loggerConfiguration;
        }
    }
}
