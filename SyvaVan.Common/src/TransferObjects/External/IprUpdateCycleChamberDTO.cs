/*
 * Links a chamber number to the release profile chosen for it in a cycle update.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.External
{
    public class IprUpdateCycleChamberDTO : TransferObject
    {
        public Int64 ChamberNo { get; set; }
        public Guid IPRReleaseProfileId { get; set; }
    }
}
