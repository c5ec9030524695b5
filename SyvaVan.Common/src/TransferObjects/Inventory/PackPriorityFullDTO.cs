/*
 * Extends PackPriorityDTO with a comment, an optional transfer point, a module and the pack ids
 * involved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
    public sealed class PackPriorityFullDTO : PackPriorityDTO
    {
        public string Comment { get; set; }

        public Guid? TransferPointId { get; set; }

        public ModuleEnum Module { get; set; }

        /// <summary>
        /// Pack ids that go with the inherited priority values.
        /// </summary>
        public List<Guid> PackIds { get; set; }
    }
}
