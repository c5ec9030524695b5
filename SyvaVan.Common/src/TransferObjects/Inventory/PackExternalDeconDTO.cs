/*
 * Holds one pack's identity with external decon send and return details. It derives from
 * VersionedObject rather than TransferObject.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackExternalDeconDTO : VersionedObject
    {
        public Guid PackId { get; set; }

        public string Description { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        /// <summary>
        /// Send and return each have their own comment field. This flag is stored separately from
        /// both comments.
        /// </summary>
        public bool IsReturnFromExternalDecon { get; set; }

        /// <summary>
        /// Nullable, so no transfer point can be sent as null.
        /// </summary>
        public Guid? TransferPointId { get; set; }

        public string SendComment { get; set; }

        public string TransferPointName { get; set; }

        public string ReturnComment { get; set; }

        public bool IsDeconCertPresent { get; set; }
    }
}
