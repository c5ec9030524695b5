using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries the display order for a specific tracking stage or other functionality.
    /// </summary>
    public sealed class DisplayOrderItemDTO : TransferObject {

        /// <summary>
        /// This is the display order.
        /// </summary>
        public int DisplayOrder { get; set; }

        /// <summary>
        /// This is the name for the type.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// This is the unique code for the type.
        /// </summary>
        public string UniqueCode { get; set; }
    }

    /// <summary>
    /// This is a data transfer object that carries the display order for an array of technical site settings.
    /// </summary>
    public sealed class DisplayOrderDTO : TransferObject {

        /// <summary>
        /// This is the function type
        /// </summary>
        /// <seealso cref="TrackedEntityTypeEnum"/>
        public TrackedEntityTypeEnum FunctionType { get; set; }

        /// <summary>
        /// This is the array of tracked entities (functions)
        /// </summary>
        public List<DisplayOrderItemDTO> Items { get; set; }
    }
}
