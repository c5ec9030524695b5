/*
 * Describes one stock item recorded against a patient record: its id, codes, description, type,
 * supplier and batch, quantity, optional cost, operator, and creation, update and optional expiry
 * times.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public class PatientStockItemDTO : TransferObject
    {
        public Guid PatientRecordId { get; set; }
        public Guid StockItemId { get; set; }
        public string StockUniqueCode { get; set; }
        public string StockDescription { get; set; }
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// Cost is a nullable float here, while PatientProductDTO uses decimal. Moving values
        /// between them needs an explicit cast.
        /// </summary>
        public float? Cost { get; set; }
        public int Quantity { get; set; }
        public string Operator { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public DateTime? ExpiredDate { get; set; }
        public string StockItemType { get; set; }
        public string BatchReference { get; set; }
        public string StockBarcode { get; set; }
        public string StockGS1Code { get; set; }
        public string StockSupplier { get; set; }             
    }
}
