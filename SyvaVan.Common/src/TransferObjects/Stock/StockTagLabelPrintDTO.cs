/*
 * Data for printing a stock tag label: description, codes, a display code and the barcode image as
 * bytes.
 */
namespace SyvaVan.Common.TransferObjects.Stock
{
	public class StockTagLabelPrintDTO : TransferObject
	{
		public string Description { get; set; }
		public string UniqueCode { get; set; }
		public string ProductCode { get; set; }
		public string GS1Code { get; set; }
		public byte[] BarcodeImage { get; set; }
		public string DisplayCode { get; set; }
	}
}
