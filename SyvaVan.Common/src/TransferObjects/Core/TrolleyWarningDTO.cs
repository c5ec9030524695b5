/*
 * Describes a warning raised for a trolley: its identity and code, operator, enumerated warning
 * value and type, module, pack identifiers and notifications.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public class TrolleyWarningDTO : VersionedObject
    {
        #region Constructors

        public TrolleyWarningDTO()
        {
            // Notifications starts as an empty list so messages can be appended directly; PackIds
            // gets no default and stays null until assigned.
            this.Notifications = new List<string>();
        }

        #endregion


        #region Properties

        public Guid? TrolleyId { get; set; }

        public string Description { get; set; }

        public string UniqueCode { get; set; }

        public Guid? OperatorId { get; set; }

        public long EnumeratedValue { get; set; }

        public EnumeratedTypeEnum WarningEnumerationType { get; set; }

        public string WarningDescription { get; set; }

        public IList<string> Notifications { get; set; }

        public ModuleEnum? Module { get; set; }

        public IList<Guid> PackIds { get; set; }
        #endregion
    }
}
