/*
 * Carries a CSV pack import request: an import file version number, an optional transfer point id,
 * and two pack lists, one for each row type.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// DataTransferObject for ImportCSV.
    /// </summary>
    public class ImportCSVPackDTO : TransferObject
    {
        public int ImportFileVersion { get; set; }

        public Guid? ImportTransferPointId { get; set; }

        public IList<ImportCSVPackV1DTO> PacksV1 { get; set; }

        public IList<ImportCSVPackV2DTO> PacksV2 { get; set; }
    }
}
