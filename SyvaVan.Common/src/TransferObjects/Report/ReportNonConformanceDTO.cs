/*
 * Report rows for non-conformance records. ReportNonConformanceDTO adds sign-off, machine cycle,
 * reason, module, theatre, date and investigation text fields to those of ReportPackDetailDTO, and
 * keeps its stock lines as ReportNonConformanceStockDTO items in StockList. Both classes implement
 * ICloneable. Cloning a record copies its scalar fields and then clones each stock line, so the
 * copy and the source never share stock line objects.
 */
using System;
using System.Collections.Generic;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportNonConformanceDTO : ReportPackDetailDTO, ICloneable
    {
        #region Properties

        // data presented in the second part of the report pack
        public String NonConformStatus { get; set; }
        public Nullable<DateTime> SignOffDate { get; set; }
        public String SignOffOperator { get; set; }
        public String SignOffComment { get; set; }

        public String MachineName { get; set; }
        public String CycleNumber { get; set; }

        // NCR part
        public Guid NonConformReasonId { get; set; }
        public String NonConformReason { get; set; }
        public String NonConformUniqueCode { get; set; }
        public String NonConformComment { get; set; }
        public String NonConformPackStatus { get; set; }
        public String NonConformPackNewStatus { get; set; }

        public string ModuleDescription { get; set; }
        /// <summary>
        /// ModuleId is a non-nullable Guid whereas TheatreId is nullable, so only the theatre can
        /// be absent.
        /// </summary>
        public Guid ModuleId { get; set; }
        public string TheatreDescription { get; set; }
        public Nullable<Guid> TheatreId { get; set; }
        public string DefaultTransferPoint { get; set; }

        /// <summary>
        /// Null on a new instance. Clone does not copy this reference but builds a fresh list.
        /// </summary>
        public List<ReportNonConformanceStockDTO> StockList { get; set; }

        public Nullable<System.DateTime> NonConformTargetCompletionDate { get; set; }
        public Nullable<System.DateTime> NonConformConcessionExpiryDate { get; set; }

        public bool IsActive { get; set; }
        public String RaisedInModule { get; set; }
        public String RootCauseReason { get; set; }
        public String ReasonDetail { get; set; }
        public String RootCauseDetail { get; set; }
        public String ImmediateAction { get; set; }
        public String CorrectiveAction { get; set; }
        public String PreventativeAction { get; set; }
        public String Effectiveness { get; set; }
        public String ConcessionDetails { get; set; }
        public String ReinstatementReason { get; set; }
        public String MiscNote { get; set; }
        public String AccountableOperator { get; set; }
        public String PatientRef { get; set; }
        public String PatientImpact { get; set; }

        #endregion Properties

        #region IClonable

        /// <summary>
        /// Copies in two steps: the object initializer copies the scalar fields, both declared here
        /// and inherited, and then the stock list is rebuilt. A property added to this class stays
        /// at its default in the copy unless it is also listed below. Returns object, so callers
        /// cast back.
        /// </summary>
        public object Clone()
        {
            // Strings and value-type fields are shared or copied by value, so setting a field on
            // either object afterwards does not change the other.
            var item = new ReportNonConformanceDTO
            {
                AccountableOperator = this.AccountableOperator,
                PatientRef = this.PatientRef,
                PatientImpact = this.PatientImpact,

                Id = this.Id,
                Date = this.Date,
                CycleNumber = this.CycleNumber,
                Description = this.Description,
                GIAI = this.GIAI,
                LotNumber = this.LotNumber,
                MachineName = this.MachineName,
                NonConformComment = this.NonConformComment,
                NonConformPackNewStatus = this.NonConformPackNewStatus,
                NonConformPackStatus = this.NonConformPackStatus,
                NonConformReason = this.NonConformReason,
                NonConformStatus = this.NonConformStatus,
                NonConformUniqueCode = this.NonConformUniqueCode,
                OperatorName = this.OperatorName,
                Quantity = this.Quantity,
                SignOffComment = this.SignOffComment,
                SignOffDate = this.SignOffDate,
                SignOffOperator = this.SignOffOperator,
                SiteOwner = this.SiteOwner,
                Status = this.Status,
                UniqueCode = this.UniqueCode,
                UserCode = this.UserCode,
                ModuleDescription = this.ModuleDescription,
                ModuleId = this.ModuleId,
                TheatreDescription = this.TheatreDescription,
                TheatreId = this.TheatreId,
                NonConformReasonId = this.NonConformReasonId,
                NonConformConcessionExpiryDate = this.NonConformConcessionExpiryDate,
                NonConformTargetCompletionDate = this.NonConformTargetCompletionDate,

                IsActive = this.IsActive,
                RaisedInModule = this.RaisedInModule,
                RootCauseReason = this.RootCauseReason,
                ImmediateAction = this.ImmediateAction,
                DefaultTransferPoint = this.DefaultTransferPoint,
                ReasonDetail = this.ReasonDetail,
                RootCauseDetail = this.RootCauseDetail,
                CorrectiveAction = this.CorrectiveAction,
                PreventativeAction = this.PreventativeAction,
                Effectiveness = this.Effectiveness,
                ConcessionDetails = this.ConcessionDetails,
                ReinstatementReason = this.ReinstatementReason,
                MiscNote = this.MiscNote,
            };
            // Assigned unconditionally, so when the source's StockList is null or empty the clone
            // gets an empty list, never null.
            item.StockList = new List<ReportNonConformanceStockDTO>();
            // The null check keeps the loop off a null list; an empty list simply does not loop.
            if (this.StockList != null && this.StockList.Count > 0)
            {
                foreach (var o in this.StockList)
                {
                    // Each line is copied through ReportNonConformanceStockDTO.Clone and cast
                    // back. With two source lines the clone gets two new objects, so changing a
                    // clone line's Quantity leaves the source line unchanged. A null entry in the
                    // source list would throw here.
                    item.StockList.Add((ReportNonConformanceStockDTO)o.Clone());
                }
            }
            return item;
        }

        #endregion IClonable
    }

    /// <summary>
    /// One stock line of a non-conformance record, carrying NonConformPackId with the stock code,
    /// description, GIAI and quantity.
    /// </summary>
    public sealed class ReportNonConformanceStockDTO : TransferObject, ICloneable
    {
        #region Properties

        public Guid NonConformPackId { get; set; }
        public String UniqueCode { get; set; }
        public String Description { get; set; }
        public String GIAI { get; set; }
        public Int64 Quantity { get; set; }

        #endregion Properties

        #region IClonable

        /// <summary>
        /// Copies Id and each of the five properties declared here into a new instance. Each copied
        /// value is a value type or a string, so later edits to either instance do not reach the
        /// other.
        /// </summary>
        public object Clone()
        {
            return new ReportNonConformanceStockDTO
            {
                Description = this.Description,
                GIAI = this.GIAI,
                Id = this.Id,
                NonConformPackId = this.NonConformPackId,
                Quantity = this.Quantity,
                UniqueCode = this.UniqueCode
            };
        }

        #endregion IClonable
    }
}
