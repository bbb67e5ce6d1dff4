/*
 * Defines three protobuf message classes for customer data: customerSummary; customerDetails,
 * which adds entitlement ids, a deployment mode, a license, owner and target info; and
 * licenseDetails, which holds a single lock code. Each class has the same structure. String
 * setters reject null. WriteTo and CalculateSize handle only fields that differ from their
 * defaults, in ascending field-number order. Two MergeFrom overloads fold in either another
 * instance or encoded bytes from a CodedInputStream. Tags the reader does not recognise are kept
 * in _unknownFields and written back after the known fields, so a read-then-write keeps them. The
 * static Parser and Descriptor give library code a way to create and describe instances.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Privifen.DeviceUpdater.Models.Customer {
  #region Messages
  /// <summary>
  /// Holds a customer's identifying strings and an optional owner. Its shared fields use the same
  /// tags as customerDetails (10, 18, 26, 34, 42 and 74), so bytes written by a customerDetails
  /// parse here with the same values. Fields 6, 7, 8 and 10 from such bytes land in _unknownFields
  /// instead of being lost.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class customerSummary : pb::IMessage<customerSummary> {
    /// <summary>
    /// One static parser serves all callers; the lambda gives each parse a fresh empty instance to
    /// merge the input into.
    /// </summary>
    private static readonly pb::MessageParser<customerSummary> _parser = new pb::MessageParser<customerSummary>(() => new customerSummary());
    /// <summary>
    /// Stays null until an unrecognised tag is read or a merge brings unknown data in, which is why
    /// every use below checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<customerSummary> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up the descriptor at position 0 of the message types that CustomerReflection's file
      // descriptor lists; customerDetails and licenseDetails use positions 1 and 2.
      get { return global::Privifen.DeviceUpdater.Models.Customer.CustomerReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Forwards the interface member to the static descriptor, so an instance and the type report
      // the same object.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public customerSummary() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public customerSummary(customerSummary other) : this() {
      // Strings are immutable, so copying the references is enough for them.
      id_ = other.id_;
      name_ = other.name_;
      orderNumber_ = other.orderNumber_;
      siteId_ = other.siteId_;
      deviceGuid_ = other.deviceGuid_;
      // The owner is copied through its own Clone instead of sharing the reference, so editing the
      // copy's owner leaves the source's owner as it was.
      Owner = other.owner_ != null ? other.Owner.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public customerSummary Clone() {
      return new customerSummary(this);
    }

    /// <summary>Field number for the "id" field.</summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// Starts as the empty string rather than null; an empty value counts as "not set" in WriteTo,
    /// CalculateSize, GetHashCode and MergeFrom.
    /// </summary>
    private string id_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Id {
      get { return id_; }
      set {
        // CheckNotNull throws ArgumentNullException for null, so a field is cleared by assigning
        // "" rather than null.
        id_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 2;
    private string name_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Name {
      get { return name_; }
      set {
        name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "orderNumber" field.</summary>
    public const int OrderNumberFieldNumber = 3;
    private string orderNumber_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string OrderNumber {
      get { return orderNumber_; }
      set {
        orderNumber_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "siteId" field.</summary>
    public const int SiteIdFieldNumber = 4;
    private string siteId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string SiteId {
      get { return siteId_; }
      set {
        siteId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "deviceGuid" field.</summary>
    public const int DeviceGuidFieldNumber = 5;
    private string deviceGuid_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string DeviceGuid {
      get { return deviceGuid_; }
      set {
        deviceGuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "owner" field.</summary>
    public const int OwnerFieldNumber = 9;
    /// <summary>
    /// Null means the owner is absent; unlike the string setters, this setter accepts null, which
    /// is how the field is cleared.
    /// </summary>
    private ownerDetails owner_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ownerDetails Owner {
      get { return owner_; }
      set {
        owner_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      // The as cast yields null for any other type, and the typed overload then returns false.
      return Equals(other as customerSummary);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(customerSummary other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // String == compares ordinally by content, so two separately parsed copies with the same
      // text count as equal.
      if (Id != other.Id) return false;
      if (Name != other.Name) return false;
      if (OrderNumber != other.OrderNumber) return false;
      if (SiteId != other.SiteId) return false;
      if (DeviceGuid != other.DeviceGuid) return false;
      // object.Equals treats two nulls as equal and one null as unequal, then defers to the
      // owner's own Equals.
      if (!object.Equals(Owner, other.Owner)) return false;
      // Unknown fields take part in equality, so two messages with the same known fields but
      // different unrecognised data are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      // Default values are skipped so the hash agrees with Equals. An empty Id, for example,
      // contributes nothing, just as it is ignored when comparing two unset fields.
      int hash = 1;
      if (Id.Length != 0) hash ^= Id.GetHashCode();
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (OrderNumber.Length != 0) hash ^= OrderNumber.GetHashCode();
      if (SiteId.Length != 0) hash ^= SiteId.GetHashCode();
      if (DeviceGuid.Length != 0) hash ^= DeviceGuid.GetHashCode();
      if (owner_ != null) hash ^= Owner.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      // Renders the message as JSON text for logging or debugging output.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      if (Id.Length != 0) {
        // The tag byte is (field number << 3) | wire type. For Id, (1 << 3) | 2 = 10, where wire
        // type 2 marks a length-prefixed value.
        output.WriteRawTag(10);
        output.WriteString(Id);
      }
      if (Name.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(Name);
      }
      if (OrderNumber.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(OrderNumber);
      }
      if (SiteId.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(SiteId);
      }
      if (DeviceGuid.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(DeviceGuid);
      }
      if (owner_ != null) {
        // Tag 74 is (9 << 3) | 2: field 9 written as a length-prefixed embedded message.
        output.WriteRawTag(74);
        output.WriteMessage(Owner);
      }
      if (_unknownFields != null) {
        // Unrecognised fields are written after the known ones, in the form they were read.
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (Id.Length != 0) {
        // Each tag fits in one byte because every field number here is below 16. ComputeStringSize
        // adds the length prefix to the UTF-8 byte count. For Id "abc" that is 1 + (1 + 3) = 5
        // bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Id);
      }
      if (Name.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (OrderNumber.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(OrderNumber);
      }
      if (SiteId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SiteId);
      }
      if (DeviceGuid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DeviceGuid);
      }
      if (owner_ != null) {
        // ComputeMessageSize counts the owner's own CalculateSize plus the varint length prefix in
        // front of it.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Owner);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(customerSummary other) {
      // Merging a null instance leaves this one unchanged.
      if (other == null) {
        return;
      }
      // Only non-empty strings overwrite, so a merge can set a field but cannot clear one. Merging
      // Name "" over Name "x" keeps "x".
      if (other.Id.Length != 0) {
        Id = other.Id;
      }
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      if (other.OrderNumber.Length != 0) {
        OrderNumber = other.OrderNumber;
      }
      if (other.SiteId.Length != 0) {
        SiteId = other.SiteId;
      }
      if (other.DeviceGuid.Length != 0) {
        DeviceGuid = other.DeviceGuid;
      }
      if (other.owner_ != null) {
        // An existing owner is merged into rather than replaced, so owner fields that are not set
        // in other keep their current values.
        if (owner_ == null) {
          Owner = new ownerDetails();
        }
        Owner.MergeFrom(other.Owner);
      }
      // Unknown fields from both sides are combined, not replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, or at the end of the current length limit when
      // this runs as a nested ReadMessage call, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // This branch also catches a known field number sent with another wire type. Field 1
            // encoded as a varint has tag 8, not 10, so it is stored as unknown.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // When a tag appears more than once, each read overwrites the last, so the final
            // occurrence wins.
            Id = input.ReadString();
            break;
          }
          case 18: {
            Name = input.ReadString();
            break;
          }
          case 26: {
            OrderNumber = input.ReadString();
            break;
          }
          case 34: {
            SiteId = input.ReadString();
            break;
          }
          case 42: {
            DeviceGuid = input.ReadString();
            break;
          }
          case 74: {
            // Repeated occurrences of the owner are merged into one instance rather than the last
            // one replacing the earlier ones.
            if (owner_ == null) {
              Owner = new ownerDetails();
            }
            input.ReadMessage(Owner);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Holds the full customer record. It extends the summary fields with a repeated list of
  /// entitlement ids, a deployment mode enum, and license, owner and target-info sub-messages,
  /// using field numbers 6 to 10.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class customerDetails : pb::IMessage<customerDetails> {
    private static readonly pb::MessageParser<customerDetails> _parser = new pb::MessageParser<customerDetails>(() => new customerDetails());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<customerDetails> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Privifen.DeviceUpdater.Models.Customer.CustomerReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public customerDetails() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public customerDetails(customerDetails other) : this() {
      id_ = other.id_;
      name_ = other.name_;
      orderNumber_ = other.orderNumber_;
      siteId_ = other.siteId_;
      deviceGuid_ = other.deviceGuid_;
      // The list is cloned rather than shared, so adding entries to the copy does not change the
      // source's list.
      entitlementIds_ = other.entitlementIds_.Clone();
      deploymentMode_ = other.deploymentMode_;
      License = other.license_ != null ? other.License.Clone() : null;
      Owner = other.owner_ != null ? other.Owner.Clone() : null;
      TargetInfo = other.targetInfo_ != null ? other.TargetInfo.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public customerDetails Clone() {
      return new customerDetails(this);
    }

    /// <summary>Field number for the "id" field.</summary>
    public const int IdFieldNumber = 1;
    private string id_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Id {
      get { return id_; }
      set {
        id_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 2;
    private string name_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Name {
      get { return name_; }
      set {
        name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "orderNumber" field.</summary>
    public const int OrderNumberFieldNumber = 3;
    private string orderNumber_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string OrderNumber {
      get { return orderNumber_; }
      set {
        orderNumber_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "siteId" field.</summary>
    public const int SiteIdFieldNumber = 4;
    private string siteId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string SiteId {
      get { return siteId_; }
      set {
        siteId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "deviceGuid" field.</summary>
    public const int DeviceGuidFieldNumber = 5;
    private string deviceGuid_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string DeviceGuid {
      get { return deviceGuid_; }
      set {
        deviceGuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "entitlementIds" field.</summary>
    public const int EntitlementIdsFieldNumber = 6;
    /// <summary>
    /// The codec writes tag 50, which is (6 &lt;&lt; 3) | 2, in front of each string, so every
    /// entry is encoded as its own field 6 occurrence.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_entitlementIds_codec
        = pb::FieldCodec.ForString(50);
    /// <summary>
    /// Read-only with no setter. Callers change the contents in place, for example with Add or
    /// Clear, and the list is never null.
    /// </summary>
    private readonly pbc::RepeatedField<string> entitlementIds_ = new pbc::RepeatedField<string>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<string> EntitlementIds {
      get { return entitlementIds_; }
    }

    /// <summary>Field number for the "deploymentMode" field.</summary>
    public const int DeploymentModeFieldNumber = 7;
    /// <summary>
    /// Unknown is the default; it is treated as "not set" when writing, sizing, hashing and
    /// merging.
    /// </summary>
    private deploymentMode deploymentMode_ = deploymentMode.Unknown;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public deploymentMode DeploymentMode {
      get { return deploymentMode_; }
      set {
        deploymentMode_ = value;
      }
    }

    /// <summary>Field number for the "license" field.</summary>
    public const int LicenseFieldNumber = 8;
    private licenseDetails license_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public licenseDetails License {
      get { return license_; }
      set {
        license_ = value;
      }
    }

    /// <summary>Field number for the "owner" field.</summary>
    public const int OwnerFieldNumber = 9;
    private ownerDetails owner_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ownerDetails Owner {
      get { return owner_; }
      set {
        owner_ = value;
      }
    }

    /// <summary>Field number for the "targetInfo" field.</summary>
    public const int TargetInfoFieldNumber = 10;
    private global::Privifen.DeviceUpdater.Models.TargetInfo.targetInfoDetails targetInfo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Privifen.DeviceUpdater.Models.TargetInfo.targetInfoDetails TargetInfo {
      get { return targetInfo_; }
      set {
        targetInfo_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as customerDetails);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(customerDetails other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Id != other.Id) return false;
      if (Name != other.Name) return false;
      if (OrderNumber != other.OrderNumber) return false;
      if (SiteId != other.SiteId) return false;
      if (DeviceGuid != other.DeviceGuid) return false;
      // RepeatedField equality compares element by element in order, so ["a","b"] and ["b","a"]
      // are not equal.
      if(!entitlementIds_.Equals(other.entitlementIds_)) return false;
      if (DeploymentMode != other.DeploymentMode) return false;
      if (!object.Equals(License, other.License)) return false;
      if (!object.Equals(Owner, other.Owner)) return false;
      if (!object.Equals(TargetInfo, other.TargetInfo)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      if (Id.Length != 0) hash ^= Id.GetHashCode();
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (OrderNumber.Length != 0) hash ^= OrderNumber.GetHashCode();
      if (SiteId.Length != 0) hash ^= SiteId.GetHashCode();
      if (DeviceGuid.Length != 0) hash ^= DeviceGuid.GetHashCode();
      // Unlike the other fields, the list's hash is mixed in even when the list is empty.
      hash ^= entitlementIds_.GetHashCode();
      if (DeploymentMode != deploymentMode.Unknown) hash ^= DeploymentMode.GetHashCode();
      if (license_ != null) hash ^= License.GetHashCode();
      if (owner_ != null) hash ^= Owner.GetHashCode();
      if (targetInfo_ != null) hash ^= TargetInfo.GetHashCode();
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
      if (Id.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(Id);
      }
      if (Name.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(Name);
      }
      if (OrderNumber.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(OrderNumber);
      }
      if (SiteId.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(SiteId);
      }
      if (DeviceGuid.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(DeviceGuid);
      }
      // Writes nothing for an empty list; otherwise it writes one tag 50 followed by one
      // length-prefixed string per entry, in list order.
      entitlementIds_.WriteTo(output, _repeated_entitlementIds_codec);
      if (DeploymentMode != deploymentMode.Unknown) {
        // Tag 56 is (7 << 3) | 0, wire type 0 marking a varint, which is how enum values are
        // encoded.
        output.WriteRawTag(56);
        // The enum is written as its integer value, so a numeric value read earlier that the enum
        // does not name is written back unchanged.
        output.WriteEnum((int) DeploymentMode);
      }
      if (license_ != null) {
        output.WriteRawTag(66);
        output.WriteMessage(License);
      }
      if (owner_ != null) {
        output.WriteRawTag(74);
        output.WriteMessage(Owner);
      }
      if (targetInfo_ != null) {
        output.WriteRawTag(82);
        output.WriteMessage(TargetInfo);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (Id.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Id);
      }
      if (Name.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (OrderNumber.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(OrderNumber);
      }
      if (SiteId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SiteId);
      }
      if (DeviceGuid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DeviceGuid);
      }
      // The codec sizes every entry as one tag byte plus a length-prefixed string; an empty list
      // adds 0.
      size += entitlementIds_.CalculateSize(_repeated_entitlementIds_codec);
      if (DeploymentMode != deploymentMode.Unknown) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) DeploymentMode);
      }
      if (license_ != null) {
        // Adds one tag byte plus the license's own size and its length prefix, mirroring the
        // WriteTo branch for tag 66.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(License);
      }
      if (owner_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Owner);
      }
      if (targetInfo_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TargetInfo);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(customerDetails other) {
      if (other == null) {
        return;
      }
      if (other.Id.Length != 0) {
        Id = other.Id;
      }
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      if (other.OrderNumber.Length != 0) {
        OrderNumber = other.OrderNumber;
      }
      if (other.SiteId.Length != 0) {
        SiteId = other.SiteId;
      }
      if (other.DeviceGuid.Length != 0) {
        DeviceGuid = other.DeviceGuid;
      }
      // Entries are appended, not deduplicated, so merging ["a"] into ["a"] gives ["a","a"].
      entitlementIds_.Add(other.entitlementIds_);
      // An Unknown mode in other is skipped, so a merge cannot reset the mode back to Unknown.
      if (other.DeploymentMode != deploymentMode.Unknown) {
        DeploymentMode = other.DeploymentMode;
      }
      if (other.license_ != null) {
        if (license_ == null) {
          License = new licenseDetails();
        }
        // Merges into the existing license when there is one, so only the non-default lock code
        // from other overwrites.
        License.MergeFrom(other.License);
      }
      if (other.owner_ != null) {
        if (owner_ == null) {
          Owner = new ownerDetails();
        }
        Owner.MergeFrom(other.Owner);
      }
      if (other.targetInfo_ != null) {
        if (targetInfo_ == null) {
          // Created only when other carries target info, so an instance that never received it
          // keeps the field null.
          TargetInfo = new global::Privifen.DeviceUpdater.Models.TargetInfo.targetInfoDetails();
        }
        TargetInfo.MergeFrom(other.TargetInfo);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            Id = input.ReadString();
            break;
          }
          case 18: {
            Name = input.ReadString();
            break;
          }
          case 26: {
            OrderNumber = input.ReadString();
            break;
          }
          case 34: {
            SiteId = input.ReadString();
            break;
          }
          case 42: {
            DeviceGuid = input.ReadString();
            break;
          }
          case 50: {
            // Each occurrence of tag 50 appends entries, so entries spread across the input are
            // gathered in the order read.
            entitlementIds_.AddEntriesFrom(input, _repeated_entitlementIds_codec);
            break;
          }
          case 56: {
            // The cast accepts any integer, including values the enum does not name; they are kept
            // as-is and written back on output.
            DeploymentMode = (deploymentMode) input.ReadEnum();
            break;
          }
          case 66: {
            if (license_ == null) {
              License = new licenseDetails();
            }
            // ReadMessage reads the length prefix and limits the nested MergeFrom to that many
            // bytes before returning.
            input.ReadMessage(License);
            break;
          }
          case 74: {
            if (owner_ == null) {
              Owner = new ownerDetails();
            }
            input.ReadMessage(Owner);
            break;
          }
          case 82: {
            if (targetInfo_ == null) {
              // Created on first sight of tag 82, then merged into on any later occurrence,
              // matching the license and owner branches.
              TargetInfo = new global::Privifen.DeviceUpdater.Models.TargetInfo.targetInfoDetails();
            }
            input.ReadMessage(TargetInfo);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Holds a single lock-code string as field 1, plus any unrecognised fields, and is embedded in
  /// customerDetails as field 8.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class licenseDetails : pb::IMessage<licenseDetails> {
    private static readonly pb::MessageParser<licenseDetails> _parser = new pb::MessageParser<licenseDetails>(() => new licenseDetails());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<licenseDetails> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Privifen.DeviceUpdater.Models.Customer.CustomerReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public licenseDetails() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public licenseDetails(licenseDetails other) : this() {
      // Only the lock code and unknown fields need copying, since the message has no other state.
      lockCode_ = other.lockCode_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public licenseDetails Clone() {
      return new licenseDetails(this);
    }

    /// <summary>Field number for the "lockCode" field.</summary>
    public const int LockCodeFieldNumber = 1;
    private string lockCode_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string LockCode {
      get { return lockCode_; }
      set {
        lockCode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as licenseDetails);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(licenseDetails other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // An empty lock code on both sides counts as equal, which matches the default check in
      // GetHashCode.
      if (LockCode != other.LockCode) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      if (LockCode.Length != 0) hash ^= LockCode.GetHashCode();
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
      if (LockCode.Length != 0) {
        // Tags are scoped per message, so 10 here means this message's field 1, the lock code, not
        // a customer Id.
        output.WriteRawTag(10);
        output.WriteString(LockCode);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (LockCode.Length != 0) {
        // For lock code "abcd" this adds 1 + (1 + 4) = 6 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(LockCode);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(licenseDetails other) {
      if (other == null) {
        return;
      }
      // An empty lock code in other leaves the current value in place.
      if (other.LockCode.Length != 0) {
        LockCode = other.LockCode;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // A repeated tag 10 overwrites, so the last lock code in the input wins.
            LockCode = input.ReadString();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
