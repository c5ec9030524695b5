/*
 * Full report definition that adds its label setting.
 */
#region


#endregion

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportFullDTO : ReportDTO
    {
        public LabelSettingFullDTO LabelSetting { get; set; }
    }
}
