/*
 * Compile-time settings for the updater client, grouped by concern into nested static classes:
 * service registration names, logging limits, the server base address and relative API routes,
 * named HTTP client keys, identity-server token settings and an announcement version threshold.
 * Nearly all are const, so their values are copied into calling code at compile time, and changing
 * one needs those callers rebuilt. AnnouncementErrorCodes and Credentials.Entropy are static
 * fields, set once when their class is first used.
 */
using System.Collections.Generic;

namespace Privifen.UpdaterClient;

public static class Constants
{
    public const string ServiceName = "UpdaterClient";
    public const string ServiceFriendlyName = "Updater Client";
    // service manager prepends the service name with "Privifen " and passing in anything containing
    // the word "Updater" makes the service manager look for our installer and it throws an error because it's already running
    public const string ServiceManagerServiceName = "Privifen UpdaterClient";
    public const string ServiceManagerServiceDisplayName = "Privifen UpdaterClient";
    public const int OnPremisePort = 13097;
    public const string CommandLineHelpConfigName = "CommandLineHelp";
    public const string InstallerArgsFilenamePlaceholder = "d5648b50-ef22-4cd0-99a9-2b3033b3462e";
    public const string WindowsInstallerProductIdFriendlyName = "Privifen Updater Client";

    public const string DebianPackageId = "updaterclient";

    public static class Platform
    {
        public const string Linux = "Linux";
        public const string Windows = "Windows";
    }

    // Shared with the UpdaterClient so that the Server can query information about the
    // UpdaterClient product and its installations
    public const string WindowsInstallerProductIdGuid = "681093C2-7872-4BE1-8BF3-448DEF987A06";

    public static class Announcements
    {
        public const string ObdeniaAnnouncementProductId = "eef2b74b-4ff7-484b-94a8-2f36b5a1fb68";
        /// <summary>
        /// Maps negative result codes to descriptive text. Codes -97 and -88 share one message. A
        /// code not in the table has no entry, so an indexer lookup for it throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<int, string> AnnouncementErrorCodes = new()
        {
            { -99, "Failed minimum version check for local Permissions service." },
            { -98, "Failed to parse local install arguments." },
            { -97, "An unexpected error occured trying to interact with local Permissions service." },
            { -88, "An unexpected error occured trying to interact with local Permissions service." },
            { -96, "Attempted to install Privifen Announcement file, but received no response from the local Permissions service." }
        };
    }
    
    public static class Logging
    {
        public const int LogFilesRetentionTimeLimitDays = 7;
        public const int LogFilesRetentionTotalCountLimit = 7;
        /// <summary>
        /// Each entry ends at {NewLine}, and {Exception} comes after it, so any exception text
        /// starts on its own line.
        /// </summary>
        public const string OutputTemplate = "{Timestamp:u} [{SourceContext}] [{Level}] {Message} {Properties:j}{NewLine}{Exception}";
        /// <summary>
        /// 2 * 1024 * 1024 = 2,097,152 bytes (2 MiB), whereas MaxDeploymentLogSizeBytes below is
        /// the decimal value 500,000.
        /// </summary>
        public const int FileSizeLimitBytes = 2 * 1024 * 1024;
    }

    public static class Server
    {
        public const string ProductionServerBaseUri = "https://updates.example";
        /// <summary>
        /// Constant interpolation is allowed here because every part is const. The trailing slash
        /// matters: resolving a relative route against a base URI without it would replace the last
        /// path segment rather than append to it.
        /// </summary>
        public const string ProductionServerDeviceUpdaterBaseUri = $"{ProductionServerBaseUri}/deviceupdater/";

        public const string VenusCertificateRoute = "pub/public/b666dddb-a1fd-402c-a093-fa27778aa3a6.crt";
        /// <summary>
        /// Routes have no leading slash, so they resolve under the base URI's path rather than at
        /// the host root.
        /// </summary>
        public const string UpdaterClientStatusRoute = "api/v2/updaterclient/status/client";
        public const string UpdaterClientDeploymentRoute = "api/v2/updaterclient/update";
        public const string UpdaterClientDeploymentStatusRoute = "api/v2/updaterclient/status/deployment";
        public const string UpdaterClientPackagesRoute = "api/v2/updaterclient/packages";

        public const string DeploymentCreateRoute = "api/v2/deployment";

        /// <summary>
        /// The same name string must be used where each client is registered and where it is
        /// requested.
        /// </summary>
        public const string FusionHttpClientName = "FusionHttpClient";
        public const string DeviceUpdaterHttpClientName = "DeviceUpdaterHttpClient";
        public const string IdentityServerHttpClientName = "IdentityServerHttpClient";

        public const int MaxDeploymentLogSizeBytes = 500_000;
    }

    public static class Credentials
    {
        public static byte[] Entropy = new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07 };
    }

    public static class FeatureFlags
    {
        /// <summary>
        /// nameof yields the identifier text, so the values are "TestApi" and "FullApi", and they
        /// follow any rename of the field.
        /// </summary>
        public const string TestApi = nameof(TestApi);
        public const string FullApi = nameof(FullApi);
    }

    public static class Authorization
    {
        public const string BasicScheme = "Basic";
    }

    public static class IdentityServer
    {
        public const string TokenPath = "connect/token";

        /// <summary>
        /// Client id for authentication with IdentityServer.  
        /// </summary>
        public const string ClientId = "your-client-id";

        /// <summary>
        /// Client secret for authentication with IdentityServer.  
        /// </summary>
        public const string ClientSecret = "your-client-secret";
        public const string HostedRedirectRelativePath = "identityserver/";

        public static class Error
        {
            /// <summary>
            /// These match the OAuth 2.0 token-endpoint error strings, so error responses can be
            /// compared to them exactly.
            /// </summary>
            public const string UnauthorizedClient = "unauthorized_client";
            public const string InvalidClient = "invalid_client";
            public const string InvalidGrant = "invalid_grant";
        }

        public static class Scope
        {
            public const string OpenIdScope = "openid";
        }

        public static class Headers
        {
            public const string XFusionDevice = "X-Fusion-Device";
        }
    }


    public static class Fusion
    {
        public const string FusionMetadataDeviceType = "UpdaterClient";
    }

    public static class Identity
    {
        /// <summary>
        /// Aliases Fusion.FusionMetadataDeviceType, so it is "UpdaterClient" and follows any change
        /// to that value. It also equals ServiceName's text, but the two are not linked.
        /// </summary>
        public const string AppId = Fusion.FusionMetadataDeviceType;
    }

    public static class Permissions
    {
        public const string MinimumVersionSupportingLocalAnnouncements = "22.09.2102.0";
    }
}
