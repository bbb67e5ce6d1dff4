namespace Privifen.UpdaterClient.WebHost.Common.Options
{
    using Serilog.Events;

    /// <summary>
    /// Populated by configuration to define the logging scheme specific to this microservice instance.
    /// </summary>
    public sealed class ServiceLogging
    {
        /// <summary>
        /// Gets or sets the <see cref="LogEventLevel"/> for the console logging.
        /// </summary>
        public LogEventLevel ConsoleLevel { get; set; } = LogEventLevel.Information;

        /// <summary>
        /// Gets or sets the <see cref="LogEventLevel"/> for the event logging.
        /// </summary>
        public LogEventLevel EventLogLevel { get; set; } = LogEventLevel.Information;

        /// <summary>
        /// Gets or sets the <see cref="LogEventLevel"/> for the file logging.
        /// </summary>

        public LogEventLevel FileLevel { get; set; } = LogEventLevel.Information;
    }
}
