#pragma warning disable 1591, 0219, 0414
#pragma warning disable 1591, 0612, 3021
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
            "YWtMaWNlbnNlEAIqgAEKC1BhY2thZ2VUeXBlEhgKFHVuZGVmaW5lZFBhY2th",
            "Z2VUeXBlEAASEAoMZXhlSW5zdGFsbGVyEAESEAoMbXNpSW5zdGFsbGVyEAIS",
            "DwoLV0lORE9XU19FWEUQARIPCgtXSU5ET1dTX01TSRACEg0KCUxJTlVYX0RF",
            "QhADGgIQASqaAQoSRGVwbG95bWVudExvZ0xldmVsEh8KG3VuZGVmaW5lZERl",
            "cGxveW1lbnRMb2dMZXZlbBAAEggKBG5vbmUQARIJCgV0cmFjZRACEgkKBWRl",
            "YnVnEAMSDwoLaW5mb3JtYXRpb24QBBILCgd3YXJuaW5nEAUSCQoFZXJyb3IQ",
            "BhIMCghjcml0aWNhbBAHEggKBGluZm8QBBoCEAFCLaoCKlByaXZpZmVuLkRl",
            "dmljZVVwZGF0ZXIuTW9kZWxzLkNsaWVudFVwZGF0ZWIGcHJvdG8z"));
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
  /// <summary>
  /// windows exe installer (same value as exeInstaller)
  /// </summary>
  [pbr::OriginalName("WINDOWS_EXE", PreferredAlias = false)] WINDOWS_EXE = 1,
  /// <summary>
  /// windows msi installer (same value as msiInstaller)
  /// </summary>
  [pbr::OriginalName("WINDOWS_MSI", PreferredAlias = false)] WINDOWS_MSI = 2,
  /// <summary>
  /// linux deb package
  /// </summary>
  [pbr::OriginalName("LINUX_DEB")] LINUX_DEB = 3,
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
  /// <summary>
  /// same value as information
  /// </summary>
  [pbr::OriginalName("info", PreferredAlias = false)] Info = 4,
}
#endregion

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

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class DeploymentPackageInfo : pb::IMessage<DeploymentPackageInfo>
  #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      , pb::IBufferMessage
  #endif
  {
    private static readonly pb::MessageParser<DeploymentPackageInfo> _parser = new pb::MessageParser<DeploymentPackageInfo>(() => new DeploymentPackageInfo());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<DeploymentPackageInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Privifen.DeviceUpdater.Models.ClientUpdate.ClientUpdateReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public DeploymentPackageInfo() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public DeploymentPackageInfo(DeploymentPackageInfo other) : this() {
      packageId_ = other.packageId_;
      downloadUri_ = other.downloadUri_;
      size_ = other.size_;
      hash_ = other.hash_;
      packageType_ = other.packageType_;
      installerInfo_ = other.installerInfo_ != null ? other.installerInfo_.Clone() : null;
      version_ = other.version_;
      licenseInfo_ = other.licenseInfo_ != null ? other.licenseInfo_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public DeploymentPackageInfo Clone() {
      return new DeploymentPackageInfo(this);
    }

    /// <summary>Field number for the "packageId" field.</summary>
    public const int PackageIdFieldNumber = 1;
    private string packageId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string PackageId {
      get { return packageId_; }
      set {
        packageId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "downloadUri" field.</summary>
    public const int DownloadUriFieldNumber = 2;
    private string downloadUri_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string DownloadUri {
      get { return downloadUri_; }
      set {
        downloadUri_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "size" field.</summary>
    public const int SizeFieldNumber = 3;
    private long size_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long Size {
      get { return size_; }
      set {
        size_ = value;
      }
    }

    /// <summary>Field number for the "hash" field.</summary>
    public const int HashFieldNumber = 4;
    private string hash_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Hash {
      get { return hash_; }
      set {
        hash_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "packageType" field.</summary>
    public const int PackageTypeFieldNumber = 5;
    private global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageType packageType_ = global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageType.UndefinedPackageType;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageType PackageType {
      get { return packageType_; }
      set {
        packageType_ = value;
      }
    }

    /// <summary>Field number for the "installerInfo" field.</summary>
    public const int InstallerInfoFieldNumber = 6;
    private global::Privifen.DeviceUpdater.Models.ClientUpdate.InstallerInfo installerInfo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Privifen.DeviceUpdater.Models.ClientUpdate.InstallerInfo InstallerInfo {
      get { return installerInfo_; }
      set {
        installerInfo_ = value;
      }
    }

    /// <summary>Field number for the "version" field.</summary>
    public const int VersionFieldNumber = 7;
    private string version_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Version {
      get { return version_; }
      set {
        version_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "licenseInfo" field.</summary>
    public const int LicenseInfoFieldNumber = 8;
    private global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseInfo licenseInfo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseInfo LicenseInfo {
      get { return licenseInfo_; }
      set {
        licenseInfo_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as DeploymentPackageInfo);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(DeploymentPackageInfo other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (PackageId != other.PackageId) return false;
      if (DownloadUri != other.DownloadUri) return false;
      if (Size != other.Size) return false;
      if (Hash != other.Hash) return false;
      if (PackageType != other.PackageType) return false;
      if (!object.Equals(InstallerInfo, other.InstallerInfo)) return false;
      if (Version != other.Version) return false;
      if (!object.Equals(LicenseInfo, other.LicenseInfo)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (PackageId.Length != 0) hash ^= PackageId.GetHashCode();
      if (DownloadUri.Length != 0) hash ^= DownloadUri.GetHashCode();
      if (Size != 0L) hash ^= Size.GetHashCode();
      if (Hash.Length != 0) hash ^= Hash.GetHashCode();
      if (PackageType != global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageType.UndefinedPackageType) hash ^= PackageType.GetHashCode();
      if (installerInfo_ != null) hash ^= InstallerInfo.GetHashCode();
      if (Version.Length != 0) hash ^= Version.GetHashCode();
      if (licenseInfo_ != null) hash ^= LicenseInfo.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      output.WriteRawMessage(this);
    #else
      if (PackageId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(PackageId);
      }
      if (DownloadUri.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(DownloadUri);
      }
      if (Size != 0L) {
        output.WriteRawTag(24);
        output.WriteInt64(Size);
      }
      if (Hash.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(Hash);
      }
      if (PackageType != global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageType.UndefinedPackageType) {
        output.WriteRawTag(40);
        output.WriteEnum((int) PackageType);
      }
      if (installerInfo_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(InstallerInfo);
      }
      if (Version.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(Version);
      }
      if (licenseInfo_ != null) {
        output.WriteRawTag(66);
        output.WriteMessage(LicenseInfo);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    #endif
    }

    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (PackageId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(PackageId);
      }
      if (DownloadUri.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(DownloadUri);
      }
      if (Size != 0L) {
        output.WriteRawTag(24);
        output.WriteInt64(Size);
      }
      if (Hash.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(Hash);
      }
      if (PackageType != global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageType.UndefinedPackageType) {
        output.WriteRawTag(40);
        output.WriteEnum((int) PackageType);
      }
      if (installerInfo_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(InstallerInfo);
      }
      if (Version.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(Version);
      }
      if (licenseInfo_ != null) {
        output.WriteRawTag(66);
        output.WriteMessage(LicenseInfo);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }
    #endif

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (PackageId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(PackageId);
      }
      if (DownloadUri.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DownloadUri);
      }
      if (Size != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Size);
      }
      if (Hash.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Hash);
      }
      if (PackageType != global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageType.UndefinedPackageType) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) PackageType);
      }
      if (installerInfo_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(InstallerInfo);
      }
      if (Version.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Version);
      }
      if (licenseInfo_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(LicenseInfo);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(DeploymentPackageInfo other) {
      if (other == null) {
        return;
      }
      if (other.PackageId.Length != 0) {
        PackageId = other.PackageId;
      }
      if (other.DownloadUri.Length != 0) {
        DownloadUri = other.DownloadUri;
      }
      if (other.Size != 0L) {
        Size = other.Size;
      }
      if (other.Hash.Length != 0) {
        Hash = other.Hash;
      }
      if (other.PackageType != global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageType.UndefinedPackageType) {
        PackageType = other.PackageType;
      }
      if (other.installerInfo_ != null) {
        if (installerInfo_ == null) {
          InstallerInfo = new global::Privifen.DeviceUpdater.Models.ClientUpdate.InstallerInfo();
        }
        InstallerInfo.MergeFrom(other.InstallerInfo);
      }
      if (other.Version.Length != 0) {
        Version = other.Version;
      }
      if (other.licenseInfo_ != null) {
        if (licenseInfo_ == null) {
          LicenseInfo = new global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseInfo();
        }
        LicenseInfo.MergeFrom(other.LicenseInfo);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      input.ReadRawMessage(this);
    #else
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            PackageId = input.ReadString();
            break;
          }
          case 18: {
            DownloadUri = input.ReadString();
            break;
          }
          case 24: {
            Size = input.ReadInt64();
            break;
          }
          case 34: {
            Hash = input.ReadString();
            break;
          }
          case 40: {
            PackageType = (global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageType) input.ReadEnum();
            break;
          }
          case 50: {
            if (installerInfo_ == null) {
              InstallerInfo = new global::Privifen.DeviceUpdater.Models.ClientUpdate.InstallerInfo();
            }
            input.ReadMessage(InstallerInfo);
            break;
          }
          case 58: {
            Version = input.ReadString();
            break;
          }
          case 66: {
            if (licenseInfo_ == null) {
              LicenseInfo = new global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseInfo();
            }
            input.ReadMessage(LicenseInfo);
            break;
          }
        }
      }
    #endif
    }

    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            PackageId = input.ReadString();
            break;
          }
          case 18: {
            DownloadUri = input.ReadString();
            break;
          }
          case 24: {
            Size = input.ReadInt64();
            break;
          }
          case 34: {
            Hash = input.ReadString();
            break;
          }
          case 40: {
            PackageType = (global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageType) input.ReadEnum();
            break;
          }
          case 50: {
            if (installerInfo_ == null) {
              InstallerInfo = new global::Privifen.DeviceUpdater.Models.ClientUpdate.InstallerInfo();
            }
            input.ReadMessage(InstallerInfo);
            break;
          }
          case 58: {
            Version = input.ReadString();
            break;
          }
          case 66: {
            if (licenseInfo_ == null) {
              LicenseInfo = new global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseInfo();
            }
            input.ReadMessage(LicenseInfo);
            break;
          }
        }
      }
    }
    #endif

  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class PackageLicenseInfo : pb::IMessage<PackageLicenseInfo>
  #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      , pb::IBufferMessage
  #endif
  {
    private static readonly pb::MessageParser<PackageLicenseInfo> _parser = new pb::MessageParser<PackageLicenseInfo>(() => new PackageLicenseInfo());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<PackageLicenseInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Privifen.DeviceUpdater.Models.ClientUpdate.ClientUpdateReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PackageLicenseInfo() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PackageLicenseInfo(PackageLicenseInfo other) : this() {
      type_ = other.type_;
      permissionName_ = other.permissionName_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PackageLicenseInfo Clone() {
      return new PackageLicenseInfo(this);
    }

    /// <summary>Field number for the "type" field.</summary>
    public const int TypeFieldNumber = 1;
    private global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseType type_ = global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseType.UndefinedPackageLicenseType;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseType Type {
      get { return type_; }
      set {
        type_ = value;
      }
    }

    /// <summary>Field number for the "permissionName" field.</summary>
    public const int PermissionNameFieldNumber = 2;
    private string permissionName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string PermissionName {
      get { return permissionName_; }
      set {
        permissionName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as PackageLicenseInfo);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(PackageLicenseInfo other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Type != other.Type) return false;
      if (PermissionName != other.PermissionName) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (Type != global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseType.UndefinedPackageLicenseType) hash ^= Type.GetHashCode();
      if (PermissionName.Length != 0) hash ^= PermissionName.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      output.WriteRawMessage(this);
    #else
      if (Type != global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseType.UndefinedPackageLicenseType) {
        output.WriteRawTag(8);
        output.WriteEnum((int) Type);
      }
      if (PermissionName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(PermissionName);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    #endif
    }

    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Type != global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseType.UndefinedPackageLicenseType) {
        output.WriteRawTag(8);
        output.WriteEnum((int) Type);
      }
      if (PermissionName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(PermissionName);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }
    #endif

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Type != global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseType.UndefinedPackageLicenseType) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type);
      }
      if (PermissionName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(PermissionName);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(PackageLicenseInfo other) {
      if (other == null) {
        return;
      }
      if (other.Type != global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseType.UndefinedPackageLicenseType) {
        Type = other.Type;
      }
      if (other.PermissionName.Length != 0) {
        PermissionName = other.PermissionName;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      input.ReadRawMessage(this);
    #else
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            Type = (global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseType) input.ReadEnum();
            break;
          }
          case 18: {
            PermissionName = input.ReadString();
            break;
          }
        }
      }
    #endif
    }

    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            Type = (global::Privifen.DeviceUpdater.Models.ClientUpdate.PackageLicenseType) input.ReadEnum();
            break;
          }
          case 18: {
            PermissionName = input.ReadString();
            break;
          }
        }
      }
    }
    #endif

  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class DeploymentLicenseInfo : pb::IMessage<DeploymentLicenseInfo>
  #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      , pb::IBufferMessage
  #endif
  {
    private static readonly pb::MessageParser<DeploymentLicenseInfo> _parser = new pb::MessageParser<DeploymentLicenseInfo>(() => new DeploymentLicenseInfo());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<DeploymentLicenseInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Privifen.DeviceUpdater.Models.ClientUpdate.ClientUpdateReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public DeploymentLicenseInfo() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public DeploymentLicenseInfo(DeploymentLicenseInfo other) : this() {
      licenseId_ = other.licenseId_;
      downloadUri_ = other.downloadUri_;
      size_ = other.size_;
      hash_ = other.hash_;
      installPath_ = other.installPath_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public DeploymentLicenseInfo Clone() {
      return new DeploymentLicenseInfo(this);
    }

    /// <summary>Field number for the "licenseId" field.</summary>
    public const int LicenseIdFieldNumber = 1;
    private string licenseId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string LicenseId {
      get { return licenseId_; }
      set {
        licenseId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "downloadUri" field.</summary>
    public const int DownloadUriFieldNumber = 2;
    private string downloadUri_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string DownloadUri {
      get { return downloadUri_; }
      set {
        downloadUri_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "size" field.</summary>
    public const int SizeFieldNumber = 3;
    private long size_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long Size {
      get { return size_; }
      set {
        size_ = value;
      }
    }

    /// <summary>Field number for the "hash" field.</summary>
    public const int HashFieldNumber = 4;
    private string hash_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Hash {
      get { return hash_; }
      set {
        hash_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "installPath" field.</summary>
    public const int InstallPathFieldNumber = 5;
    private string installPath_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string InstallPath {
      get { return installPath_; }
      set {
        installPath_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as DeploymentLicenseInfo);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(DeploymentLicenseInfo other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (LicenseId != other.LicenseId) return false;
      if (DownloadUri != other.DownloadUri) return false;
      if (Size != other.Size) return false;
      if (Hash != other.Hash) return false;
      if (InstallPath != other.InstallPath) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (LicenseId.Length != 0) hash ^= LicenseId.GetHashCode();
      if (DownloadUri.Length != 0) hash ^= DownloadUri.GetHashCode();
      if (Size != 0L) hash ^= Size.GetHashCode();
      if (Hash.Length != 0) hash ^= Hash.GetHashCode();
      if (InstallPath.Length != 0) hash ^= InstallPath.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      output.WriteRawMessage(this);
    #else
      if (LicenseId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(LicenseId);
      }
      if (DownloadUri.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(DownloadUri);
      }
      if (Size != 0L) {
        output.WriteRawTag(24);
        output.WriteInt64(Size);
      }
      if (Hash.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(Hash);
      }
      if (InstallPath.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(InstallPath);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    #endif
    }

    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (LicenseId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(LicenseId);
      }
      if (DownloadUri.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(DownloadUri);
      }
      if (Size != 0L) {
        output.WriteRawTag(24);
        output.WriteInt64(Size);
      }
      if (Hash.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(Hash);
      }
      if (InstallPath.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(InstallPath);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }
    #endif

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (LicenseId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(LicenseId);
      }
      if (DownloadUri.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DownloadUri);
      }
      if (Size != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Size);
      }
      if (Hash.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Hash);
      }
      if (InstallPath.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(InstallPath);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(DeploymentLicenseInfo other) {
      if (other == null) {
        return;
      }
      if (other.LicenseId.Length != 0) {
        LicenseId = other.LicenseId;
      }
      if (other.DownloadUri.Length != 0) {
        DownloadUri = other.DownloadUri;
      }
      if (other.Size != 0L) {
        Size = other.Size;
      }
      if (other.Hash.Length != 0) {
        Hash = other.Hash;
      }
      if (other.InstallPath.Length != 0) {
        InstallPath = other.InstallPath;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      input.ReadRawMessage(this);
    #else
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            LicenseId = input.ReadString();
            break;
          }
          case 18: {
            DownloadUri = input.ReadString();
            break;
          }
          case 24: {
            Size = input.ReadInt64();
            break;
          }
          case 34: {
            Hash = input.ReadString();
            break;
          }
          case 42: {
            InstallPath = input.ReadString();
            break;
          }
        }
      }
    #endif
    }

    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            LicenseId = input.ReadString();
            break;
          }
          case 18: {
            DownloadUri = input.ReadString();
            break;
          }
          case 24: {
            Size = input.ReadInt64();
            break;
          }
          case 34: {
            Hash = input.ReadString();
            break;
          }
          case 42: {
            InstallPath = input.ReadString();
            break;
          }
        }
      }
    }
    #endif

  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class InstallerInfo : pb::IMessage<InstallerInfo>
  #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      , pb::IBufferMessage
  #endif
  {
    private static readonly pb::MessageParser<InstallerInfo> _parser = new pb::MessageParser<InstallerInfo>(() => new InstallerInfo());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<InstallerInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Privifen.DeviceUpdater.Models.ClientUpdate.ClientUpdateReflection.Descriptor.MessageTypes[4]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public InstallerInfo() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public InstallerInfo(InstallerInfo other) : this() {
      productId_ = other.productId_;
      installArguments_ = other.installArguments_;
      upgradeArguments_ = other.upgradeArguments_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public InstallerInfo Clone() {
      return new InstallerInfo(this);
    }

    /// <summary>Field number for the "productId" field.</summary>
    public const int ProductIdFieldNumber = 1;
    private string productId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ProductId {
      get { return productId_; }
      set {
        productId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "installArguments" field.</summary>
    public const int InstallArgumentsFieldNumber = 2;
    private string installArguments_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string InstallArguments {
      get { return installArguments_; }
      set {
        installArguments_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "upgradeArguments" field.</summary>
    public const int UpgradeArgumentsFieldNumber = 3;
    private string upgradeArguments_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string UpgradeArguments {
      get { return upgradeArguments_; }
      set {
        upgradeArguments_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as InstallerInfo);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(InstallerInfo other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ProductId != other.ProductId) return false;
      if (InstallArguments != other.InstallArguments) return false;
      if (UpgradeArguments != other.UpgradeArguments) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (ProductId.Length != 0) hash ^= ProductId.GetHashCode();
      if (InstallArguments.Length != 0) hash ^= InstallArguments.GetHashCode();
      if (UpgradeArguments.Length != 0) hash ^= UpgradeArguments.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      output.WriteRawMessage(this);
    #else
      if (ProductId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ProductId);
      }
      if (InstallArguments.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(InstallArguments);
      }
      if (UpgradeArguments.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(UpgradeArguments);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    #endif
    }

    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ProductId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ProductId);
      }
      if (InstallArguments.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(InstallArguments);
      }
      if (UpgradeArguments.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(UpgradeArguments);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }
    #endif

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (ProductId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ProductId);
      }
      if (InstallArguments.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(InstallArguments);
      }
      if (UpgradeArguments.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(UpgradeArguments);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(InstallerInfo other) {
      if (other == null) {
        return;
      }
      if (other.ProductId.Length != 0) {
        ProductId = other.ProductId;
      }
      if (other.InstallArguments.Length != 0) {
        InstallArguments = other.InstallArguments;
      }
      if (other.UpgradeArguments.Length != 0) {
        UpgradeArguments = other.UpgradeArguments;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      input.ReadRawMessage(this);
    #else
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            ProductId = input.ReadString();
            break;
          }
          case 18: {
            InstallArguments = input.ReadString();
            break;
          }
          case 26: {
            UpgradeArguments = input.ReadString();
            break;
          }
        }
      }
    #endif
    }

    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ProductId = input.ReadString();
            break;
          }
          case 18: {
            InstallArguments = input.ReadString();
            break;
          }
          case 26: {
            UpgradeArguments = input.ReadString();
            break;
          }
        }
      }
    }
    #endif

  }
  #endregion
}
#endregion Designer generated code
