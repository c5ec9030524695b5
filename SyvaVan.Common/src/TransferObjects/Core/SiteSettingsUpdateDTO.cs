using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class SiteSettingsUpdateDTO : VersionedObject
    {
        #region Properties

        public List<SettingDTO> Settings { get; set; }

        /// <summary>
        /// Names the group that the settings list belongs to for this update.
        /// </summary>
        public SettingGroupEnum SettingGroup { get; set; }

        #endregion
    }
}
