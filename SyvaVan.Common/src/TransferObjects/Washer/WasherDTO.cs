/*
 * Abstract base shared by the Full and Header washer DTOs. It holds status, code and name, service
 * state, current and previous cycle numbers with a cycle id, and tunnel chamber counts. It also
 * holds the session count, reset and unload options, type id, lock holder, load limits and an
 * optional external system id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Washer
{
    public abstract class WasherDTO : VersionedObject
    {
        public TrackedEntityStatusEnum Status { get; set; }
        public string UniqueCode { get; set; }
        public string Name { get; set; }
        public bool OutOfService { get; set; }
        public int Cycle { get; set; }
        public int PreviousCycle { get; set; }
        public Guid CycleId { get; set; }
        public string DeactivationReason { get; set; }

        public int NoOfActiveSessions { get; set; }
        public bool IsTunnel { get; set; }
        public int NoOfProcessingChambers { get; set; }
        public int QueueLength { get; set; }
        /// <summary>
        /// Derived, not stored: processing chambers plus queue length. For example, 3 processing
        /// chambers and a queue of 2 give 5.
        /// </summary>
        public int NoOfChambers
        {
            get { return NoOfProcessingChambers + QueueLength; }
        }
        public bool AllowCycleReset { get; set; }
        public bool UnloadToWashArea { get; set; }

        //Needed fot the save process
        public Guid WasherTypeId { get; set; }
        public string LockedBy { get; set; }

        //Added for Washer Auto Load
        public int MaxItems { get; set; }
        public int MaxStockItems { get; set; }

        //Needed for PUT Cypher to external Webhook  
        public Guid? ExternalSystemId { get; set; }
    }
}
