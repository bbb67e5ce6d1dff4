/*
 * Internal exception type that carries only a message and is usable only inside this assembly.
 */
using System;

namespace Privifen.UpdaterClient.WebHost.Common.Exceptions
{
    internal class InvalidCredentialsException : Exception
    {
        public InvalidCredentialsException(string message)
            : base(message)
        {
        }
    }
}
