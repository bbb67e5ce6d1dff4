/*
 * Reports the state of a package deployment as a protobuf message with four parts: a
 * DeviceDeploymentStatus enum, a start Timestamp, a Duration and a text Message. The enum and the
 * string use default-means-absent (0 and empty). The two embedded messages use null as absent, so
 * every method checks them for null before touching them. Merging and parsing do not replace an
 * existing Timestamp or Duration; they create one if needed and merge into it. Unrecognised tags
 * go into _unknownFields and are written back after the known fields. WriteTo and CalculateSize
 * must cover the same fields under the same conditions for the encoded size to match the bytes
 * written.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
using System.Diagnostics;
using Google.Protobuf.WellKnownTypes;

namespace Privifen.DeviceUpdater.Models.ClientStatus
{
    public sealed class PackageStatusInfo : pb::IMessage<PackageStatusInfo>
    {
        /// <summary>
        /// Null until a tag the switch does not recognise is read, or until another message's
        /// unknown fields are merged in.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        public const int DeviceDeploymentStatusFieldNumber = 1;
        /// <summary>
        /// 0 is the default enum value. Every method treats 0 as not set, so it is never written or
        /// hashed.
        /// </summary>
        private Privifen.DeviceUpdater.Models.DeviceDeploymentStatus.DeviceDeploymentStatus deviceDeploymentStatus_ = 0;

        public const int StartTimeUtcFieldNumber = 2;
        /// <summary>
        /// Null means no start time was given. The wire format has no default Timestamp to fall
        /// back on.
        /// </summary>
        private global::Google.Protobuf.WellKnownTypes.Timestamp startTimeUtc_;

        /// <summary>
        /// Field 3 as an embedded message (wire type 2) gives tag 26.
        /// </summary>
        public const int DurationFieldNumber = 3;
        private global::Google.Protobuf.WellKnownTypes.Duration duration_;

        public const int MessageFieldNumber = 4;
        private string message_ = "";

        [DebuggerNonUserCode]
        public static pb::MessageParser<PackageStatusInfo> Parser
        {
            get { return _parser; }
        }

        [DebuggerNonUserCode]
        public static pbr::MessageDescriptor Descriptor
        {
            // Index 5 must be this type's position in ClientStatusReflection's descriptor list.
            get { return global::Privifen.DeviceUpdater.Models.ClientStatus.ClientStatusReflection.Descriptor.MessageTypes[5]; }
        }

        [DebuggerNonUserCode]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        public PackageStatusInfo()
        {

        }

        [DebuggerNonUserCode]
        public PackageStatusInfo(PackageStatusInfo other) : this()
        {
            deviceDeploymentStatus_ = other.deviceDeploymentStatus_;
            // Both embedded messages are cloned rather than shared, so changing the copy's
            // StartTimeUtc or Duration leaves the source untouched. Null stays null.
            startTimeUtc_ = other.startTimeUtc_ != null ? other.startTimeUtc_.Clone() : null;
            duration_ = other.duration_?.Clone();
            message_ = other.message_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        public PackageStatusInfo Clone()
        {
            return new PackageStatusInfo(this);
        }

        [DebuggerNonUserCode]
        public Privifen.DeviceUpdater.Models.DeviceDeploymentStatus.DeviceDeploymentStatus DeviceDeploymentStatus
        {
            get { return deviceDeploymentStatus_; }
            set { deviceDeploymentStatus_ = value; }
        }

        [DebuggerNonUserCode]
        public Timestamp StartTimeUtc
        {
            get { return startTimeUtc_; }
            // Unlike the Message setter, this accepts null, which marks the field absent. The
            // instance passed in is stored directly, not copied.
            set { startTimeUtc_ = value; }
        }

        [DebuggerNonUserCode]
        public Duration Duration
        {
            get { return duration_; }
            set { duration_ = value; }
        }

        [DebuggerNonUserCode]
        public string Message
        {
            get { return message_; }
            // Message, the only string field, rejects null through CheckNotNull. The class can
            // therefore call Message.Length without guarding it.
            set { message_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode]
        public override bool Equals(object other)
        {
            return Equals(other as PackageStatusInfo);
        }

        [DebuggerNonUserCode]
        public bool Equals(PackageStatusInfo other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (DeviceDeploymentStatus != other.DeviceDeploymentStatus)
            {
                return false;
            }
            // object.Equals treats two nulls as equal and null against non-null as unequal.
            // Otherwise it defers to Timestamp's own value equality.
            if (!object.Equals(StartTimeUtc, other.StartTimeUtc))
            {
                return false;
            }
            if (!object.Equals(Duration, other.Duration))
            {
                return false;
            }
            if (Message != other.Message)
            {
                return false;
            }
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        public override int GetHashCode()
        {
            int hash = 1;
            // Matches WriteTo: only set values take part, so an all-default message hashes to the
            // seed 1.
            if (DeviceDeploymentStatus != 0)
            {
                hash ^= DeviceDeploymentStatus.GetHashCode();
            }
            if (startTimeUtc_ != null)
            {
                hash ^= StartTimeUtc.GetHashCode();
            }
            if (duration_ != null)
            {
                hash ^= Duration.GetHashCode();
            }
            if (Message.Length != 0)
            {
                hash ^= Message.GetHashCode();
            }
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [DebuggerNonUserCode]
        public override string ToString()
        {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        public void WriteTo(pb::CodedOutputStream output)
        {
            if (DeviceDeploymentStatus != 0)
            {
                // Tag 8 is field 1 with wire type 0, so the enum's integer value is written as a
                // varint.
                output.WriteRawTag(8);
                output.WriteEnum((int)DeviceDeploymentStatus);
            }
            if (startTimeUtc_ != null)
            {
                output.WriteRawTag(18);
                // Tag 18 is field 2 as a length-delimited embedded message. WriteMessage writes
                // the inner size before its bytes.
                output.WriteMessage(StartTimeUtc);
            }
            if (duration_ != null)
            {
                output.WriteRawTag(26);
                output.WriteMessage(Duration);
            }
            if (Message.Length != 0)
            {
                output.WriteRawTag(34);
                output.WriteString(Message);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(output);
            }
        }

        [DebuggerNonUserCode]
        public int CalculateSize()
        {
            int size = 0;
            if (DeviceDeploymentStatus != 0)
            {
                // One tag byte plus the varint size of the enum value. Values from 0 to 127 take
                // one byte, so a status of 3 adds 2.
                size += 1 + pb::CodedOutputStream.ComputeEnumSize((int)DeviceDeploymentStatus);
            }
            if (startTimeUtc_ != null)
            {
                // ComputeMessageSize counts the length prefix and the inner message's own size,
                // matching what WriteMessage emits.
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(StartTimeUtc);
            }
            if (duration_ != null)
            {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(Duration);
            }
            if (Message.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Message);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        public void MergeFrom(PackageStatusInfo other)
        {
            if (other == null)
            {
                return;
            }
            if (other.DeviceDeploymentStatus != 0)
            {
                DeviceDeploymentStatus = other.DeviceDeploymentStatus;
            }
            // The embedded message is merged field by field into any existing Timestamp instead of
            // being replaced. Parts the other Timestamp leaves at default keep their current
            // values here.
            if (other.startTimeUtc_ != null)
            {
                if (startTimeUtc_ == null)
                {
                    // A fresh Timestamp is created first because MergeFrom needs an instance to
                    // merge into.
                    StartTimeUtc = new Timestamp();
                }
                StartTimeUtc.MergeFrom(other.StartTimeUtc);
            }
            if (other.duration_ != null)
            {
                if (duration_ == null)
                {
                    Duration = new Duration();
                }
                Duration.MergeFrom(other.Duration);
            }
            if (other.Message.Length != 0)
            {
                Message = other.Message;
            }
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        public void MergeFrom(pb::CodedInputStream input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 8:
                        {
                            // The integer read is cast without a range check. A value not named in
                            // DeviceDeploymentStatus is still stored as that number.
                            DeviceDeploymentStatus = (Privifen.DeviceUpdater.Models.DeviceDeploymentStatus.DeviceDeploymentStatus)input.ReadEnum();
                            break;
                        }
                    case 18:
                        {
                            // Created only when absent. ReadMessage then merges into it, so if
                            // field 2 appears more than once its parts combine instead of the last
                            // occurrence replacing the rest.
                            if (startTimeUtc_ == null)
                            {
                                StartTimeUtc = new Timestamp();
                            }
                            input.ReadMessage(StartTimeUtc);
                            break;
                        }
                    case 26:
                        {
                            if (duration_ == null)
                            {
                                Duration = new Duration();
                            }
                            // Same pattern as StartTimeUtc: the existing Duration receives the
                            // parsed values in place.
                            input.ReadMessage(Duration);
                            break;
                        }
                    case 34:
                        {
                            Message = input.ReadString();
                            break;
                        }
                    default:
                        // Other tags are preserved, including known field numbers with an
                        // unexpected wire type, and are written back out by WriteTo.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                }
            }
        }

        /// <summary>
        /// Parser uses this factory to create an empty instance, then fills it through MergeFrom.
        /// </summary>
        private static readonly pb::MessageParser<PackageStatusInfo> _parser = new pb::MessageParser<PackageStatusInfo>(() => new PackageStatusInfo());
    }
}
