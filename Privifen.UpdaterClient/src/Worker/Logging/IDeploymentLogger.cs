using Microsoft.Extensions.Logging;

namespace Privifen.UpdaterClient.Worker.Logging;

/// <summary>
/// The class for logging which can save logs with the status of deployment.
/// </summary>
public interface IDeploymentLogger
{
    /// <summary>
    /// Takes the level as a value. The exception is optional and the message may be null.
    /// </summary>
    public void Log(LogLevel logLevel, string? message, Exception? exception = null);

    public void LogTrace(string? message);

    /// <summary>
    /// These overloads put the exception first, as the Microsoft.Extensions.Logging extension
    /// methods do.
    /// </summary>
    public void LogTrace(Exception? exception, string? message);

    public void LogDebug(string? message);

    public void LogDebug(Exception? exception, string? message);

    public void LogInformation(string? message);

    public void LogInformation(Exception? exception, string? message);

    public void LogWarning(string? message);

    public void LogWarning(Exception? exception, string? message);

    public void LogError(string? message);

    public void LogError(Exception? exception, string? message);

    public void LogCritical(string? message);

    public void LogCritical(Exception? exception, string? message);

    /// <summary>
    /// Returns the current deployment log saved in the <see cref="IDeploymentLogger"/> as a <see cref="string"/>.
    /// </summary>
    public string GetDeploymentLog();

    /// <summary>
    /// Clears the deployment log.
    /// </summary>
    public void ClearDeploymentLog();

    /// <summary>
    /// Appends already formatted deployment log messages to the deployment log.
    /// </summary>
    public void AppendToDeploymentLog(string log);
}
