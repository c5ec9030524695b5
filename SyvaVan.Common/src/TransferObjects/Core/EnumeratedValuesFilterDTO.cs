/*
 * Filters enumerated values by a value list, a single value, an optional type, a tracked entity
 * and a scanned lot number, and carries a notification list.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class EnumeratedValuesFilterDTO : FilterTransferObject
    {
        #region Constructors

        /// <summary>
        /// Starts Notifications as an empty list so messages can be added at once; the setter is
        /// public, so a caller can still replace it.
        /// </summary>
        public EnumeratedValuesFilterDTO()
        {
            this.Notifications = new List<string>();
        }

        #endregion

        #region Properties

        public long[] Values { get; set; }

        public long EnumeratedValue { get; set; }

        public EnumeratedTypeEnum? Type { get; set; }

        public TrackedEntityTypeEnum? EntityType { get; set; }

        public System.Guid? EntityId { get; set; }

        public int? ScannedLotNumber { get; set; }

        public IList<string> Notifications { get; set; }

        #endregion
    }
}
