/*
 * Extends PatientRecordDTO with the record's items, products and stock items as lists, plus the
 * SignOffRecord and PostSignOffSave flags.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class PatientRecordFullDTO : PatientRecordDTO
    {
        public bool SignOffRecord { get; set; }
        public bool PostSignOffSave { get; set; }
        public IList<PatientItemDTO> Items { get; set; }
        public IList<PatientProductDTO> Products { get; set; }
        public IList<PatientStockItemDTO> StockItems { get; set; }
    }
}
