/*
 * Lists eight deployment statuses, numbered 0 to 7 without duplicates, used for deploymentDetails'
 * download and execute status.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Privifen.DeviceUpdater.Models.DeploymentStatus {

#region Enums
public enum DeploymentStatus {
  /// <summary>
  /// As the zero value, Unknown is never written by deploymentDetails and is never merged over a
  /// status already set there.
  /// </summary>
  [pbr::OriginalName("unknown")] Unknown = 0,
  [pbr::OriginalName("scheduled")] Scheduled = 1,
  [pbr::OriginalName("inProgress")] InProgress = 2,
  [pbr::OriginalName("completed")] Completed = 3,
  [pbr::OriginalName("completedWithFailures")] CompletedWithFailures = 4,
  [pbr::OriginalName("failed")] Failed = 5,
  [pbr::OriginalName("skipped")] Skipped = 6,
  [pbr::OriginalName("executed")] Executed = 7,
}
#endregion

}
#endregion Designer generated code
