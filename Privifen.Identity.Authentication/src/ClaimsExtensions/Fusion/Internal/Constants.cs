/*
 * Holds the User-Agent product entry for outgoing requests, built from the executing assembly with
 * a fixed product name.
 */
using System.Reflection;

using Privifen.Identity.Communication.Headers.UserAgent;

namespace Privifen.Identity.Authentication.ClaimsExtensions.Fusion.Internal;

internal static class Constants
{
    public static class UserAgents
    {
        public static readonly UserAgentAssemblyInfo LibraryInfo = new(Assembly.GetExecutingAssembly(), "Obdenia.Ident.Auth.ClaimsExt.Fusion", null);
    }
}
