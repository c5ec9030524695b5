/*
 * Sends a list of settings together with the setting group they belong to as one update.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class SiteSettingsUpdateDTO : VersionedObject
    {
        #region Properties

        public List<SettingDTO> Settings { get; set; }

        public SettingGroupEnum SettingGroup { get; set; }

        #endregion
    }
}
