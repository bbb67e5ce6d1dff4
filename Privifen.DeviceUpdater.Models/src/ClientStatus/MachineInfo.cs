/*
 * Carries three strings (ProcessorId, SystemId, Architecture) as a protobuf message and converts
 * them to and from the binary wire format. The setters reject null, so an empty string stands for
 * an unset field. WriteTo, CalculateSize, GetHashCode and MergeFrom all skip empty fields, which
 * keeps the encoded bytes, the computed size and the hash consistent with one another. The static
 * Parser builds an empty instance and fills it through MergeFrom(CodedInputStream). Tags the
 * switch does not handle are kept in _unknownFields and written back out by WriteTo, so they
 * survive a read-and-write round trip.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
using System.Diagnostics;

namespace Privifen.DeviceUpdater.Models.ClientStatus
{
    public sealed class MachineInfo : pb::IMessage<MachineInfo>
    {
        /// <summary>
        /// Stays null until an unrecognised tag is read or another message's set is merged in.
        /// Every use either tests for null or hands it to the UnknownFieldSet helpers.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        /// <summary>
        /// Each wire tag is the field number shifted left three bits plus wire type 2
        /// (length-delimited). So fields 1, 2 and 3 give the tags 10, 18 and 26 used in WriteTo and
        /// in the parse switch.
        /// </summary>
        public const int ProcessorIdFieldNumber = 1;
        /// <summary>
        /// Starts as empty rather than null, so the Length checks elsewhere never need a null test.
        /// </summary>
        private string processorId_ = "";

        public const int SystemIdFieldNumber = 2;
        private string systemId_ = "";

        public const int ArchitectureFieldNumber = 3;
        private string architecture_ = "";

        [DebuggerNonUserCode]
        public static pb::MessageParser<MachineInfo> Parser
        {
            get { return _parser; }
        }

        [DebuggerNonUserCode]
        public static pbr::MessageDescriptor Descriptor
        {
            // Index 6 selects this message from ClientStatusReflection's descriptor list. It must
            // match this type's position there, or reflection-based code such as ToString reads
            // the wrong fields.
            get { return global::Privifen.DeviceUpdater.Models.ClientStatus.ClientStatusReflection.Descriptor.MessageTypes[6]; }
        }

        [DebuggerNonUserCode]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        public MachineInfo()
        {

        }

        [DebuggerNonUserCode]
        public MachineInfo(MachineInfo other) : this()
        {
            processorId_ = other.processorId_;
            systemId_ = other.systemId_;
            architecture_ = other.architecture_;
            // Strings are immutable, so assigning them is enough. The unknown-field set is passed
            // through UnknownFieldSet.Clone rather than assigned.
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        public MachineInfo Clone()
        {
            return new MachineInfo(this);
        }

        [DebuggerNonUserCode]
        public string ProcessorId
        {
            get { return processorId_; }
            // CheckNotNull throws on null, which upholds the non-null rule that the Length checks
            // depend on.
            set { processorId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode]
        public string SystemId
        {
            get { return systemId_; }
            set { systemId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode]
        public string Architecture
        {
            get { return architecture_; }
            set { architecture_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode]
        public override bool Equals(object other)
        {
            return Equals(other as MachineInfo);
        }

        [DebuggerNonUserCode]
        public bool Equals(MachineInfo other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // The string comparison is ordinal, so values that differ only in case count as
            // unequal.
            if (ProcessorId != other.ProcessorId)
            {
                return false;
            }
            if (SystemId != other.SystemId)
            {
                return false;
            }
            if (Architecture != other.Architecture)
            {
                return false;
            }
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        public override int GetHashCode()
        {
            // Starts at 1 and XORs in only non-empty fields, so a message with every field empty
            // hashes to 1.
            int hash = 1;
            if (ProcessorId.Length != 0)
            {
                hash ^= ProcessorId.GetHashCode();
            }
            if (SystemId.Length != 0)
            {
                hash ^= SystemId.GetHashCode();
            }
            if (Architecture.Length != 0)
            {
                hash ^= Architecture.GetHashCode();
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
            if (ProcessorId.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteString(ProcessorId);
            }
            if (SystemId.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(SystemId);
            }
            if (Architecture.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(Architecture);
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
            if (ProcessorId.Length != 0)
            {
                // Adds one tag byte plus the length prefix and the UTF-8 bytes. For Architecture
                // "x64" that is 1 + 1 + 3 = 5.
                size += 1 + pb::CodedOutputStream.ComputeStringSize(ProcessorId);
            }
            if (SystemId.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(SystemId);
            }
            if (Architecture.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Architecture);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        public void MergeFrom(MachineInfo other)
        {
            if (other == null)
            {
                return;
            }
            // Only non-empty values overwrite, so merging in a message with an empty field cannot
            // clear a value already set here.
            if (other.ProcessorId.Length != 0)
            {
                ProcessorId = other.ProcessorId;
            }
            if (other.SystemId.Length != 0)
            {
                SystemId = other.SystemId;
            }
            if (other.Architecture.Length != 0)
            {
                Architecture = other.Architecture;
            }
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        public void MergeFrom(pb::CodedInputStream input)
        {
            uint tag;
            // ReadTag returns 0 at the end of input. If the same tag appears twice, the later
            // value replaces the earlier one.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 10:
                        {
                            ProcessorId = input.ReadString();
                            break;
                        }
                    case 18:
                        {
                            SystemId = input.ReadString();
                            break;
                        }
                    case 26:
                        {
                            Architecture = input.ReadString();
                            break;
                        }
                    default:
                        // Any other tag is stored, including a known field number sent with a
                        // different wire type, because its tag value differs.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                }
            }
        }

        private static readonly pb::MessageParser<MachineInfo> _parser = new pb::MessageParser<MachineInfo>(() => new MachineInfo());
    }
}
