/*
 * Carries a pack's codes and description together with an alternative packing record: method,
 * optional machine, reference, comment, result, and whether a machine is required.
 */
using Agatha.Common;
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class IAPAlternativePackingDTO : TransferObject
    {
        public string Description { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public Guid? MachineId { get; set; }
        public string PackingReference { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Nullable, so null stays distinct from a false result.
        /// </summary>
        public bool? PackingResult { get; set; }
        public AlternativePackingMethodEnum PackingMethod { get; set; }
        public bool IsMachineRequired { get; set; }
    }
}
