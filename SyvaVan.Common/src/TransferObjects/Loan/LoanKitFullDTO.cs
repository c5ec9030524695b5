/*
 * Holds the full editable record of one loan kit together with its packs, and can produce a copy
 * of itself. The constructor starts Packs as an empty list. Clone builds a new object property by
 * property, and also copies the inherited Id, Version, IsActive and LastUpdateDate.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Loan
{
    public class LoanKitFullDTO : VersionedObject
    {
        /// <summary>
        /// Packs starts empty rather than null, so a new kit can take packs without a null check; a
        /// caller can still assign null later, and Clone allows for that.
        /// </summary>
        public LoanKitFullDTO()
        {
            this.Packs = new List<LoanKitPackDTO>();    
        }

        public string UniqueCode { get; set; }
        public string Description { get; set; }
        public Guid SiteLocationId { get; set; }
        public Guid? LoanReasonLookupId { get; set; }
        public Guid? SupplierId { get; set; }
        public string ExternalReference { get; set; }
        public DateTime? RequiredDate { get; set; }
        public string PONumber { get; set; }
        public DateTime? ExpectedReturnDate { get; set; }
        public Guid? TransferPointId { get; set; }
        public DateTime? TheatreDate { get; set; }
        public string CreateComment { get; set; }
        public LoanKitStatusEnum Status { get; set; }
        public string StatusReason { get; set; }
        /// <summary>
        /// Unlike the other dates, CreationDate is not nullable, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime CreationDate { get; set; }
        public DateTime? OrderDate { get; set; }
        public string OrderedByOperatorName { get; set; }
        public List<LoanKitPackDTO> Packs { get; set; }
        public bool IsStatusChanged { get; set; }
        public Guid? BookingId { get; set; }
        public Guid? ConsultantId { get; set; }
        public Guid? ProcedureId { get; set; }
        /// <summary>
        /// Both costs are nullable, so a kit without a cost carries null rather than zero.
        /// </summary>
        public decimal? DailyCost { get; set; }
        public decimal? TotalCost { get; set; }
        public string PatientReference { get; set; }
        public string AdditionalComment { get; set; }

        /// <summary>
        /// Returns the copy typed as object, so callers cast it back to LoanKitFullDTO. Any
        /// property added to the class must also be added to this initializer, or the copy carries
        /// that property's default. IsStatusChanged is not assigned, so the copy always has it
        /// false.
        /// </summary>
        public object Clone()
        {
            // Packs is copied into a new list, so adding or removing a pack on either object
            // does not change the other; the pack objects themselves are shared.
            return new LoanKitFullDTO()
            {
                Id = this.Id,
                Version = this.Version,
                IsActive = this.IsActive,
                LastUpdateDate = this.LastUpdateDate,
                UniqueCode = this.UniqueCode,
                Description = this.Description,
                SiteLocationId = this.SiteLocationId,
                LoanReasonLookupId = this.LoanReasonLookupId,
                SupplierId = this.SupplierId,
                ExternalReference = this.ExternalReference,
                RequiredDate = this.RequiredDate,
                PONumber = this.PONumber,
                ExpectedReturnDate = this.ExpectedReturnDate,
                TransferPointId = this.TransferPointId,
                TheatreDate = this.TheatreDate,
                CreateComment = this.CreateComment,
                Status = this.Status,
                StatusReason = this.StatusReason,
                CreationDate = this.CreationDate,
                OrderDate = this.OrderDate,
                OrderedByOperatorName = this.OrderedByOperatorName,
                Packs = this.Packs == null ? null : new List<LoanKitPackDTO>(this.Packs),
                BookingId = this.BookingId,
                ConsultantId = this.ConsultantId,
                ProcedureId = this.ProcedureId,
                DailyCost = this.DailyCost,
                TotalCost = this.TotalCost,
                PatientReference = this.PatientReference,
                AdditionalComment = this.AdditionalComment
            };
        }
    }
}
