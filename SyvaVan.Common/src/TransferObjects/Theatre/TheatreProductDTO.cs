/*
 * Holds one theatre product's type, supplier, barcode, cost, quantity and active flag as settable
 * properties, with no logic; PatientProductDTO.Clone shares such an instance rather than copying
 * it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    /// <summary>
    /// Theatre product with type, supplier and cost.
    /// </summary>
    public class TheatreProductDTO : TransferObject
    {
        public TheatreProductTypeHeaderDTO TheatreProductType { get; set; }
        public string Name { get; set; }
        public Guid? SupplierId { get; set; }
        public string SupplierName { get; set; } 
        public string BarCode { get; set; }
        /// <summary>
        /// Decimal and nullable, while Cost on patient stock items is a float.
        /// </summary>
        public decimal? Cost { get; set; }
        public int Quantity { get; set; }
        public DateTime CreationDate { get; set; }
        public bool IsActive { get; set; }
    }
}
