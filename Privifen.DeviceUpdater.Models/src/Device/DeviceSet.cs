/*
 * Names which device set a deployment targets: primary, backup or all.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Privifen.DeviceUpdater.Models.Device {

#region Enums
public enum DeviceSet {
  /// <summary>
  /// Zero means unset; deploymentDetails omits it on the wire and in its hash.
  /// </summary>
  [pbr::OriginalName("unknown_deviceSet")] UnknownDeviceSet = 0,
  [pbr::OriginalName("primary")] Primary = 1,
  [pbr::OriginalName("backup")] Backup = 2,
  [pbr::OriginalName("all")] All = 3,
}
#endregion

}
#endregion Designer generated code
