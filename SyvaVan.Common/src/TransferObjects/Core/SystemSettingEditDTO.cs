/*
 * Extends a system setting's string value with a change flag and nullable number, boolean, Guid
 * and date slots for editing.
 */
using System;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class SystemSettingEditDTO : SystemSettingDTO
    {
        #region Properties

        public bool IsChanged { get; set; }

        public int? NumberValue { get; set; }

        public bool? BoolValue { get; set; }

        public Guid? GuidValue { get; set; }

        public DateTime? DateValue { get; set; }

        #endregion
    }
}
