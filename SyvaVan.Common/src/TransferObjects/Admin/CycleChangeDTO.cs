using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {

    /// <summary>
    /// This is a data transfer object that carries cycle information.
    /// This DTO encapsulates cycle information.
    /// </summary>
    public sealed class CycleChangeDTO : TransferObject {

        /// <summary>
        /// This is the identifier of the machine.
        /// </summary>
        /// <seealso cref="Guid"/>
        public Guid MachineId { get; set; }

        /// <summary>
        /// Machine type 
        /// </summary>
        public string MachineType { get; set; }

        /// <summary>
        /// This is the list with numbers of the selected cycles.
        /// </summary>
        /// <seealso cref="IList<ForeignKeyItem>"/>
        public IList<ForeignKeyItem> CycleNos { get; set; }

        /// <summary>
        /// This is the list with numbers of the selected cycles for start cycle drop down.
        /// </summary>
        /// <seealso cref="IList<ForeignKeyItem>"/>
        public IList<ForeignKeyItem> CycleNosStart { get; set; }

        /// <summary>
        /// This is the list with numbers of the selected cycles for end cycle drop down.
        /// </summary>
        /// <seealso cref="IList<ForeignKeyItem>"/>
        public IList<ForeignKeyItem> CycleNosEnd { get; set; }

        /// <summary>
        /// This is the id of the start cycle selected.
        /// The identifier of the start cycle.
        /// </summary>
        /// <seealso cref="Nullable<Guid>"/>
        public Guid? CycleStartId { get; set; }

        /// <summary>
        /// This is the id of the end cycle selected.
        /// The identifier of the end cycle.
        /// </summary>
        /// <seealso cref="Nullable<Guid>"/>
        public Guid? CycleEndId { get; set; }

        /// <summary>
        /// This is the new cycle number.
        /// </summary>
        /// <seealso cref="Nullable<int>"/>
        public Nullable<int> CycleNoNew { get; set; }

        /// <summary>
        /// This is the reason for changing the cycle.
        /// </summary>
        /// <seealso cref="string"/>
        public string Reason { get; set; }

    }
}
