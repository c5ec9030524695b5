using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Data-transfer object representing details of a system setting.
    /// </summary>
    public class SystemSettingDTO : TransferObject
    {
        #region Properties

        public SystemSettingEnum SystemSetting { get; set; }

        /// <summary>
        /// Value held as text; SystemSettingEditDTO adds typed value slots.
        /// </summary>
        public String Value { get; set; }

        #endregion
    }
}
