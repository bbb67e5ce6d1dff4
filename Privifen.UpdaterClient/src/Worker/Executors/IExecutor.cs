namespace Privifen.UpdaterClient.Worker.Executors;

/// <summary>
/// One call covers a whole deployment, from the permission check to running files.
/// </summary>
public interface IExecutor
{
    /// <summary>
    /// Executes the deployment. Includes permission check, file check and download,
    /// file cleanup, and executing files.
    /// </summary>
    public Task ExecuteAsync(CancellationToken cancellationToken);
}
