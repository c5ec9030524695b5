/*
 * Report list row that adds the label setting name and type and builds a tagged display
 * description.
 */
#region

using System.Text;
using SyvaVan.Common.Enums;

#endregion

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportHeaderDTO : ReportDTO
    {
        public string LabelSettingName { get; set; }
        public LabelSettingTypeEnum LabelSettingType { get; set; }

        public string FullDescription
        {
            get
            {
                // With no ReportName, the plain Description is returned and no tags are built.
                if (string.IsNullOrEmpty(ReportName))
                {
                    return Description;
                }

                var builder = new StringBuilder();

                // Appends one tag for each of the four listed barcode types; any other value
                // appends nothing.
                switch (BarcodeType)
                {
                    case BarcodeTypeEnum.None:
                        builder.Append("[None]");
                        break;
                    case BarcodeTypeEnum.LinearBarcode:
                        builder.Append("[Lin]");
                        break;
                    case BarcodeTypeEnum.DataMatrix:
                        builder.Append("[DM]");
                        break;
                    case BarcodeTypeEnum.Combined:
                        builder.Append("[Both]");
                        break;
                }

                if (IsLongDescription)
                {
                    builder.Append("[LD]");
                }

                // Inserts a space only when a tag was written, so DataMatrix with
                // IsLongDescription and Description "Tray" gives "[DM][LD] Tray", while an
                // unlisted barcode type and no long flag gives just "Tray".
                builder.AppendFormat("{0}{1}", builder.Length > 0 ? " " : "", Description);

                return builder.ToString();
            }
        }
    }
}
