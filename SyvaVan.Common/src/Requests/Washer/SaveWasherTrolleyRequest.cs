/*
 * Trolley counterpart of SaveWasherPackRequest: saves one ProcessTrolleyWasherDTO along with a
 * removal list of the same type, a process type and a warning.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class SaveWasherTrolleyRequest : SaveEntityRequest<ProcessTrolleyWasherDTO>
    {
        /// <summary>
        /// Starts as null, not as an empty list.
        /// </summary>
        public IList<ProcessTrolleyWasherDTO> removeTrollies { get; set; } = null;
        public PackProcessTypeEnum ProcessType { get; set; }
        public WarningDTO Warning { get; set; } = null;
    }
}
