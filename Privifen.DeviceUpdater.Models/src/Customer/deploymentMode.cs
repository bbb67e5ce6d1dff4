/*
 * Lists deployment modes: 0 is the unset value, 1 online, 2 offline.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Privifen.DeviceUpdater.Models.Customer {

#region Enums
public enum deploymentMode {
  [pbr::OriginalName("undefinedDeploymentMode")] UndefinedDeploymentMode = 0,
  [pbr::OriginalName("online")] Online = 1,
  [pbr::OriginalName("offline")] Offline = 2,
  /// <summary>
  /// Unknown equals UndefinedDeploymentMode; because it is not the preferred alias, its name is not
  /// the one chosen for 0.
  /// </summary>
  [pbr::OriginalName("unknown", PreferredAlias = false)] Unknown = 0,
}
#endregion

}
#endregion Designer generated code
