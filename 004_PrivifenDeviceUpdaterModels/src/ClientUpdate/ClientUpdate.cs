#pragma warning disable 1591, 0219, 0414
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Privifen.DeviceUpdater.Models.ClientUpdate {

  /// <summary>Holder for reflection information generated from ClientUpdate.proto</summary>
  public static partial class ClientUpdateReflection {
    #region Descriptor
    /// <summary>File descriptor for ClientUpdate.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// This runs once, before the first access to Descriptor.
    /// </summary>
    static ClientUpdateReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChJDbGllbnRVcGRhdGUucHJvdG8SLERha3Ryb25pY3MuRGV2aWNlVXBkYXRl",
            "ci5Nb2RlbHMuQ2xpZW50VXBkYXRlGiV0b29scy9nb29nbGUvcHJvdG9idWYv",
            "dGltZXN0YW1wLnByb3RvGiR0b29scy9nb29nbGUvcHJvdG9idWYvZHVyYXRp",
            "b24ucHJvdG8ikQQKDkRlcGxveW1lbnRJbmZvEhoKEmRldmljZURlcGxveW1l",
            "bnRJZBgBIAEoCRJVCghwYWNrYWdlcxgCIAMoCzJDLkRha3Ryb25pY3MuRGV2",
            "aWNlVXBkYXRlci5Nb2RlbHMuQ2xpZW50VXBkYXRlLkRlcGxveW1lbnRQYWNr",
            "YWdlSW5mbxIxCg1kb3dubG9hZEF0VXRjGAMgASgLMhouZ29vZ2xlLnByb3Rv",
            "YnVmLlRpbWVzdGFtcBIwCgxleGVjdXRlQXRVdGMYBCABKAsyGi5nb29nbGUu",
            "cHJvdG9idWYuVGltZXN0YW1wEjkKFm1heEFsbG93ZWREb3dubG9hZFRpbWUY",
            "BSABKAsyGS5nb29nbGUucHJvdG9idWYuRHVyYXRpb24SOAoVbWF4QWxsb3dl",
            "ZEV4ZWN1dGVUaW1lGAYgASgLMhkuZ29vZ2xlLnByb3RvYnVmLkR1cmF0aW9u",
            "ElwKEmRlcGxveW1lbnRMb2dMZXZlbBgHIAEoDjJALkRha3Ryb25pY3MuRGV2",
            "aWNlVXBkYXRlci5Nb2RlbHMuQ2xpZW50VXBkYXRlLkRlcGxveW1lbnRMb2dM",
            "ZXZlbBJUCgdsaWNlbnNlGAggASgLMkMuRGFrdHJvbmljcy5EZXZpY2VVcGRh",
            "dGVyLk1vZGVscy5DbGllbnRVcGRhdGUuRGVwbG95bWVudExpY2Vuc2VJbmZv",
            "IucCChVEZXBsb3ltZW50UGFja2FnZUluZm8SEQoJcGFja2FnZUlkGAEgASgJ",
            "EhMKC2Rvd25sb2FkVXJpGAIgASgJEgwKBHNpemUYAyABKAMSDAoEaGFzaBgE",
            "IAEoCRJOCgtwYWNrYWdlVHlwZRgFIAEoDjI5LkRha3Ryb25pY3MuRGV2aWNl",
            "VXBkYXRlci5Nb2RlbHMuQ2xpZW50VXBkYXRlLlBhY2thZ2VUeXBlElIKDWlu",
            "c3RhbGxlckluZm8YBiABKAsyOy5EYWt0cm9uaWNzLkRldmljZVVwZGF0ZXIu",
            "TW9kZWxzLkNsaWVudFVwZGF0ZS5JbnN0YWxsZXJJbmZvEg8KB3ZlcnNpb24Y",
            "ByABKAkSVQoLbGljZW5zZUluZm8YCCABKAsyQC5EYWt0cm9uaWNzLkRldmlj",
            "ZVVwZGF0ZXIuTW9kZWxzLkNsaWVudFVwZGF0ZS5QYWNrYWdlTGljZW5zZUlu",
            "Zm8ifAoSUGFja2FnZUxpY2Vuc2VJbmZvEk4KBHR5cGUYASABKA4yQC5EYWt0",
            "cm9uaWNzLkRldmljZVVwZGF0ZXIuTW9kZWxzLkNsaWVudFVwZGF0ZS5QYWNr",
            "YWdlTGljZW5zZVR5cGUSFgoOcGVybWlzc2lvbk5hbWUYAiABKAkicAoVRGVw",
            "bG95bWVudExpY2Vuc2VJbmZvEhEKCWxpY2Vuc2VJZBgBIAEoCRITCgtkb3du",
            "bG9hZFVyaRgCIAEoCRIMCgRzaXplGAMgASgDEgwKBGhhc2gYBCABKAkSEwoL",
            "aW5zdGFsbFBhdGgYBSABKAkiVgoNSW5zdGFsbGVySW5mbxIRCglwcm9kdWN0",
            "SWQYASABKAkSGAoQaW5zdGFsbEFyZ3VtZW50cxgCIAEoCRIYChB1cGdyYWRl",
            "QXJndW1lbnRzGAMgASgJKlQKElBhY2thZ2VMaWNlbnNlVHlwZRIfCht1bmRl",
            "ZmluZWRQYWNrYWdlTGljZW5zZVR5cGUQABINCglub0xpY2Vuc2UQARIOCgpk",
            "YWtMaWNlbnNlEAIqSwoLUGFja2FnZVR5cGUSGAoUdW5kZWZpbmVkUGFja2Fn",
            "ZVR5cGUQABIQCgxleGVJbnN0YWxsZXIQARIQCgxtc2lJbnN0YWxsZXIQAiqM",
            "AQoSRGVwbG95bWVudExvZ0xldmVsEh8KG3VuZGVmaW5lZERlcGxveW1lbnRM",
            "b2dMZXZlbBAAEggKBG5vbmUQARIJCgV0cmFjZRACEgkKBWRlYnVnEAMSDwoL",
            "aW5mb3JtYXRpb24QBBILCgd3YXJuaW5nEAUSCQoFZXJyb3IQBhIMCghjcml0",
            "aWNhbBAHYgZwcm90bzM="));
      // This builds the descriptor from the serialized file bytes, with the Timestamp and Duration
      // descriptors supplied as dependencies for the fields that use them. Enum and message types
      // must be listed in the order the descriptor declares them, and each name array must follow
      // field-number order, because reflection pairs them by position.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.DurationReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseType), typeof(global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageType), typeof(global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLogLevel), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentInfo), global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentInfo.Parser, new[]{ "DeviceDeploymentId", "Packages", "DownloadAtUtc", "ExecuteAtUtc", "MaxAllowedDownloadTime", "MaxAllowedExecuteTime", "DeploymentLogLevel", "License" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentPackageInfo), global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentPackageInfo.Parser, new[]{ "PackageId", "DownloadUri", "Size", "Hash", "PackageType", "InstallerInfo", "Version", "LicenseInfo" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseInfo), global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseInfo.Parser, new[]{ "Type", "PermissionName" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLicenseInfo), global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLicenseInfo.Parser, new[]{ "LicenseId", "DownloadUri", "Size", "Hash", "InstallPath" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Privifen.DeviceUpdater.Models.ClientUpdate.InstallerInfo), global::Privifen.DeviceUpdater.Models.ClientUpdate.InstallerInfo.Parser, new[]{ "ProductId", "InstallArguments", "UpgradeArguments" }, null, null, null)
          }));
    }
    #endregion

  }
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class DeploymentInfo : pb::IMessage<DeploymentInfo> {
    /// <summary>
    /// The parser is shared, and its factory creates a new DeploymentInfo for every parse.
    /// </summary>
    private static readonly pb::MessageParser<DeploymentInfo> _parser = new pb::MessageParser<DeploymentInfo>(() => new DeploymentInfo());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<DeploymentInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 means this is the first message in the ClientUpdate file descriptor, matching the
      // first entry of the message type array in the static constructor.
      get { return global::Privifen.DeviceUpdater.Models.ClientUpdate.ClientUpdateReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public DeploymentInfo() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public DeploymentInfo(DeploymentInfo other) : this() {
      deviceDeploymentId_ = other.deviceDeploymentId_;
      // The list and message fields are cloned, so the copy shares no mutable state with the
      // source; strings and enums are copied as they are.
      packages_ = other.packages_.Clone();
      DownloadAtUtc = other.downloadAtUtc_ != null ? other.DownloadAtUtc.Clone() : null;
      ExecuteAtUtc = other.executeAtUtc_ != null ? other.ExecuteAtUtc.Clone() : null;
      MaxAllowedDownloadTime = other.maxAllowedDownloadTime_ != null ? other.MaxAllowedDownloadTime.Clone() : null;
      MaxAllowedExecuteTime = other.maxAllowedExecuteTime_ != null ? other.MaxAllowedExecuteTime.Clone() : null;
      deploymentLogLevel_ = other.deploymentLogLevel_;
      License = other.license_ != null ? other.License.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public DeploymentInfo Clone() {
      return new DeploymentInfo(this);
    }

    /// <summary>Field number for the "deviceDeploymentId" field.</summary>
    public const int DeviceDeploymentIdFieldNumber = 1;
    private string deviceDeploymentId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string DeviceDeploymentId {
      get { return deviceDeploymentId_; }
      set {
        // Null throws ArgumentNullException; an empty string is the unset value.
        deviceDeploymentId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "packages" field.</summary>
    public const int PackagesFieldNumber = 2;
    /// <summary>
    /// Tag 18 is field 2 with wire type 2, so each package is written as its own length-delimited
    /// entry with this tag.
    /// </summary>
    private static readonly pb::FieldCodec<global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentPackageInfo> _repeated_packages_codec
        = pb::FieldCodec.ForMessage(18, global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentPackageInfo.Parser);
    /// <summary>
    /// This field is readonly and never null; with no setter, callers change the list in place.
    /// </summary>
    private readonly pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentPackageInfo> packages_ = new pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentPackageInfo>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentPackageInfo> Packages {
      get { return packages_; }
    }

    /// <summary>Field number for the "downloadAtUtc" field.</summary>
    public const int DownloadAtUtcFieldNumber = 3;
    /// <summary>
    /// Message fields default to null, meaning not set, and unlike the string setters these accept
    /// null to clear the field.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp downloadAtUtc_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Google.Protobuf.WellKnownTypes.Timestamp DownloadAtUtc {
      get { return downloadAtUtc_; }
      set {
        downloadAtUtc_ = value;
      }
    }

    /// <summary>Field number for the "executeAtUtc" field.</summary>
    public const int ExecuteAtUtcFieldNumber = 4;
    private global::Google.Protobuf.WellKnownTypes.Timestamp executeAtUtc_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Google.Protobuf.WellKnownTypes.Timestamp ExecuteAtUtc {
      get { return executeAtUtc_; }
      set {
        executeAtUtc_ = value;
      }
    }

    /// <summary>Field number for the "maxAllowedDownloadTime" field.</summary>
    public const int MaxAllowedDownloadTimeFieldNumber = 5;
    private global::Google.Protobuf.WellKnownTypes.Duration maxAllowedDownloadTime_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Google.Protobuf.WellKnownTypes.Duration MaxAllowedDownloadTime {
      get { return maxAllowedDownloadTime_; }
      set {
        maxAllowedDownloadTime_ = value;
      }
    }

    /// <summary>Field number for the "maxAllowedExecuteTime" field.</summary>
    public const int MaxAllowedExecuteTimeFieldNumber = 6;
    private global::Google.Protobuf.WellKnownTypes.Duration maxAllowedExecuteTime_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Google.Protobuf.WellKnownTypes.Duration MaxAllowedExecuteTime {
      get { return maxAllowedExecuteTime_; }
      set {
        maxAllowedExecuteTime_ = value;
      }
    }

    /// <summary>Field number for the "deploymentLogLevel" field.</summary>
    public const int DeploymentLogLevelFieldNumber = 7;
    /// <summary>
    /// The default level is never written, so an unset level and UndefinedDeploymentLogLevel read
    /// back the same.
    /// </summary>
    private global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLogLevel deploymentLogLevel_ = global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLogLevel.UndefinedDeploymentLogLevel;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLogLevel DeploymentLogLevel {
      get { return deploymentLogLevel_; }
      set {
        deploymentLogLevel_ = value;
      }
    }

    /// <summary>Field number for the "license" field.</summary>
    public const int LicenseFieldNumber = 8;
    private global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLicenseInfo license_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLicenseInfo License {
      get { return license_; }
      set {
        license_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as DeploymentInfo);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(DeploymentInfo other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (DeviceDeploymentId != other.DeviceDeploymentId) return false;
      // The lists are compared element by element in order, so the same packages in a different
      // order are not equal.
      if(!packages_.Equals(other.packages_)) return false;
      // object.Equals treats two nulls as equal, and null against a set message as unequal.
      if (!object.Equals(DownloadAtUtc, other.DownloadAtUtc)) return false;
      if (!object.Equals(ExecuteAtUtc, other.ExecuteAtUtc)) return false;
      if (!object.Equals(MaxAllowedDownloadTime, other.MaxAllowedDownloadTime)) return false;
      if (!object.Equals(MaxAllowedExecuteTime, other.MaxAllowedExecuteTime)) return false;
      if (DeploymentLogLevel != other.DeploymentLogLevel) return false;
      if (!object.Equals(License, other.License)) return false;
      // Unknown fields also count toward equality.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // Fields are hashed only when they differ from the default, which keeps the hash in step
      // with Equals.
      if (DeviceDeploymentId.Length != 0) hash ^= DeviceDeploymentId.GetHashCode();
      hash ^= packages_.GetHashCode();
      if (downloadAtUtc_ != null) hash ^= DownloadAtUtc.GetHashCode();
      if (executeAtUtc_ != null) hash ^= ExecuteAtUtc.GetHashCode();
      if (maxAllowedDownloadTime_ != null) hash ^= MaxAllowedDownloadTime.GetHashCode();
      if (maxAllowedExecuteTime_ != null) hash ^= MaxAllowedExecuteTime.GetHashCode();
      if (DeploymentLogLevel != global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLogLevel.UndefinedDeploymentLogLevel) hash ^= DeploymentLogLevel.GetHashCode();
      if (license_ != null) hash ^= License.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      if (DeviceDeploymentId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(DeviceDeploymentId);
      }
      // Fields are written in field-number order. WriteTo and CalculateSize must cover the same
      // fields under the same conditions, or the length prefixes of enclosing messages come out
      // wrong.
      packages_.WriteTo(output, _repeated_packages_codec);
      if (downloadAtUtc_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(DownloadAtUtc);
      }
      if (executeAtUtc_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(ExecuteAtUtc);
      }
      if (maxAllowedDownloadTime_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(MaxAllowedDownloadTime);
      }
      if (maxAllowedExecuteTime_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(MaxAllowedExecuteTime);
      }
      // Only a non-default level is written. Tag 56 is field 7 with the varint wire type: 7 << 3 |
      // 0 = 56.
      if (DeploymentLogLevel != global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLogLevel.UndefinedDeploymentLogLevel) {
        output.WriteRawTag(56);
        output.WriteEnum((int) DeploymentLogLevel);
      }
      if (license_ != null) {
        output.WriteRawTag(66);
        output.WriteMessage(License);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (DeviceDeploymentId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DeviceDeploymentId);
      }
      // The codec counts a tag byte and a length prefix for each package, so an empty list adds 0.
      size += packages_.CalculateSize(_repeated_packages_codec);
      if (downloadAtUtc_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(DownloadAtUtc);
      }
      if (executeAtUtc_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExecuteAtUtc);
      }
      if (maxAllowedDownloadTime_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MaxAllowedDownloadTime);
      }
      if (maxAllowedExecuteTime_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MaxAllowedExecuteTime);
      }
      if (DeploymentLogLevel != global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLogLevel.UndefinedDeploymentLogLevel) {
        // This is one tag byte plus the varint of the enum number, so a level whose number is
        // below 128 adds 1 + 1 = 2.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) DeploymentLogLevel);
      }
      if (license_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(License);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(DeploymentInfo other) {
      if (other == null) {
        return;
      }
      if (other.DeviceDeploymentId.Length != 0) {
        DeviceDeploymentId = other.DeviceDeploymentId;
      }
      // Packages from other are appended after the existing ones, not replaced, so merging the
      // same message twice lists each package twice.
      packages_.Add(other.packages_);
      if (other.downloadAtUtc_ != null) {
        // A sub-message merges field by field into the existing value rather than replacing it. A
        // new instance is created only when this side is unset.
        if (downloadAtUtc_ == null) {
          DownloadAtUtc = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        DownloadAtUtc.MergeFrom(other.DownloadAtUtc);
      }
      if (other.executeAtUtc_ != null) {
        if (executeAtUtc_ == null) {
          ExecuteAtUtc = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        ExecuteAtUtc.MergeFrom(other.ExecuteAtUtc);
      }
      if (other.maxAllowedDownloadTime_ != null) {
        if (maxAllowedDownloadTime_ == null) {
          MaxAllowedDownloadTime = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        MaxAllowedDownloadTime.MergeFrom(other.MaxAllowedDownloadTime);
      }
      if (other.maxAllowedExecuteTime_ != null) {
        if (maxAllowedExecuteTime_ == null) {
          MaxAllowedExecuteTime = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        MaxAllowedExecuteTime.MergeFrom(other.MaxAllowedExecuteTime);
      }
      // Only a non-default level overwrites, so merging cannot reset the level to
      // UndefinedDeploymentLogLevel.
      if (other.DeploymentLogLevel != global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLogLevel.UndefinedDeploymentLogLevel) {
        DeploymentLogLevel = other.DeploymentLogLevel;
      }
      if (other.license_ != null) {
        if (license_ == null) {
          License = new global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLicenseInfo();
        }
        License.MergeFrom(other.License);
      }
      // Unknown fields from both sides are combined.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input. Tags not listed below fall to default and are kept
      // in _unknownFields, so fields this type does not define survive a read-write round trip.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            DeviceDeploymentId = input.ReadString();
            break;
          }
          case 18: {
            // Each occurrence of tag 18 appends one package, so reading into a non-empty message
            // adds to the existing list.
            packages_.AddEntriesFrom(input, _repeated_packages_codec);
            break;
          }
          case 26: {
            // A repeated tag 26 merges into the same Timestamp instead of replacing it, so later
            // values win field by field.
            if (downloadAtUtc_ == null) {
              DownloadAtUtc = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(DownloadAtUtc);
            break;
          }
          case 34: {
            if (executeAtUtc_ == null) {
              ExecuteAtUtc = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(ExecuteAtUtc);
            break;
          }
          case 42: {
            if (maxAllowedDownloadTime_ == null) {
              MaxAllowedDownloadTime = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(MaxAllowedDownloadTime);
            break;
          }
          case 50: {
            if (maxAllowedExecuteTime_ == null) {
              MaxAllowedExecuteTime = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(MaxAllowedExecuteTime);
            break;
          }
          case 56: {
            // The number is cast without a range check. A value with no named member is kept as
            // that number and written back unchanged.
            DeploymentLogLevel = (global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLogLevel) input.ReadEnum();
            break;
          }
          case 66: {
            // As with the timestamp fields, a repeated tag 66 merges into the one
            // DeploymentLicenseInfo.
            if (license_ == null) {
              License = new global::Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentLicenseInfo();
            }
            input.ReadMessage(License);
            break;
          }
        }
      }
    }
  }
  #endregion
}
#endregion Designer generated code
