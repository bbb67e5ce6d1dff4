/*
 * Holds one deployment record as a protobuf message and converts it to and from the protobuf wire
 * format. Thirteen numbered fields sit in private fields behind properties: strings, status and
 * device-set enums, optional timestamps, and two repeated lists of per-device and per-entitlement
 * details. Parsing goes through Parser and MergeFrom(CodedInputStream), and writing goes through
 * CalculateSize and WriteTo, which must agree byte for byte. A field left at its default (empty
 * string, zero enum value, null timestamp or empty list) is not written, is skipped when merging
 * and is left out of the hash. Tags the reader does not recognise are kept in _unknownFields and
 * written back out after the known fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Privifen.DeviceUpdater.Models.Deployment.Details {

#region Messages
/// <summary>detailed deployment response message</summary>
public sealed class deploymentDetails : pb::IMessage<deploymentDetails>
{
  /// <summary>
  /// One shared parser whose factory gives each parse a fresh empty instance to merge the input
  /// into.
  /// </summary>
  private static readonly pb::MessageParser<deploymentDetails> _parser = new pb::MessageParser<deploymentDetails>(() => new deploymentDetails());
  /// <summary>
  /// Holds tags the reader did not recognise and stays null until one arrives; the copy, equality,
  /// hash, size and write code all allow for that.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<deploymentDetails> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Looks up the first message type registered in DeploymentDetailsReflection's file descriptor.
    get { return global::Privifen.DeviceUpdater.Models.Deployment.Details.DeploymentDetailsReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public deploymentDetails() {
  }

  /// <summary>
  /// Builds an independent copy: strings and enums are immutable and can be shared, while
  /// timestamps, lists and unknown fields are cloned so that editing the copy leaves the source's
  /// objects alone.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public deploymentDetails(deploymentDetails other) : this() {
    name_ = other.name_;
    description_ = other.description_;
    downloadStatus_ = other.downloadStatus_;
    executeStatus_ = other.executeStatus_;
    // A null timestamp stays null rather than becoming an empty one, which WriteTo would then
    // write.
    downloadAt_ = other.downloadAt_ != null ? other.downloadAt_.Clone() : null;
    executeAt_ = other.executeAt_ != null ? other.executeAt_.Clone() : null;
    // The lists are readonly, so the clone's contents replace the empty lists the field
    // initialisers created.
    deviceDeployments_ = other.deviceDeployments_.Clone();
    deviceSet_ = other.deviceSet_;
    id_ = other.id_;
    accountName_ = other.accountName_;
    statusLastUpdated_ = other.statusLastUpdated_ != null ? other.statusLastUpdated_.Clone() : null;
    entitlementDeployments_ = other.entitlementDeployments_.Clone();
    cancelAt_ = other.cancelAt_ != null ? other.cancelAt_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public deploymentDetails Clone() {
    return new deploymentDetails(this);
  }

  /// <summary>name field number</summary>
  public const int NameFieldNumber = 1;
  /// <summary>
  /// Starts empty rather than null; an empty name counts as unset and is never written.
  /// </summary>
  private string name_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string Name {
    get { return name_; }
    set {
      // Throws ArgumentNullException on null, which keeps the empty-not-null rule that the Length
      // checks below rely on.
      name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>description field number</summary>
  public const int DescriptionFieldNumber = 2;
  private string description_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string Description {
    get { return description_; }
    set {
      description_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>download status field</summary>
  public const int DownloadStatusFieldNumber = 3;
  /// <summary>
  /// Unknown is the zero value and doubles as unset: it is skipped when writing, hashing and
  /// merging.
  /// </summary>
  private global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus downloadStatus_ = global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus.Unknown;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus DownloadStatus {
    get { return downloadStatus_; }
    set {
      // Any int cast to the enum is accepted here, including numbers the enum does not name.
      downloadStatus_ = value;
    }
  }

  /// <summary>execute status field</summary>
  public const int ExecuteStatusFieldNumber = 4;
  private global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus executeStatus_ = global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus.Unknown;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus ExecuteStatus {
    get { return executeStatus_; }
    set {
      executeStatus_ = value;
    }
  }

  /// <summary>download datetime field</summary>
  public const int DownloadAtFieldNumber = 5;
  /// <summary>
  /// Null means absent; setting null clears the field, since the setter does no null check.
  /// </summary>
  private global::Google.Protobuf.WellKnownTypes.Timestamp downloadAt_;
  /// <summary>
  /// download datetime format: "2009-06-15T13:45:30Z"
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Google.Protobuf.WellKnownTypes.Timestamp DownloadAt {
    get { return downloadAt_; }
    set {
      downloadAt_ = value;
    }
  }

  /// <summary>execute datetime field</summary>
  public const int ExecuteAtFieldNumber = 6;
  private global::Google.Protobuf.WellKnownTypes.Timestamp executeAt_;
  /// <summary>
  /// execute datetime format: "2009-06-15T13:45:30Z"
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Google.Protobuf.WellKnownTypes.Timestamp ExecuteAt {
    get { return executeAt_; }
    set {
      executeAt_ = value;
    }
  }

  /// <summary>device deployment field</summary>
  public const int DeviceDeploymentsFieldNumber = 7;
  /// <summary>
  /// 58 is the tag for field 7 with the length-delimited wire type, (7 &lt;&lt; 3) | 2; the codec
  /// writes that tag before each element.
  /// </summary>
  private static readonly pb::FieldCodec<global::Privifen.DeviceUpdater.Models.DeviceDeployment.deviceDeploymentDetails> _repeated_deviceDeployments_codec
      = pb::FieldCodec.ForMessage(58, global::Privifen.DeviceUpdater.Models.DeviceDeployment.deviceDeploymentDetails.Parser);
  /// <summary>
  /// Readonly with a getter only, so callers add or remove items on the returned list and never
  /// swap the list itself.
  /// </summary>
  private readonly pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.DeviceDeployment.deviceDeploymentDetails> deviceDeployments_ = new pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.DeviceDeployment.deviceDeploymentDetails>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.DeviceDeployment.deviceDeploymentDetails> DeviceDeployments {
    get { return deviceDeployments_; }
  }

  /// <summary>device set field</summary>
  public const int DeviceSetFieldNumber = 8;
  /// <summary>
  /// UnknownDeviceSet is zero and counts as unset in writing, hashing and merging.
  /// </summary>
  private global::Privifen.DeviceUpdater.Models.Device.DeviceSet deviceSet_ = global::Privifen.DeviceUpdater.Models.Device.DeviceSet.UnknownDeviceSet;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Privifen.DeviceUpdater.Models.Device.DeviceSet DeviceSet {
    get { return deviceSet_; }
    set {
      deviceSet_ = value;
    }
  }

  /// <summary>id field</summary>
  public const int IdFieldNumber = 9;
  private string id_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string Id {
    get { return id_; }
    set {
      id_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>account name field</summary>
  public const int AccountNameFieldNumber = 10;
  private string accountName_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string AccountName {
    get { return accountName_; }
    set {
      accountName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>status last updated datetime field</summary>
  public const int StatusLastUpdatedFieldNumber = 11;
  private global::Google.Protobuf.WellKnownTypes.Timestamp statusLastUpdated_;
  /// <summary>
  /// status last updated datetime format: "2009-06-15T13:45:30Z"
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Google.Protobuf.WellKnownTypes.Timestamp StatusLastUpdated {
    get { return statusLastUpdated_; }
    set {
      statusLastUpdated_ = value;
    }
  }

  /// <summary>entitlement deployment field</summary>
  public const int EntitlementDeploymentsFieldNumber = 12;
  /// <summary>
  /// 98 is (12 &lt;&lt; 3) | 2, which is field 12 as a length-delimited message.
  /// </summary>
  private static readonly pb::FieldCodec<global::Privifen.DeviceUpdater.Models.DeviceDeployment.entitlementDeploymentDetails> _repeated_entitlementDeployments_codec
      = pb::FieldCodec.ForMessage(98, global::Privifen.DeviceUpdater.Models.DeviceDeployment.entitlementDeploymentDetails.Parser);
  private readonly pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.DeviceDeployment.entitlementDeploymentDetails> entitlementDeployments_ = new pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.DeviceDeployment.entitlementDeploymentDetails>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<global::Privifen.DeviceUpdater.Models.DeviceDeployment.entitlementDeploymentDetails> EntitlementDeployments {
    get { return entitlementDeployments_; }
  }

  /// <summary>cancel deployment datetime field</summary>
  public const int CancelAtFieldNumber = 13;
  private global::Google.Protobuf.WellKnownTypes.Timestamp cancelAt_;
  /// <summary>
  /// cancel deployment datetime format: "2009-06-15T13:45:30Z"
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Google.Protobuf.WellKnownTypes.Timestamp CancelAt {
    get { return cancelAt_; }
    set {
      cancelAt_ = value;
    }
  }

  /// <summary>
  /// Casting with as turns an argument of any other type into null, which the typed overload
  /// reports as unequal.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as deploymentDetails);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(deploymentDetails other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares every field, including unset ones, in field-number order and stops at the first
    // difference.
    if (Name != other.Name) return false;
    if (Description != other.Description) return false;
    if (DownloadStatus != other.DownloadStatus) return false;
    if (ExecuteStatus != other.ExecuteStatus) return false;
    // object.Equals returns true when both timestamps are null and false when only one is.
    if (!object.Equals(DownloadAt, other.DownloadAt)) return false;
    if (!object.Equals(ExecuteAt, other.ExecuteAt)) return false;
    // List equality goes element by element in order, so the same items in another order count as
    // different.
    if(!deviceDeployments_.Equals(other.deviceDeployments_)) return false;
    if (DeviceSet != other.DeviceSet) return false;
    if (Id != other.Id) return false;
    if (AccountName != other.AccountName) return false;
    if (!object.Equals(StatusLastUpdated, other.StatusLastUpdated)) return false;
    if(!entitlementDeployments_.Equals(other.entitlementDeployments_)) return false;
    if (!object.Equals(CancelAt, other.CancelAt)) return false;
    // Unknown fields take part too, so two messages that differ only in unrecognised data are not
    // equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// XORs into a start value of 1 the hashes of the fields that differ from their defaults; equal
  /// messages get equal hashes because Equals compares the same fields.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    if (Name.Length != 0) hash ^= Name.GetHashCode();
    if (Description.Length != 0) hash ^= Description.GetHashCode();
    if (DownloadStatus != global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus.Unknown) hash ^= DownloadStatus.GetHashCode();
    if (ExecuteStatus != global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus.Unknown) hash ^= ExecuteStatus.GetHashCode();
    // A present timestamp counts even when its own fields are zero; only null is skipped.
    if (downloadAt_ != null) hash ^= DownloadAt.GetHashCode();
    if (executeAt_ != null) hash ^= ExecuteAt.GetHashCode();
    // The lists are hashed even when empty.
    hash ^= deviceDeployments_.GetHashCode();
    if (DeviceSet != global::Privifen.DeviceUpdater.Models.Device.DeviceSet.UnknownDeviceSet) hash ^= DeviceSet.GetHashCode();
    if (Id.Length != 0) hash ^= Id.GetHashCode();
    if (AccountName.Length != 0) hash ^= AccountName.GetHashCode();
    if (statusLastUpdated_ != null) hash ^= StatusLastUpdated.GetHashCode();
    hash ^= entitlementDeployments_.GetHashCode();
    if (cancelAt_ != null) hash ^= CancelAt.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Writes the set fields in field-number order, each as a one-byte tag followed by its value. It
  /// must stay in step with CalculateSize, whose total callers use to size length prefixes and
  /// buffers.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (Name.Length != 0) {
      // Tag 10 is (1 << 3) | 2: field 1 as a length-delimited string.
      output.WriteRawTag(10);
      output.WriteString(Name);
    }
    if (Description.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(Description);
    }
    if (DownloadStatus != global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus.Unknown) {
      // Tag 24 is (3 << 3) | 0: field 3 as a varint enum.
      output.WriteRawTag(24);
      output.WriteEnum((int) DownloadStatus);
    }
    if (ExecuteStatus != global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus.Unknown) {
      output.WriteRawTag(32);
      output.WriteEnum((int) ExecuteStatus);
    }
    // A timestamp is written whenever it is non-null, even if its seconds and nanos are zero,
    // under tag 42 = (5 << 3) | 2.
    if (downloadAt_ != null) {
      output.WriteRawTag(42);
      output.WriteMessage(DownloadAt);
    }
    if (executeAt_ != null) {
      output.WriteRawTag(50);
      output.WriteMessage(ExecuteAt);
    }
    // Writes nothing for an empty list, and otherwise one tag-58 record per item.
    deviceDeployments_.WriteTo(output, _repeated_deviceDeployments_codec);
    if (DeviceSet != global::Privifen.DeviceUpdater.Models.Device.DeviceSet.UnknownDeviceSet) {
      output.WriteRawTag(64);
      output.WriteEnum((int) DeviceSet);
    }
    if (Id.Length != 0) {
      output.WriteRawTag(74);
      output.WriteString(Id);
    }
    if (AccountName.Length != 0) {
      output.WriteRawTag(82);
      output.WriteString(AccountName);
    }
    if (statusLastUpdated_ != null) {
      output.WriteRawTag(90);
      output.WriteMessage(StatusLastUpdated);
    }
    entitlementDeployments_.WriteTo(output, _repeated_entitlementDeployments_codec);
    if (cancelAt_ != null) {
      output.WriteRawTag(106);
      output.WriteMessage(CancelAt);
    }
    // Unrecognised fields read earlier go out after the known ones, so they survive a read-write
    // round trip.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  /// <summary>
  /// Adds up the bytes WriteTo will emit, using the same conditions. Each 1 is the tag byte,
  /// because every tag here is below 128 and fits in one varint byte.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (Name.Length != 0) {
      // For Name "abc": 1 tag byte + 1 length byte + 3 UTF-8 bytes = 5.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
    }
    if (Description.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Description);
    }
    if (DownloadStatus != global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus.Unknown) {
      // Completed (3) takes one varint byte, so the field adds 2.
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) DownloadStatus);
    }
    if (ExecuteStatus != global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus.Unknown) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ExecuteStatus);
    }
    if (downloadAt_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(DownloadAt);
    }
    if (executeAt_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExecuteAt);
    }
    // The codec counts the tag, length prefix and body of each item; an empty list adds 0.
    size += deviceDeployments_.CalculateSize(_repeated_deviceDeployments_codec);
    if (DeviceSet != global::Privifen.DeviceUpdater.Models.Device.DeviceSet.UnknownDeviceSet) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) DeviceSet);
    }
    if (Id.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Id);
    }
    if (AccountName.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(AccountName);
    }
    if (statusLastUpdated_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(StatusLastUpdated);
    }
    size += entitlementDeployments_.CalculateSize(_repeated_entitlementDeployments_codec);
    if (cancelAt_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(CancelAt);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// Overlays other onto this message: set scalars and enums overwrite, timestamps merge field by
  /// field and lists append. A null argument changes nothing.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(deploymentDetails other) {
    if (other == null) {
      return;
    }
    // Because empty and zero values are skipped, a merge can set a field but never clear one back
    // to its default.
    if (other.Name.Length != 0) {
      Name = other.Name;
    }
    if (other.Description.Length != 0) {
      Description = other.Description;
    }
    // Unknown in other is treated as unset, so it cannot overwrite a status already set here.
    if (other.DownloadStatus != global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus.Unknown) {
      DownloadStatus = other.DownloadStatus;
    }
    if (other.ExecuteStatus != global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus.Unknown) {
      ExecuteStatus = other.ExecuteStatus;
    }
    if (other.downloadAt_ != null) {
      // Creates the target timestamp first so the merge has an object to write into; an existing
      // one keeps any parts the source leaves at zero.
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
    // Appends other's items after the current ones; duplicates are not removed.
    deviceDeployments_.Add(other.deviceDeployments_);
    if (other.DeviceSet != global::Privifen.DeviceUpdater.Models.Device.DeviceSet.UnknownDeviceSet) {
      DeviceSet = other.DeviceSet;
    }
    if (other.Id.Length != 0) {
      Id = other.Id;
    }
    if (other.AccountName.Length != 0) {
      AccountName = other.AccountName;
    }
    if (other.statusLastUpdated_ != null) {
      if (statusLastUpdated_ == null) {
        StatusLastUpdated = new global::Google.Protobuf.WellKnownTypes.Timestamp();
      }
      StatusLastUpdated.MergeFrom(other.StatusLastUpdated);
    }
    entitlementDeployments_.Add(other.entitlementDeployments_);
    if (other.cancelAt_ != null) {
      if (cancelAt_ == null) {
        CancelAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
      }
      CancelAt.MergeFrom(other.CancelAt);
    }
    // Combines both sets of unrecognised fields into this message's set.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// Reads tags until ReadTag returns 0 at the end of the input or of the enclosing length-limited
  /// message. For a field seen twice, the later scalar wins, timestamps merge and lists grow.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // Any tag not listed below is stored in _unknownFields, including a known field number
          // with an unexpected wire type.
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
        case 24: {
          // The cast keeps numbers the enum does not name, so DownloadStatus can hold a value
          // outside its listed members.
          DownloadStatus = (global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus) input.ReadEnum();
          break;
        }
        case 32: {
          ExecuteStatus = (global::Privifen.DeviceUpdater.Models.DeploymentStatus.DeploymentStatus) input.ReadEnum();
          break;
        }
        case 42: {
          // Reuses an existing timestamp, so a second occurrence of tag 42 merges into the first
          // instead of replacing it.
          if (downloadAt_ == null) {
            DownloadAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          input.ReadMessage(DownloadAt);
          break;
        }
        case 50: {
          if (executeAt_ == null) {
            ExecuteAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          input.ReadMessage(ExecuteAt);
          break;
        }
        case 58: {
          // Each tag-58 record adds one parsed deviceDeploymentDetails to the list.
          deviceDeployments_.AddEntriesFrom(input, _repeated_deviceDeployments_codec);
          break;
        }
        case 64: {
          DeviceSet = (global::Privifen.DeviceUpdater.Models.Device.DeviceSet) input.ReadEnum();
          break;
        }
        case 74: {
          Id = input.ReadString();
          break;
        }
        case 82: {
          AccountName = input.ReadString();
          break;
        }
        case 90: {
          if (statusLastUpdated_ == null) {
            StatusLastUpdated = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          input.ReadMessage(StatusLastUpdated);
          break;
        }
        case 98: {
          // The same applies to tag 98 and entitlementDeploymentDetails.
          entitlementDeployments_.AddEntriesFrom(input, _repeated_entitlementDeployments_codec);
          break;
        }
        case 106: {
          if (cancelAt_ == null) {
            CancelAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          input.ReadMessage(CancelAt);
          break;
        }
      }
    }
  }
}
#endregion

}

#endregion Designer generated code
