/*
 * Records a theatre product used against a patient record, with batch, quantity, optional cost and
 * supplier, creation and last-scan times and a note.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class PatientProductDTO : TransferObject
    {
        public TheatreProductDTO TheatreProduct { get; set; }
        public Guid PatientRecordId { get; set; }
        public string Batch { get; set; }
        public string Operator { get; set; }
        public int Quantity { get; set; }
        public decimal? Cost { get; set; }
        public Guid? SupplierId { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime LastScanned { get; set; }
        public string Note { get; set; }

        /// <summary>
        /// Returns object, so callers must cast back. It copies Id and each property declared here.
        /// TheatreProduct is a class reference, so the clone and its source share one
        /// TheatreProductDTO, and a change to that product shows in both.
        /// </summary>
        public object Clone()
        {
            return new PatientProductDTO { Id = Id, TheatreProduct = TheatreProduct, PatientRecordId = PatientRecordId, Quantity = Quantity, Operator = Operator, Cost = Cost, SupplierId = SupplierId, CreationDate = CreationDate, LastScanned = LastScanned, Note = Note, Batch = Batch };
        }
    }
}
