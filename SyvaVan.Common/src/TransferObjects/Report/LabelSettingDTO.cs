using SyvaVan.Common.Enums;
using System.Diagnostics.CodeAnalysis;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Shared fields for label size settings. Label size is in millimetres while report size is in
    /// thousandths of an inch, so the two pairs cannot be compared without converting units. For
    /// example, a 100 mm label is about 3937 thousandths of an inch.
    /// </summary>
    public abstract class LabelSettingDTO : VersionedObject
    {
        /// <summary>
        /// The name of the label settings
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The label width in millimeters
        /// </summary>
        public int LabelWidth { get; set; }

        /// <summary>
        /// The label height in millimeters
        /// </summary>
        public int LabelHeight { get; set; }

        /// <summary>
        /// The report width in thousandths of an inch
        /// </summary>
        public int ReportWidth { get; set; }

        /// <summary>
        /// The report height in thousandths of an inch
        /// </summary>
        public int ReportHeight { get; set; }
    }

    /// <summary>
    /// Filter for looking up label settings. Leaving IncludeInactive false asks for active settings
    /// only.
    /// </summary>
    public sealed class LabelSettingFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Whether to return inactive label settings as well
        /// </summary>
        public bool IncludeInactive { get; set; }
    }

    /// <summary>
    /// Header form of the label settings. It adds nothing to the base fields.
    /// </summary>
    public sealed class LabelSettingHeaderDTO : LabelSettingDTO
    {
    }

    /// <summary>
    /// Full form of the label settings. It adds the settings type on top of the base fields.
    /// </summary>
    public sealed class LabelSettingFullDTO : LabelSettingDTO
    {
        /// <summary>
        /// The label settings type
        /// </summary>
        public LabelSettingTypeEnum ReferenceCode { get; set; }
    }
}
