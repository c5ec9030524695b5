using System;
using System.Collections.Generic;


namespace SyvaVan.Common.TransferObjects.Inventory
{
    /// <summary>
    /// This is the only object that is Server-side only, it is used by Transmissions to pass a list
    /// of PackSection.GroupIds to the alert message service, and is never consumed by the front end.
    /// </summary>
    [Serializable]
    public sealed class PackSectionGroupDTO :TransferObject
    {
        /// <summary>
        /// The pack whose section group ids follow.
        /// </summary>
        public Guid PackId { get; set; }
        /// <summary>
        /// Group ids taken from the pack's sections.
        /// </summary>
        public List<Guid> PackSectionGroups { get; set; }
    }
}
