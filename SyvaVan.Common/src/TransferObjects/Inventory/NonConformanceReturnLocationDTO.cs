/*
 * One choice of where a non-conformance pack goes next. It is ordered by DisplayOrder, and the
 * choice is carried as a NonConformNewPositionEnum value.
 */
using System;
using System.Runtime.Serialization;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    [Serializable]
    [DataContract]
    public sealed class NonConformanceReturnLocationDTO
    {
        
        /// <summary>
        /// An int sort key; items with no value set all read 0.
        /// </summary>
        [DataMember]
        public int DisplayOrder { get; set; }
        
        [DataMember]
        public string Description { get; set; }
        
        [DataMember]
        public NonConformNewPositionEnum NewPosition { get; set; }

    }
}
