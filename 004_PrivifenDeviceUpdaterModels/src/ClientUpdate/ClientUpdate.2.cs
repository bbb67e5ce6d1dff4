#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Privifen.DeviceUpdater.Models.ClientUpdate {

#region Enums
/// <summary>package license type enum</summary>
public enum PackageLicenseType {
  /// <summary>
  /// undefined value
  /// </summary>
  [pbr::OriginalName("undefinedPackageLicenseType")] UndefinedPackageLicenseType = 0,
  /// <summary>
  /// no license
  /// </summary>
  [pbr::OriginalName("noLicense")] NoLicense = 1,
  /// <summary>
  /// Privifen license
  /// </summary>
  [pbr::OriginalName("obdeniaLicense")] ObdeniaLicense = 2,
}

/// <summary>package type enum</summary>
public enum PackageType {
  /// <summary>
  /// undefined value
  /// </summary>
  [pbr::OriginalName("undefinedPackageType")] UndefinedPackageType = 0,
  /// <summary>
  /// exe executable installer
  /// </summary>
  [pbr::OriginalName("exeInstaller")] ExeInstaller = 1,
  /// <summary>
  /// msi executable installer
  /// </summary>
  [pbr::OriginalName("msiInstaller")] MsiInstaller = 2,
}

/// <summary>deployment log level</summary>
public enum DeploymentLogLevel {
  /// <summary>
  /// undefined value
  /// </summary>
  [pbr::OriginalName("undefinedDeploymentLogLevel")] UndefinedDeploymentLogLevel = 0,
  /// <summary>
  /// $(PrivifenDeploymentLogLevel)=
  /// </summary>
  [pbr::OriginalName("none")] None = 1,
  /// <summary>
  /// $(PrivifenDeploymentLogLevel)=/v
  /// </summary>
  [pbr::OriginalName("trace")] Trace = 2,
  /// <summary>
  /// $(PrivifenDeploymentLogLevel)=/d
  /// </summary>
  [pbr::OriginalName("debug")] Debug = 3,
  /// <summary>
  /// $(PrivifenDeploymentLogLevel)=/i
  /// </summary>
  [pbr::OriginalName("information")] Information = 4,
  /// <summary>
  /// $(PrivifenDeploymentLogLevel)=/w
  /// </summary>
  [pbr::OriginalName("warning")] Warning = 5,
  /// <summary>
  /// $(PrivifenDeploymentLogLevel)=/e
  /// </summary>
  [pbr::OriginalName("error")] Error = 6,
  /// <summary>
  /// $(PrivifenDeploymentLogLevel)=/c
  /// </summary>
  [pbr::OriginalName("critical")] Critical = 7,
}
#endregion

}
#endregion Designer generated code
