/*
 * Abstract base for the non-conformance pack DTOs, holding the pack and reason codes they all
 * share. Only the [DataMember] properties take part in data-contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    /// <summary>
    /// [Serializable] is for binary or runtime serialization, and [DataContract] is for
    /// data-contract serializers; each applies to its own kind of serializer.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class NonConformancePackDTO : VersionedObject
    {
        /// <summary>
        /// A plain Guid, so it reads Guid.Empty when no pack has been set.
        /// </summary>
        [DataMember]
        public Guid PackId { get; set; }

        [DataMember]
        public string PackUniqueCode { get; set; }

        [DataMember]
        public string UniqueCode { get; set; }

        [DataMember]
        public string ReasonUniqueCode { get; set; }

        [DataMember]
        public bool IsLoanPack { get; set; }
    }
}
