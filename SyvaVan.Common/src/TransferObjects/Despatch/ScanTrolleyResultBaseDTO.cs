/*
 * Base for the results of scanning a trolley: a scan status, information and warning text, an
 * optional enumerated warning type with its value, and a list of notification messages.
 */
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public abstract class ScanTrolleyResultBaseDTO : TransferObject
    {
        #region [+Constructors]

        /// <summary>
        /// Starts Notifications as an empty list, so derived results can add messages without a
        /// null check.
        /// </summary>
        public ScanTrolleyResultBaseDTO()
        {
            this.Notifications = new List<string>();
        }
        #endregion

        #region [+Properties: Misc]

        public ScanStatusEnum Status { get; set; }

        public string Information { get; set; }

        public string Warning { get; set; }

        public EnumeratedTypeEnum? EnumeratedWarningType { get; set; }

        public int EnumeratedWarningValue { get; set; }

        #endregion 

        #region [+Properties: Lists]

        public IList<string> Notifications { get; set; }

        #endregion
    }
}
