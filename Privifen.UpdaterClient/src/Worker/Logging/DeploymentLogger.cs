/*
 * Wraps an ILogger so that every message goes to the ordinary log and, when its level passes a
 * threshold taken from the deployment info, also to a deployment log kept in a StringBuilder and
 * saved through the deployment data service. The constructor blocks to load the deployment info
 * and the existing deployment log, so new entries continue the stored text rather than replacing
 * it. Each level-specific method forwards to the base logger first and then appends a timestamped
 * line. Every append rewrites the whole accumulated log to storage synchronously, and a failed
 * save is logged to the base logger instead of being thrown to the caller.
 */
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.DeviceUpdater.Models.DeviceDeploymentStatus;
using Privifen.UpdaterClient.Services.DeploymentData;
using Microsoft.Extensions.Logging;
using System.Text;

namespace Privifen.UpdaterClient.Worker.Logging
{
    public class DeploymentLogger : IDeploymentLogger
    {
        private readonly ILogger baseLogger;
        private readonly IDeploymentDataService deploymentDataService;

        /// <summary>
        /// Holds the full deployment log text, seeded from the stored contents and grown by each
        /// accepted entry.
        /// </summary>
        private readonly StringBuilder deploymentLogStringBuilder;
        /// <summary>
        /// Threshold mapped from the deployment's DeploymentLogLevel; entries below it reach only
        /// the base logger.
        /// </summary>
        private readonly LogLevel logLevel;

        public DeploymentLogger(
            ILogger logger,
            IDeploymentDataService deploymentDataService)
        {
            this.baseLogger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.deploymentDataService = deploymentDataService ?? throw new ArgumentNullException(nameof(deploymentDataService));

            // Ensure we initialize the log data as well as read its current contents
            var deploymentInfo = deploymentDataService.GetDeploymentInfoAsync(CancellationToken.None).Result;
            var currentDeploymentLog = deploymentDataService.GetDeploymentLogAsync(CancellationToken.None).Result;

            this.deploymentLogStringBuilder = new StringBuilder(currentDeploymentLog);
            // Maps the deployment setting to LogLevel one to one; null deployment info or an
            // unlisted value falls to Trace, so every entry is written to the deployment log.
            this.logLevel = deploymentInfo?.DeploymentLogLevel switch
            {
                DeploymentLogLevel.None => LogLevel.None,
                DeploymentLogLevel.Critical => LogLevel.Critical,
                DeploymentLogLevel.Error => LogLevel.Error,
                DeploymentLogLevel.Warning => LogLevel.Warning,
                DeploymentLogLevel.Info => LogLevel.Information,
                DeploymentLogLevel.Debug => LogLevel.Debug,
                DeploymentLogLevel.Trace => LogLevel.Trace,
                _ => LogLevel.Trace
            };
        }

        /// <summary>
        /// Level-generic entry point; the exception form of the append is chosen only when an
        /// exception is supplied, so its text follows the message.
        /// </summary>
        public void Log(LogLevel logLevel, string message, Exception? exception = null)
        {
            this.baseLogger.Log(logLevel, exception, message);

            if (ShouldAppendToDeploymentLog(logLevel))
            {
                if (exception == null)
                    this.AppendToDeploymentLog(message, logLevel);
                else
                    this.AppendToDeploymentLog(exception, message, logLevel);
            }
        }

        /// <summary>
        /// Each paired method below has the same shape: the base logger always receives the entry,
        /// then the deployment log does only if the level passes the threshold.
        /// </summary>
        public void LogTrace(string message)
        {
            this.baseLogger.LogTrace(message);

            if (ShouldAppendToDeploymentLog(LogLevel.Trace))
                this.AppendToDeploymentLog(message, LogLevel.Trace);
        }
        public void LogTrace(Exception exception, string message)
        {
            this.baseLogger.LogTrace(exception, message);

            if (ShouldAppendToDeploymentLog(LogLevel.Trace))
                this.AppendToDeploymentLog(exception, message, LogLevel.Trace);
        }

        public void LogDebug(string message)
        {
            this.baseLogger.LogDebug(message);

            if (ShouldAppendToDeploymentLog(LogLevel.Debug))
                this.AppendToDeploymentLog(message, LogLevel.Debug);
        }
        public void LogDebug(Exception exception, string message)
        {
            this.baseLogger.LogDebug(exception, message);

            if (ShouldAppendToDeploymentLog(LogLevel.Debug))
                this.AppendToDeploymentLog(exception, message, LogLevel.Debug);
        }

        public void LogInformation(string message)
        {
            this.baseLogger.LogInformation(message);

            if (ShouldAppendToDeploymentLog(LogLevel.Information))
                this.AppendToDeploymentLog(message, LogLevel.Information);
        }
        public void LogInformation(Exception exception, string message)
        {
            this.baseLogger.LogInformation(exception, message);

            if (ShouldAppendToDeploymentLog(LogLevel.Information))
                this.AppendToDeploymentLog(exception, message, LogLevel.Information);
        }

        public void LogWarning(string message)
        {
            this.baseLogger.LogWarning(message);

            if (ShouldAppendToDeploymentLog(LogLevel.Warning))
                this.AppendToDeploymentLog(message, LogLevel.Warning);
        }
        public void LogWarning(Exception exception, string message)
        {
            this.baseLogger.LogWarning(exception, message);

            if (ShouldAppendToDeploymentLog(LogLevel.Warning))
                this.AppendToDeploymentLog(exception, message, LogLevel.Warning);
        }

        public void LogError(string message)
        {
            this.baseLogger.LogError(message);

            if (ShouldAppendToDeploymentLog(LogLevel.Error))
                this.AppendToDeploymentLog(message, LogLevel.Error);
        }
        public void LogError(Exception exception, string message)
        {
            this.baseLogger.LogError(exception, message);

            if (ShouldAppendToDeploymentLog(LogLevel.Error))
                this.AppendToDeploymentLog(exception, message, LogLevel.Error);
        }

        public void LogCritical(string message)
        {
            this.baseLogger.LogCritical(message);

            if (ShouldAppendToDeploymentLog(LogLevel.Critical))
                this.AppendToDeploymentLog(message, LogLevel.Critical);
        }
        public void LogCritical(Exception exception, string message)
        {
            this.baseLogger.LogCritical(exception, message);

            if (ShouldAppendToDeploymentLog(LogLevel.Critical))
                this.AppendToDeploymentLog(exception, message, LogLevel.Critical);
        }

        public string GetDeploymentLog()
        {
            return this.deploymentLogStringBuilder.ToString();
        }

        /// <summary>
        /// Clears only the in-memory text; storage keeps the old log until the next accepted entry
        /// rewrites it from the cleared builder.
        /// </summary>
        public void ClearDeploymentLog()
        {
            this.deploymentLogStringBuilder.Clear();
        }

        /// <summary>
        /// Appends raw text with no timestamp, level, newline, level check or save; it is stored
        /// along with the next accepted entry.
        /// </summary>
        public void AppendToDeploymentLog(string log)
        {
            this.deploymentLogStringBuilder.Append(log);
        }

        /// <summary>
        /// LogLevel values rise from Trace to Critical, so with a Warning threshold Error passes
        /// and Debug does not; a None threshold turns the deployment log off entirely.
        /// </summary>
        private bool ShouldAppendToDeploymentLog(LogLevel level)
        {
            if (this.logLevel == LogLevel.None)
                return false;

            return this.logLevel <= level;
        }

        private void AppendToDeploymentLog(string message, LogLevel level)
        {
            try
            {
                // Line format is a UTC timestamp to the second, a literal Z, the level in
                // brackets, then the message.
                deploymentLogStringBuilder.AppendLine($"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss}Z [{level}] {message}");

                // Convert to a task and wait since this function is not awaitable
                deploymentDataService.SetDeploymentLogAsync(deploymentLogStringBuilder.ToString(), CancellationToken.None).Wait();
            }
            catch (Exception e)
            {
                // A failed save does not remove the entry, which stays in the builder and is
                // written with the next successful append.
                this.baseLogger.LogError(e, "An error occurred attempting to append message to deployment log.");
            }
        }

        private void AppendToDeploymentLog(Exception exception, string message, LogLevel level)
        {
            try
            {
                // Same as the message form, with the exception's ToString text added after a dash.
                deploymentLogStringBuilder.AppendLine($"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss}Z [{level}] {message} - {exception}");

                // Convert to a task and wait since this function is not awaitable
                deploymentDataService.SetDeploymentLogAsync(deploymentLogStringBuilder.ToString(), CancellationToken.None).Wait();
            }
            catch (Exception e)
            {
                this.baseLogger.LogError(e, "An error occurred attempting to append exception message to deployment log.");
            }
        }
    }
}
