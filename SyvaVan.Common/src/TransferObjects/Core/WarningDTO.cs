/*
 * Describes a warning raised for a pack: pack identity and codes, operator and theatre user,
 * enumerated warning value and type, module, text, notifications and stock details.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public class WarningDTO : VersionedObject
    {
        #region Constructors

        public WarningDTO()
        {
            // Notifications starts empty so messages can be appended without a null check; the
            // public setter still allows the list to be replaced.
            this.Notifications = new List<string>();
        }

        #endregion

        #region Properties

        public Guid? PackId { get; set; }

        public string PackDescription { get; set; }

        public string PackCode { get; set; }

        public string PackUserCode { get; set; }

        public string PackGIAI { get; set; }

        public string PackLot { get; set; }

        public Guid? OperatorId { get; set; }

        public string TheatreUserName { get; set; }

        public long EnumeratedValue { get; set; }

        public EnumeratedTypeEnum WarningEnumerationType { get; set; }

        public string WarningDescription { get; set; }

        public ModuleEnum? Module { get; set; }

        public string WarningText { get; set; }

        public IList<string> Notifications { get; set; }

        public string StoreLocationName { get; set; }

        /// <summary>
        /// Not nullable, so when unset it reads as DateTime.MinValue.
        /// </summary>
        public DateTime StockExpiryDate { get; set; }
        #endregion
    }
}
