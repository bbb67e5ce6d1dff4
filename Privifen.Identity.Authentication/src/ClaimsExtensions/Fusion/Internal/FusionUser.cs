/*
 * Data contracts for a user record in the fusion XML namespace, which the claims extender reads
 * from the XML content of an Atom entry. The user holds optional address and phone lists. Each
 * list is a collection contract whose items are contracts in the same namespace. The user, address
 * and phone types implement IExtensibleDataObject, so elements the contract does not know are kept
 * in ExtensionData instead of being dropped.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Privifen.Identity.Authentication.ClaimsExtensions.Fusion.Internal
{
    [DataContract(Name = "User", Namespace = "http://standards.vendor.example/2009/fusion")]
    internal sealed class FusionUser : IExtensibleDataObject
    {
        /// <summary>
        /// The DataContractSerializer expects elements in Order sequence. If an IsRequired element
        /// is missing, deserialization throws.
        /// </summary>
        [DataMember(IsRequired = true, Order = 0)]
        public string UserName { get; set; }

        [DataMember(IsRequired = true, Order = 1)]
        public string Email { get; set; }

        [DataMember(IsRequired = true, Order = 2)]
        public bool IsApproved { get; set; }

        [DataMember(IsRequired = true, Order = 3)]
        public bool IsLockedOut { get; set; }

        [DataMember(IsRequired = true, Order = 4)]
        public bool IsPasswordChangeRequired { get; set; }

        [DataMember(IsRequired = true, Order = 5)]
        public DateTime LastPasswordChangedDate { get; set; }

        /// <summary>
        /// Optional: when the element is absent, the property stays null, so readers must check it
        /// before enumerating.
        /// </summary>
        [DataMember(Order = 6, Name = "AddressList")]
        public FusionPostalAddressList AddressList { get; set; }

        [DataMember(Order = 7, Name = "PhoneNumberList")]
        public FusionPhoneNumberList PhoneNumberList { get; set; }

        [DataMember(Order = 8)]
        public string FirstName { get; set; }

        [DataMember(Order = 9)]
        public string LastName { get; set; }

        /// <summary>
        /// Not required: if the element is missing, this stays false and LastLoginTime stays null.
        /// </summary>
        [DataMember(IsRequired = false, Order = 10)]
        public bool IsOpenIdProvisionedUser { get; set; }

        [DataMember(IsRequired = false, Order = 11)]
        public DateTime? LastLoginTime { get; set; }

        /// <summary>
        /// The serializer fills this with unknown elements, so serializing the object again writes
        /// them back out.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// No ItemName is set, so each item is written under the Address contract name.
    /// </summary>
    [CollectionDataContract(Name = "AddressList", Namespace = "http://standards.vendor.example/2009/fusion")]
    internal sealed class FusionPostalAddressList : List<FusionPostalAddress>
    {
    }

    [DataContract(Name = "Address", Namespace = "http://standards.vendor.example/2009/fusion")]
    internal sealed class FusionPostalAddress : IExtensibleDataObject
    {
        [DataMember(Order = 0, Name = "Type")]
        public string Type { get; set; }

        [DataMember(Order = 1, Name = "AddressLineList")]
        public FusionPostalAddressLineList AddressLineList { get; set; }

        [DataMember(Order = 2, Name = "City")]
        public string City { get; set; }

        [DataMember(Order = 3, Name = "StateOrProvince")]
        public string StateOrProvince { get; set; }

        [DataMember(Order = 4, Name = "PostalCode")]
        public string PostalCode { get; set; }

        [DataMember(Order = 5, Name = "Country")]
        public string Country { get; set; }

        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// ItemName makes each string read and write as an AddressLine element inside AddressLineList.
    /// </summary>
    [CollectionDataContract(Name = "AddressLineList", ItemName = "AddressLine", Namespace = "http://standards.vendor.example/2009/fusion")]
    internal sealed class FusionPostalAddressLineList : List<string>
    {
    }

    /// <summary>
    /// Items use the PhoneNumber contract name as their element name.
    /// </summary>
    [CollectionDataContract(Name = "PhoneNumberList", Namespace = "http://standards.vendor.example/2009/fusion")]
    internal sealed class FusionPhoneNumberList : List<FusionPhoneNumber>
    {
    }

    [DataContract(Name = "PhoneNumber", Namespace = "http://standards.vendor.example/2009/fusion")]
    internal sealed class FusionPhoneNumber : IExtensibleDataObject
    {
        [DataMember(Order = 0, Name = "Type")]
        public string Type { get; set; }

        [DataMember(Order = 1, Name = "Number")]
        public string Number { get; set; }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
