/*
 * Returns NvalneNixablePackHeaderDTO entries in NvalneNixablePackList, a list that stays null
 * until it is assigned.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class NvalneNixablePackListResponse : CustomResponse
    {
        public IList<NvalneNixablePackHeaderDTO> NvalneNixablePackList { get; set; }
    }
}
