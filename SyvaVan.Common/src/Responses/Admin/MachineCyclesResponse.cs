/*
 * Response holding a list of MachineCycleHistoryDTO entries, which stays null unless a producer
 * assigns it.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class MachineCyclesResponse : CustomResponse
    {
        public IList<MachineCycleHistoryDTO> MachineCycleList { get; set; } 
    }
}
