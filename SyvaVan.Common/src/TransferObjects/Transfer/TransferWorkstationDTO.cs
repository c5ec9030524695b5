/*
 * Ties a workstation to a transfer point and sets what it may do: receive, return, transfer
 * onwards and deliver. It also holds the display level and the cost-centre hierarchy as names and
 * optional ids. Printing, trolley and store-location options and licence data complete it.
 * WorkstationId and LicenceId are nullable, while TransferPointId is not.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public sealed class TransferWorkstationDTO : TransferObject
    {
        public Guid? WorkstationId { get; set; }
        public string WorkstationName { get; set; }
        public Guid TransferPointId { get; set; }
        public string TransferPointName { get; set; }
        public TransferPointLevelEnum? DisplayLevel { get; set; }
        public bool IsReceive { get; set; }
        public bool IsReturn { get; set; }
        public bool IsTransferOnwards { get; set; }
        public bool IsDeliver { get; set; }
        public string CostCentreName { get; set; }
        public string Level1Name { get; set; }
        public string Level2Name { get; set; }
        public string BudgetHolderName { get; set; }
        public Guid? CostCentreId { get; set; }
        public Guid? Level1Id { get; set; }
        public Guid? Level2Id { get; set; }
        public Guid? BudgetHolderId { get; set; }

        /// <summary>
        /// The default number of printed copies. It is an int, so it is zero when never set.
        /// </summary>
        public int DefaultCopies { get; set; }

        public bool IsDisplayPrintOption { get; set; }
        public bool IsReturnPending { get; set; }
        public bool AllowTrolley { get; set; }
        public bool IsStoreLocationEnabled {get; set;}
        public bool LogisticsWorkstationTransferPointOnRoute { get; set; }

        /// <summary>
        /// These three carry licence data alongside the workstation's transfer settings.
        /// </summary>
        public int CurrentNumberLicencedWorkstations { get; set; }
        public bool UpdateAllWorkstations { get; set; }
        public Guid? LicenceId { get; set; }
    }
}
