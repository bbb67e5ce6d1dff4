using System;
using System.Linq;

namespace Privifen.UpdaterClient.Models
{
    //"ProgramId": "d4a48a6e-f93a-412f-8c79-136d08f55220",
    //"ProductName": "EmbeddedPackage-Tester",
    //"PackageId": "4803",
    //"Version": "3.0.2021.313",
    //"Filename": "EmbeddedPackage-Tester_3.0.2021.313.exe",
    //"Hash": "6666156bf71b2c3389cd0fa2fad0d8ff8406f06ece0c3b0bc2f358a8f333372a",
    //"HashAlgorithm": "SHA256",
    //"Description": "... my friendly frame to which all others compare! Version has been 3.0.2021.313.  Cranky is being added for the first time now."

    /// <summary>
    /// Hashable subset of the PackageInfo file that other 
    /// products should look for.
    /// </summary>
    public class PackageInfoFile
    {
        //Properties that are used to validate and/or install.
        //  They specifically are not served from DeploymentInfo.PackageInfo json
        //  in order to prevent tampering with deployments and rogue serving of files.

        public string ProductId;

        public string Version;

        /// <summary>
        /// In the sample, Hash is 64 hex characters, matching the SHA256 named by HashAlgorithm.
        /// This class keeps no field naming the algorithm.
        /// </summary>
        public string Hash;
    }
}
