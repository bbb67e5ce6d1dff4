/*
 * Exception type for a deployment that was aborted, with the three usual constructors passing
 * message and inner exception to Exception.
 */
using System;

namespace Privifen.UpdaterClient.CustomException
{
    public class DeploymentAbortedException : Exception
    {
        public DeploymentAbortedException()
        {
        }

        public DeploymentAbortedException(string message)
            : base(message)
        {
        }

        public DeploymentAbortedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

    }
}
