/*
 * Groups one transfer receive batch under a reference code. It lists the packs to add and the
 * packs that failed, with their basic details.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System.Collections.Generic;
    using FluentValidation;
    using SyvaVan.Common.Exceptions;

    public sealed class ScanPackTransferReceiveListDTO : TransferObject
    {
        #region Properties

        public string ReferenceCode { get; set; }
        public IList<ScanPackTransferReceiveDTO> PacksToAdd { get; set; }
        public IList<PackBasicInfoDTO> FailedPacks { get; set; }

        #endregion
    }
}
