/*
 * Pairs a workstation name with an optional theatre group id and name, plus IsSelected. The group
 * id is nullable, so a workstation may have none.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreWorkstationDTO : TransferObject
    {
        public string WorkstationName { get; set; }
        public Guid? TheatreGroupId { get; set; }
        public string TheatreGroupName { get; set; }
        public bool IsSelected { get; set; }
    }
}
