// Stand-in for the Serilog.Sinks.EventLog package, which the NuGet registry here does not serve:
// the one WriteTo.EventLog(...) the updater client calls, writing to the Windows event log
// through System.Diagnostics.EventLog. The client calls it only on Windows.
using System.Diagnostics;
using System.Runtime.Versioning;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Display;

namespace Serilog.Sinks.EventLog;

public static class EventLogLoggerConfigurationExtensions
{
    [SupportedOSPlatform("windows")]
    public static LoggerConfiguration EventLog(
        this LoggerSinkConfiguration loggerConfiguration,
        string source,
        string? logName = null,
        string machineName = ".",
        bool manageEventSource = false,
        string outputTemplate = "{Message}{NewLine}{Exception}",
        LogEventLevel restrictedToMinimumLevel = LogEventLevel.Verbose)
    {
        if (manageEventSource && !System.Diagnostics.EventLog.SourceExists(source, machineName))
        {
            System.Diagnostics.EventLog.CreateEventSource(new EventSourceCreationData(source, logName) { MachineName = machineName });
        }

        var eventLog = new System.Diagnostics.EventLog(logName ?? "Application", machineName, source);
        return loggerConfiguration.Sink(new EventLogSink(eventLog, new MessageTemplateTextFormatter(outputTemplate)), restrictedToMinimumLevel);
    }

    [SupportedOSPlatform("windows")]
    private sealed class EventLogSink(System.Diagnostics.EventLog eventLog, MessageTemplateTextFormatter formatter) : ILogEventSink
    {
        public void Emit(LogEvent logEvent)
        {
            using var writer = new StringWriter();
            formatter.Format(logEvent, writer);

            var type = logEvent.Level switch
            {
                LogEventLevel.Error or LogEventLevel.Fatal => EventLogEntryType.Error,
                LogEventLevel.Warning => EventLogEntryType.Warning,
                _ => EventLogEntryType.Information,
            };

            // The package's sink derives an event ID from the message template and truncates text
            // that exceeds the event log's entry limit. This stub writes every entry with event ID
            // 0 and the full formatted text.
            eventLog.WriteEntry(writer.ToString(), type);
        }
    }
}
