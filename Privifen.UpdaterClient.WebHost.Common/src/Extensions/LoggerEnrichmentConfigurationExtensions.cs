namespace Privifen.UpdaterClient.WebHost.Common.Extensions
{
    using System.Diagnostics;

    using Serilog;
    using Serilog.Configuration;
    using Serilog.Core;
    using Serilog.Events;

    public static class LoggerEnrichmentConfigurationExtensions
    {
        /// <summary>
        /// A Serilog extension to provides helper functions to enrich logs.
        /// </summary>
        /// <returns>A <see cref="LoggerConfiguration"/> class to provide chainability to configure logs.</returns>
        public static LoggerConfiguration WithDemystifiedStackTraces(
            this LoggerEnrichmentConfiguration enrichmentConfiguration) =>
                enrichmentConfiguration.With(new DemystifiedStackTraceEnricher());

        /// <summary>
        /// A Serilog extension that provides helper functions to enrich exception properties in logs.
        /// </summary>
        /// <returns>A <see cref="LoggerConfiguration"/> class to provide chainability to configure logs.</returns>
        public static LoggerConfiguration WithDemystifiedExceptionProperties(
            this LoggerEnrichmentConfiguration enrichmentConfiguration) =>
                enrichmentConfiguration.With(new DemystifiedExceptionPropertyEnricher());

        /// <summary>
        /// A custom Serilog enricher that demystifies the stack traces of logged exceptions.
        /// </summary>
        internal class DemystifiedStackTraceEnricher : ILogEventEnricher
        {
            public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
            {
                // Events without an exception pass through unchanged.
                if(logEvent.Exception is not {} exception)
                {
                    return;
                }

                // This line and this alone performs the magic that unpacks the StackTrace into something more usable
                exception.Demystify();
            }
        }

        /// <summary>
        /// Adds a new property to LogEvents that represents an demystified representation of exceptions.
        ///
        /// <br/><br/>See: <see cref="ExceptionExtensions.ToStringDemystified(System.Exception)"/>
        /// </summary>
        internal class DemystifiedExceptionPropertyEnricher : ILogEventEnricher
        {
            /// <summary>
            /// Append exception properties not already attached by another enricher.
            /// </summary>
            public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
            {
                if (logEvent.Exception != null)
                {
                    // An existing DemystifiedException property is kept. The demystified text is
                    // still computed every time. False stores the string as a plain scalar.
                    logEvent.AddPropertyIfAbsent(
                        propertyFactory.CreateProperty(PropertyName, logEvent.Exception.ToStringDemystified(), false));
                }
            }

            /// <summary>
            /// The property name to be appended if not already.
            /// </summary>
            private static string PropertyName = "DemystifiedException";
        }
    }
}
