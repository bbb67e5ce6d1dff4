/*
 * Carries four strings describing an operating system (Version, Platform, Name, KernelVersion) as
 * a protobuf message and moves them between objects and the binary wire format. Null is refused by
 * every setter, so an empty string is the unset state. That state is left out of the encoded
 * output, the size count, the hash and the merge. Parsing goes through the static Parser, which
 * creates an empty instance and runs MergeFrom(CodedInputStream) until the input ends. Tags the
 * switch does not handle are held in _unknownFields and re-emitted after the known fields.
 * CalculateSize has to count exactly what WriteTo writes, so a field added to one must be added to
 * the other.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
using System.Diagnostics;

namespace Privifen.DeviceUpdater.Models.ClientStatus
{
    public sealed class OSInfo : pb::IMessage<OSInfo>
    {
        /// <summary>
        /// Null until an unrecognised tag arrives or a merge brings in another message's unknown
        /// fields.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        public const int VersionFieldNumber = 1;
        private string version_ = "";

        public const int PlatformFieldNumber = 2;
        private string platform_ = "";

        public const int NameFieldNumber = 3;
        private string name_ = "";

        /// <summary>
        /// Field 4 with wire type 2 gives tag 4 &lt;&lt; 3 | 2 = 34, the value used by WriteTo and
        /// by the parse switch.
        /// </summary>
        public const int KernelVersionFieldNumber = 4;
        /// <summary>
        /// Every string field starts empty, so no getter ever returns null.
        /// </summary>
        private string kernelVersion_ = "";

        [DebuggerNonUserCode]
        public static pb::MessageParser<OSInfo> Parser
        {
            get { return _parser; }
        }

        [DebuggerNonUserCode]
        public static pbr::MessageDescriptor Descriptor
        {
            // Index 7 is this message's position in ClientStatusReflection's descriptor list. A
            // mismatch would bind reflection and ToString to another message's fields.
            get { return global::Privifen.DeviceUpdater.Models.ClientStatus.ClientStatusReflection.Descriptor.MessageTypes[7]; }
        }

        [DebuggerNonUserCode]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        public OSInfo()
        {

        }

        [DebuggerNonUserCode]
        public OSInfo(OSInfo other) : this()
        {
            version_ = other.version_;
            platform_ = other.platform_;
            name_ = other.name_;
            kernelVersion_ = other.kernelVersion_;
            // The strings can be shared because they are immutable. The unknown fields go through
            // UnknownFieldSet.Clone instead of being assigned.
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        public OSInfo Clone()
        {
            return new OSInfo(this);
        }

        [DebuggerNonUserCode]
        public string Version
        {
            get { return version_; }
            set { version_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode]
        public string Platform
        {
            get { return platform_; }
            set { platform_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode]
        public string Name
        {
            get { return name_; }
            set { name_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode]
        public string KernelVersion
        {
            get { return kernelVersion_; }
            // CheckNotNull throws when given null, so KernelVersion.Length is always safe to read.
            set { kernelVersion_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode]
        public override bool Equals(object other)
        {
            return Equals(other as OSInfo);
        }

        [DebuggerNonUserCode]
        public bool Equals(OSInfo other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // Fields are compared in declaration order and the first difference returns false.
            // String comparison is ordinal and case-sensitive.
            if (Version != other.Version)
            {
                return false;
            }
            if (Platform != other.Platform)
            {
                return false;
            }
            if (Name != other.Name)
            {
                return false;
            }
            if (KernelVersion != other.KernelVersion)
            {
                return false;
            }
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        public override int GetHashCode()
        {
            // Each non-empty field is XORed into a seed of 1. Equal messages skip the same empty
            // fields, so they produce the same hash.
            int hash = 1;
            if (Version.Length != 0)
            {
                hash ^= Version.GetHashCode();
            }
            if (Platform.Length != 0)
            {
                hash ^= Platform.GetHashCode();
            }
            if (Name.Length != 0)
            {
                hash ^= Name.GetHashCode();
            }
            if (KernelVersion.Length != 0)
            {
                hash ^= KernelVersion.GetHashCode();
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
            // Fields are written in field-number order, and empty ones are omitted entirely. A
            // reader that finds no tag for a field treats it as empty.
            if (Version.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteString(Version);
            }
            if (Platform.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(Platform);
            }
            if (Name.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(Name);
            }
            if (KernelVersion.Length != 0)
            {
                // Tag 34 precedes KernelVersion, which is field 4 in length-delimited form.
                output.WriteRawTag(34);
                output.WriteString(KernelVersion);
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
            if (Version.Length != 0)
            {
                // Adds one tag byte plus the varint length and the UTF-8 bytes. For Version "10.0"
                // that is 1 + 1 + 4 = 6.
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Version);
            }
            if (Platform.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Platform);
            }
            if (Name.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
            }
            if (KernelVersion.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(KernelVersion);
            }
            if (_unknownFields != null)
            {
                // Unknown fields are counted too, because WriteTo emits them after the known
                // fields.
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        public void MergeFrom(OSInfo other)
        {
            if (other == null)
            {
                return;
            }
            // An empty source field leaves the current value alone. Merging therefore only ever
            // sets or replaces values and never clears them.
            if (other.Version.Length != 0)
            {
                Version = other.Version;
            }
            if (other.Platform.Length != 0)
            {
                Platform = other.Platform;
            }
            if (other.Name.Length != 0)
            {
                Name = other.Name;
            }
            if (other.KernelVersion.Length != 0)
            {
                KernelVersion = other.KernelVersion;
            }
            // The other message's unknown fields are combined into this one's, and this set is
            // created if it was null.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        public void MergeFrom(pb::CodedInputStream input)
        {
            uint tag;
            // The loop stops when ReadTag returns 0 at the end of input. A tag that appears twice
            // leaves the last value read.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 10:
                        {
                            Version = input.ReadString();
                            break;
                        }
                    case 18:
                        {
                            Platform = input.ReadString();
                            break;
                        }
                    case 26:
                        {
                            Name = input.ReadString();
                            break;
                        }
                    case 34:
                        {
                            KernelVersion = input.ReadString();
                            break;
                        }
                    default:
                        // Anything the switch does not match is kept, so fields this class does
                        // not know about are written back out unchanged.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                }
            }
        }

        private static readonly pb::MessageParser<OSInfo> _parser = new pb::MessageParser<OSInfo>(() => new OSInfo());
    }
}
