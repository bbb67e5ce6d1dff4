#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Privifen.DeviceUpdater.Models.Deployment {

  /// <summary>Holder for reflection information generated from AddDeployment.proto</summary>
  public static class AddDeploymentReflection {
    #region Descriptor
    /// <summary>
    /// Set once by the static constructor and read-only afterwards; message classes in this file
    /// find their MessageDescriptor through it.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;
    /// <summary>
    /// Runs once, the first time this type is touched. Building the argument list reads the
    /// Timestamp and Device descriptors first, so those are always ready before this one.
    /// </summary>
    static AddDeploymentReflection() {
      // Serialized file descriptor. It must stay in step with the message classes below, because
      // their property lists are matched to its fields by position.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChNBZGREZXBsb3ltZW50LnByb3RvEipEYWt0cm9uaWNzLkRldmljZVVwZGF0",
            "ZXIuTW9kZWxzLkRlcGxveW1lbnQaJXRvb2xzL2dvb2dsZS9wcm90b2J1Zi90",
            "aW1lc3RhbXAucHJvdG8aDERldmljZS5wcm90byKABAoUYWRkRGVwbG95bWVu",
            "dFJlcXVlc3QSDAoEbmFtZRgBIAEoCRITCgtkZXNjcmlwdGlvbhgCIAEoCRIu",
            "Cgpkb3dubG9hZEF0GAMgASgLMhouZ29vZ2xlLnByb3RvYnVmLlRpbWVzdGFt",
            "cBItCglleGVjdXRlQXQYBCABKAsyGi5nb29nbGUucHJvdG9idWYuVGltZXN0",
            "YW1wEloKEWRldmljZURlcGxveW1lbnRzGAUgAygLMj8uRGFrdHJvbmljcy5E",
            "ZXZpY2VVcGRhdGVyLk1vZGVscy5EZXBsb3ltZW50LmFkZERldmljZURlcGxv",
            "eW1lbnQSRAoJZGV2aWNlU2V0GAYgASgOMjEuRGFrdHJvbmljcy5EZXZpY2VV",
            "cGRhdGVyLk1vZGVscy5EZXZpY2UuRGV2aWNlU2V0EmQKFmVudGl0bGVtZW50",
            "RGVwbG95bWVudHMYByADKAsyRC5EYWt0cm9uaWNzLkRldmljZVVwZGF0ZXIu",
            "TW9kZWxzLkRlcGxveW1lbnQuYWRkRW50aXRsZW1lbnREZXBsb3ltZW50El4K",
            "E2Zpcm13YXJlRGVwbG95bWVudHMYCCADKAsyQS5EYWt0cm9uaWNzLkRldmlj",
            "ZVVwZGF0ZXIuTW9kZWxzLkRlcGxveW1lbnQuYWRkRmlybXdhcmVEZXBsb3lt",
            "ZW50IkAKE2FkZERldmljZURlcGxveW1lbnQSFgoOdGFyZ2V0RGV2aWNlSWQY",
            "ASABKAkSEQoJcGFja2FnZUlkGAIgASgJIjIKGGFkZEVudGl0bGVtZW50RGVw",
            "bG95bWVudBIWCg5jdXN0b21lckluZm9JZBgBIAEoCSJFChVhZGRGaXJtd2Fy",
            "ZURlcGxveW1lbnQSGQoRcHJvY2Vzc29yRGV2aWNlSWQYASABKAkSEQoJcGFj",
            "a2FnZUlkGAIgASgJYgZwcm90bzM="));
      // The dependency array lets the library link field types that live in other files. Type
      // infos follow the message order in the file, and each name array follows that message's
      // field order. Reordering either binds properties to the wrong fields.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Privifen.DeviceUpdater.Models.Device.DeviceReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Privifen.DeviceUpdater.Models.Deployment.addDeploymentRequest), global::Privifen.DeviceUpdater.Models.Deployment.addDeploymentRequest.Parser, new[]{ "Name", "Description", "DownloadAt", "ExecuteAt", "DeviceDeployments", "DeviceSet", "EntitlementDeployments", "FirmwareDeployments" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Privifen.DeviceUpdater.Models.Deployment.addDeviceDeployment), global::Privifen.DeviceUpdater.Models.Deployment.addDeviceDeployment.Parser, new[]{ "TargetDeviceId", "PackageId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Privifen.DeviceUpdater.Models.Deployment.addEntitlementDeployment), global::Privifen.DeviceUpdater.Models.Deployment.addEntitlementDeployment.Parser, new[]{ "CustomerInfoId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Privifen.DeviceUpdater.Models.Deployment.addFirmwareDeployment), global::Privifen.DeviceUpdater.Models.Deployment.addFirmwareDeployment.Parser, new[]{ "ProcessorDeviceId", "PackageId" }, null, null, null, null)
          }));
    }
    #endregion
  }
  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class addDeploymentRequest : pb::IMessage<addDeploymentRequest>
  #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      , pb::IBufferMessage
  #endif
  {
    private static readonly pb::MessageParser<addDeploymentRequest> _parser = new pb::MessageParser<addDeploymentRequest>(() => new addDeploymentRequest());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<addDeploymentRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Privifen.DeviceUpdater.Models.Deployment.AddDeploymentReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public addDeploymentRequest() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public addDeploymentRequest(addDeploymentRequest other) : this() {
      name_ = other.name_;
      description_ = other.description_;
      downloadAt_ = other.downloadAt_ != null ? other.downloadAt_.Clone() : null;
      executeAt_ = other.executeAt_ != null ? other.executeAt_.Clone() : null;
      deviceDeployments_ = other.deviceDeployments_.Clone();
      deviceSet_ = other.deviceSet_;
      entitlementDeployments_ = other.entitlementDeployments_.Clone();
      firmwareDeployments_ = other.firmwareDeployments_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public addDeploymentRequest Clone() {
      return new addDeploymentRequest(this);
    }

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 1;
    private string name_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Name {
      get { return name_; }
      set {
        name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "description" field.</summary>
    public const int DescriptionFieldNumber = 2;
    private string description_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Description {
      get { return description_; }
      set {
        description_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "downloadAt" field.</summary>
    public const int DownloadAtFieldNumber = 3;
    private global::Google.Protobuf.WellKnownTypes.Timestamp downloadAt_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Google.Protobuf.WellKnownTypes.Timestamp DownloadAt {
      get { return downloadAt_; }
      set {
        downloadAt_ = value;
      }
    }

    /// <summary>Field number for the "executeAt" field.</summary>
    public const int ExecuteAtFieldNumber = 4;
    private global::Google.Protobuf.WellKnownTypes.Timestamp executeAt_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Google.Protobuf.WellKnownTypes.Timestamp ExecuteAt {
      get { return executeAt_; }
      set {
        executeAt_ = value;
      }
    }

    /// <summary>Field number for the "deviceDeployments" field.</summary>
    public const int DeviceDeploymentsFieldNumber = 5;
    private static readonly pb::FieldCodec<global::Privifen.DeviceUpdater.Models.Deployment.addDeviceDeployment> _repeated_deviceDeployments_codec
        = pb::FieldCodec.ForMessage(42, global::Privifen.DeviceUpdater.Models.Deployment.addDeviceDeployment.Parser);
    private readonly pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.Deployment.addDeviceDeployment> deviceDeployments_ = new pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.Deployment.addDeviceDeployment>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.Deployment.addDeviceDeployment> DeviceDeployments {
      get { return deviceDeployments_; }
    }

    /// <summary>Field number for the "deviceSet" field.</summary>
    public const int DeviceSetFieldNumber = 6;
    private global::Privifen.DeviceUpdater.Models.Device.DeviceSet deviceSet_ = global::Privifen.DeviceUpdater.Models.Device.DeviceSet.UnknownDeviceSet;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Privifen.DeviceUpdater.Models.Device.DeviceSet DeviceSet {
      get { return deviceSet_; }
      set {
        deviceSet_ = value;
      }
    }

    /// <summary>Field number for the "entitlementDeployments" field.</summary>
    public const int EntitlementDeploymentsFieldNumber = 7;
    private static readonly pb::FieldCodec<global::Privifen.DeviceUpdater.Models.Deployment.addEntitlementDeployment> _repeated_entitlementDeployments_codec
        = pb::FieldCodec.ForMessage(58, global::Privifen.DeviceUpdater.Models.Deployment.addEntitlementDeployment.Parser);
    private readonly pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.Deployment.addEntitlementDeployment> entitlementDeployments_ = new pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.Deployment.addEntitlementDeployment>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.Deployment.addEntitlementDeployment> EntitlementDeployments {
      get { return entitlementDeployments_; }
    }

    /// <summary>Field number for the "firmwareDeployments" field.</summary>
    public const int FirmwareDeploymentsFieldNumber = 8;
    private static readonly pb::FieldCodec<global::Privifen.DeviceUpdater.Models.Deployment.addFirmwareDeployment> _repeated_firmwareDeployments_codec
        = pb::FieldCodec.ForMessage(66, global::Privifen.DeviceUpdater.Models.Deployment.addFirmwareDeployment.Parser);
    private readonly pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.Deployment.addFirmwareDeployment> firmwareDeployments_ = new pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.Deployment.addFirmwareDeployment>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.Deployment.addFirmwareDeployment> FirmwareDeployments {
      get { return firmwareDeployments_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as addDeploymentRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(addDeploymentRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Name != other.Name) return false;
      if (Description != other.Description) return false;
      if (!object.Equals(DownloadAt, other.DownloadAt)) return false;
      if (!object.Equals(ExecuteAt, other.ExecuteAt)) return false;
      if(!deviceDeployments_.Equals(other.deviceDeployments_)) return false;
      if (DeviceSet != other.DeviceSet) return false;
      if(!entitlementDeployments_.Equals(other.entitlementDeployments_)) return false;
      if(!firmwareDeployments_.Equals(other.firmwareDeployments_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (Description.Length != 0) hash ^= Description.GetHashCode();
      if (downloadAt_ != null) hash ^= DownloadAt.GetHashCode();
      if (executeAt_ != null) hash ^= ExecuteAt.GetHashCode();
      hash ^= deviceDeployments_.GetHashCode();
      if (DeviceSet != global::Privifen.DeviceUpdater.Models.Device.DeviceSet.UnknownDeviceSet) hash ^= DeviceSet.GetHashCode();
      hash ^= entitlementDeployments_.GetHashCode();
      hash ^= firmwareDeployments_.GetHashCode();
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
      if (Name.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(Name);
      }
      if (Description.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(Description);
      }
      if (downloadAt_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(DownloadAt);
      }
      if (executeAt_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(ExecuteAt);
      }
      deviceDeployments_.WriteTo(output, _repeated_deviceDeployments_codec);
      if (DeviceSet != global::Privifen.DeviceUpdater.Models.Device.DeviceSet.UnknownDeviceSet) {
        output.WriteRawTag(48);
        output.WriteEnum((int) DeviceSet);
      }
      entitlementDeployments_.WriteTo(output, _repeated_entitlementDeployments_codec);
      firmwareDeployments_.WriteTo(output, _repeated_firmwareDeployments_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    #endif
    }

    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Name.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(Name);
      }
      if (Description.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(Description);
      }
      if (downloadAt_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(DownloadAt);
      }
      if (executeAt_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(ExecuteAt);
      }
      deviceDeployments_.WriteTo(ref output, _repeated_deviceDeployments_codec);
      if (DeviceSet != global::Privifen.DeviceUpdater.Models.Device.DeviceSet.UnknownDeviceSet) {
        output.WriteRawTag(48);
        output.WriteEnum((int) DeviceSet);
      }
      entitlementDeployments_.WriteTo(ref output, _repeated_entitlementDeployments_codec);
      firmwareDeployments_.WriteTo(ref output, _repeated_firmwareDeployments_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }
    #endif

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Name.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (Description.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Description);
      }
      if (downloadAt_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(DownloadAt);
      }
      if (executeAt_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExecuteAt);
      }
      size += deviceDeployments_.CalculateSize(_repeated_deviceDeployments_codec);
      if (DeviceSet != global::Privifen.DeviceUpdater.Models.Device.DeviceSet.UnknownDeviceSet) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) DeviceSet);
      }
      size += entitlementDeployments_.CalculateSize(_repeated_entitlementDeployments_codec);
      size += firmwareDeployments_.CalculateSize(_repeated_firmwareDeployments_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(addDeploymentRequest other) {
      if (other == null) {
        return;
      }
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      if (other.Description.Length != 0) {
        Description = other.Description;
      }
      if (other.downloadAt_ != null) {
        if (downloadAt_ == null) {
          DownloadAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        DownloadAt.MergeFrom(other.DownloadAt);
      }
      if (other.executeAt_ != null) {
        if (executeAt_ == null) {
          ExecuteAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        ExecuteAt.MergeFrom(other.ExecuteAt);
      }
      deviceDeployments_.Add(other.deviceDeployments_);
      if (other.DeviceSet != global::Privifen.DeviceUpdater.Models.Device.DeviceSet.UnknownDeviceSet) {
        DeviceSet = other.DeviceSet;
      }
      entitlementDeployments_.Add(other.entitlementDeployments_);
      firmwareDeployments_.Add(other.firmwareDeployments_);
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
            Name = input.ReadString();
            break;
          }
          case 18: {
            Description = input.ReadString();
            break;
          }
          case 26: {
            if (downloadAt_ == null) {
              DownloadAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(DownloadAt);
            break;
          }
          case 34: {
            if (executeAt_ == null) {
              ExecuteAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(ExecuteAt);
            break;
          }
          case 42: {
            deviceDeployments_.AddEntriesFrom(input, _repeated_deviceDeployments_codec);
            break;
          }
          case 48: {
            DeviceSet = (global::Privifen.DeviceUpdater.Models.Device.DeviceSet) input.ReadEnum();
            break;
          }
          case 58: {
            entitlementDeployments_.AddEntriesFrom(input, _repeated_entitlementDeployments_codec);
            break;
          }
          case 66: {
            firmwareDeployments_.AddEntriesFrom(input, _repeated_firmwareDeployments_codec);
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
            Name = input.ReadString();
            break;
          }
          case 18: {
            Description = input.ReadString();
            break;
          }
          case 26: {
            if (downloadAt_ == null) {
              DownloadAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(DownloadAt);
            break;
          }
          case 34: {
            if (executeAt_ == null) {
              ExecuteAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(ExecuteAt);
            break;
          }
          case 42: {
            deviceDeployments_.AddEntriesFrom(ref input, _repeated_deviceDeployments_codec);
            break;
          }
          case 48: {
            DeviceSet = (global::Privifen.DeviceUpdater.Models.Device.DeviceSet) input.ReadEnum();
            break;
          }
          case 58: {
            entitlementDeployments_.AddEntriesFrom(ref input, _repeated_entitlementDeployments_codec);
            break;
          }
          case 66: {
            firmwareDeployments_.AddEntriesFrom(ref input, _repeated_firmwareDeployments_codec);
            break;
          }
        }
      }
    }
    #endif

  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class addDeviceDeployment : pb::IMessage<addDeviceDeployment>
  #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      , pb::IBufferMessage
  #endif
  {
    private static readonly pb::MessageParser<addDeviceDeployment> _parser = new pb::MessageParser<addDeviceDeployment>(() => new addDeviceDeployment());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<addDeviceDeployment> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Privifen.DeviceUpdater.Models.Deployment.AddDeploymentReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public addDeviceDeployment() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public addDeviceDeployment(addDeviceDeployment other) : this() {
      targetDeviceId_ = other.targetDeviceId_;
      packageId_ = other.packageId_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public addDeviceDeployment Clone() {
      return new addDeviceDeployment(this);
    }

    /// <summary>Field number for the "targetDeviceId" field.</summary>
    public const int TargetDeviceIdFieldNumber = 1;
    private string targetDeviceId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string TargetDeviceId {
      get { return targetDeviceId_; }
      set {
        targetDeviceId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "packageId" field.</summary>
    public const int PackageIdFieldNumber = 2;
    private string packageId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string PackageId {
      get { return packageId_; }
      set {
        packageId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as addDeviceDeployment);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(addDeviceDeployment other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (TargetDeviceId != other.TargetDeviceId) return false;
      if (PackageId != other.PackageId) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (TargetDeviceId.Length != 0) hash ^= TargetDeviceId.GetHashCode();
      if (PackageId.Length != 0) hash ^= PackageId.GetHashCode();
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
      if (TargetDeviceId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(TargetDeviceId);
      }
      if (PackageId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(PackageId);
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
      if (TargetDeviceId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(TargetDeviceId);
      }
      if (PackageId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(PackageId);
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
      if (TargetDeviceId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(TargetDeviceId);
      }
      if (PackageId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(PackageId);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(addDeviceDeployment other) {
      if (other == null) {
        return;
      }
      if (other.TargetDeviceId.Length != 0) {
        TargetDeviceId = other.TargetDeviceId;
      }
      if (other.PackageId.Length != 0) {
        PackageId = other.PackageId;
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
            TargetDeviceId = input.ReadString();
            break;
          }
          case 18: {
            PackageId = input.ReadString();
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
            TargetDeviceId = input.ReadString();
            break;
          }
          case 18: {
            PackageId = input.ReadString();
            break;
          }
        }
      }
    }
    #endif

  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class addEntitlementDeployment : pb::IMessage<addEntitlementDeployment>
  #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      , pb::IBufferMessage
  #endif
  {
    private static readonly pb::MessageParser<addEntitlementDeployment> _parser = new pb::MessageParser<addEntitlementDeployment>(() => new addEntitlementDeployment());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<addEntitlementDeployment> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Privifen.DeviceUpdater.Models.Deployment.AddDeploymentReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public addEntitlementDeployment() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public addEntitlementDeployment(addEntitlementDeployment other) : this() {
      customerInfoId_ = other.customerInfoId_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public addEntitlementDeployment Clone() {
      return new addEntitlementDeployment(this);
    }

    /// <summary>Field number for the "customerInfoId" field.</summary>
    public const int CustomerInfoIdFieldNumber = 1;
    private string customerInfoId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string CustomerInfoId {
      get { return customerInfoId_; }
      set {
        customerInfoId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as addEntitlementDeployment);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(addEntitlementDeployment other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (CustomerInfoId != other.CustomerInfoId) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (CustomerInfoId.Length != 0) hash ^= CustomerInfoId.GetHashCode();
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
      if (CustomerInfoId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(CustomerInfoId);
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
      if (CustomerInfoId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(CustomerInfoId);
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
      if (CustomerInfoId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(CustomerInfoId);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(addEntitlementDeployment other) {
      if (other == null) {
        return;
      }
      if (other.CustomerInfoId.Length != 0) {
        CustomerInfoId = other.CustomerInfoId;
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
            CustomerInfoId = input.ReadString();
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
            CustomerInfoId = input.ReadString();
            break;
          }
        }
      }
    }
    #endif

  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class addFirmwareDeployment : pb::IMessage<addFirmwareDeployment>
  #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      , pb::IBufferMessage
  #endif
  {
    private static readonly pb::MessageParser<addFirmwareDeployment> _parser = new pb::MessageParser<addFirmwareDeployment>(() => new addFirmwareDeployment());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<addFirmwareDeployment> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Privifen.DeviceUpdater.Models.Deployment.AddDeploymentReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public addFirmwareDeployment() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public addFirmwareDeployment(addFirmwareDeployment other) : this() {
      processorDeviceId_ = other.processorDeviceId_;
      packageId_ = other.packageId_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public addFirmwareDeployment Clone() {
      return new addFirmwareDeployment(this);
    }

    /// <summary>Field number for the "processorDeviceId" field.</summary>
    public const int ProcessorDeviceIdFieldNumber = 1;
    private string processorDeviceId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ProcessorDeviceId {
      get { return processorDeviceId_; }
      set {
        processorDeviceId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "packageId" field.</summary>
    public const int PackageIdFieldNumber = 2;
    private string packageId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string PackageId {
      get { return packageId_; }
      set {
        packageId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as addFirmwareDeployment);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(addFirmwareDeployment other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ProcessorDeviceId != other.ProcessorDeviceId) return false;
      if (PackageId != other.PackageId) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (ProcessorDeviceId.Length != 0) hash ^= ProcessorDeviceId.GetHashCode();
      if (PackageId.Length != 0) hash ^= PackageId.GetHashCode();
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
      if (ProcessorDeviceId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ProcessorDeviceId);
      }
      if (PackageId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(PackageId);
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
      if (ProcessorDeviceId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ProcessorDeviceId);
      }
      if (PackageId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(PackageId);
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
      if (ProcessorDeviceId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ProcessorDeviceId);
      }
      if (PackageId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(PackageId);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(addFirmwareDeployment other) {
      if (other == null) {
        return;
      }
      if (other.ProcessorDeviceId.Length != 0) {
        ProcessorDeviceId = other.ProcessorDeviceId;
      }
      if (other.PackageId.Length != 0) {
        PackageId = other.PackageId;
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
            ProcessorDeviceId = input.ReadString();
            break;
          }
          case 18: {
            PackageId = input.ReadString();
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
            ProcessorDeviceId = input.ReadString();
            break;
          }
          case 18: {
            PackageId = input.ReadString();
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
