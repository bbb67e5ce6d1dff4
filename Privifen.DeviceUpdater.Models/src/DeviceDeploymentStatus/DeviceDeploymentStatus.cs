/*
 * Lists per-device deployment states: nineteen names over the fifteen numbers 0 to 14, because
 * four numbers carry a second name.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Privifen.DeviceUpdater.Models.DeviceDeploymentStatus {

#region Enums
public enum DeviceDeploymentStatus {
  [pbr::OriginalName("unknown")] Unknown = 0,
  [pbr::OriginalName("scheduled")] Scheduled = 1,
  [pbr::OriginalName("inProgress")] InProgress = 2,
  [pbr::OriginalName("completed")] Completed = 3,
  [pbr::OriginalName("alreadyUpToDate")] AlreadyUpToDate = 4,
  [pbr::OriginalName("failed")] Failed = 5,
  [pbr::OriginalName("skipped")] Skipped = 6,
  [pbr::OriginalName("executed")] Executed = 7,
  /// <summary>
  /// Downloading, AlreadyComplete, Pending and DownloadComplete reuse the numbers of InProgress,
  /// AlreadyUpToDate, NotStarted and Complete. Each pair therefore compares equal, and one switch
  /// cannot have case labels for both names of a pair. PreferredAlias false leaves the other name
  /// as the one chosen for that number.
  /// </summary>
  [pbr::OriginalName("downloading", PreferredAlias = false)] Downloading = 2,
  [pbr::OriginalName("alreadyComplete", PreferredAlias = false)] AlreadyComplete = 4,
  [pbr::OriginalName("notStarted")] NotStarted = 8,
  [pbr::OriginalName("pending", PreferredAlias = false)] Pending = 8,
  [pbr::OriginalName("complete")] Complete = 9,
  [pbr::OriginalName("downloadComplete", PreferredAlias = false)] DownloadComplete = 9,
  [pbr::OriginalName("executing")] Executing = 10,
  [pbr::OriginalName("deferring")] Deferring = 11,
  [pbr::OriginalName("rebooting")] Rebooting = 12,
  [pbr::OriginalName("cancelled")] Cancelled = 13,
  [pbr::OriginalName("unzipping")] Unzipping = 14,
}
#endregion

}
#endregion Designer generated code
