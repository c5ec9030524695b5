using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object to be used as a search parameter in RequiredPackDTO
    /// </summary>
    public class RequiredPackFilterDTO : FilterTransferObject
    {
        #region Public Properties
        /// <summary>
        /// Always true, so required-pack searches are always returned one page at a time.
        /// </summary>
        public override bool IsPagingRequired { get { return true; } }

        /// <summary>
        /// Pack statuses to match; the other lists narrow the search by schedule, excluded packs
        /// and transfer points.
        /// </summary>
        public TrackedEntityStatusEnum[] PackStatus { get; set; }

        public Guid? ScheduleId { get; set; }

        public List<Guid> ExcludePackIds { get; set; }

        public List<Guid> TransferPointIds { get; set; }

        #endregion
    }
}
