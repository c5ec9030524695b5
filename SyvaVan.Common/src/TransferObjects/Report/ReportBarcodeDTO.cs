/*
 * Carries one barcode row for a report: a code and description as text, the barcode picture as
 * bytes and a single-character group, storing only what callers assign.
 */
namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportBarcodeDTO
    //  Desc:	Barcode report transfer object.
    // ##############################################################
    public sealed class ReportBarcodeDTO : TransferObject
    {
        // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public string Code
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
        /// <summary>
        /// The getter hands back the same array reference it was given, so changes made to that
        /// array show through every holder of this object.
        /// </summary>
        public byte[] BarcodeImage
        {
            get;
            set;
        }
        public char Group
        {
            get;
            set;
        }

        #endregion "Properties"
    }
}
