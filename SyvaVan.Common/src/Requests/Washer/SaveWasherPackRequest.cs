/*
 * Saves one ProcessPackWasherDTO and can also carry a warning, a list of packs of the same DTO
 * type to remove, and the pack process type.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class SaveWasherPackRequest : SaveEntityRequest<ProcessPackWasherDTO>
    {
        public WarningDTO Warning { get; set; } = null;
        /// <summary>
        /// Null by default rather than empty, so any reader of it has to handle null.
        /// </summary>
        public IList<ProcessPackWasherDTO> removePacks { get; set; } = null;
        public PackProcessTypeEnum ProcessType { get; set; }
    }
}
