using System.Collections.Generic;
using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
	///<summary>
	///Stock CSV version 1 and version 2 file import
	///</summary>
	public class ImportCSVStockDTO : TransferObject
	{
		///<summary>
		///Indicate the stock csv file is version 1
		///</summary>
		public bool IsFileVersion1 { get; set; }

		///<summary>
		///Indicate the stock csv file is version 2
		///</summary>
		public bool IsFileVersion2 { get; set; }

		///<summary>
		///List of Stock version 1 
		///</summary>
		public List<ImportCSVStockVersion1DTO> StockVersion1List { get; set; }

		///<summary>
		///List of Stock version 2 
		///</summary>
		public List<ImportCSVStockVersion2DTO> StockVersion2List { get; set; }
	}

	///<summary>
	///Stock transfer object for stock imports version 1 CSV files
	///</summary>
	public class ImportCSVStockVersion1DTO : TransferObject
	{
		///<summary>
		///Product barcode
		///</summary>
		public string ProductBarcode { get; set; }
		///<summary>
		///Product Description
		///</summary>
		public string Description { get; set; }
		///<summary>
		///Supplier Name
		///</summary>
		public string Supplier { get; set; }

		///<summary>
		///Stock Type of the stock
		///</summary>
		public string StockType { get; set; }
		///<summary>
		///Cost of the case
		///</summary>
		public decimal CaseCost { get; set; }

		///<summary>
		///Manufacturer of the product
		///</summary>
		public string Manufacturer { get; set; }

		///<summary>
		///GS1 Code of the product
		///</summary>
		public string GS1Code { get; set; }
	}

	///<summary>
	///Stock transfer object for stock imports version 2 CSV files
	///</summary>
	public class ImportCSVStockVersion2DTO : TransferObject
	{

		///<summary>
		///Stock Type of the stock
		///</summary>
		public string StockType { get; set; }

		///<summary>
		///Product Description
		///</summary>
		public string Description { get; set; }

		///<summary>
		///GS1 Code of the product
		///</summary>
		public string GS1Code { get; set; }

		///<summary>
		///Manufacturer of the product
		///</summary>
		public string Manufacturer { get; set; }

		///<summary>
		///Supplier Name
		///</summary>
		public string Supplier { get; set; }

		///<summary>
		///Supplier SKU
		///</summary>
		public string SupplierSKU { get; set; }

		///<summary>
		///Product barcode
		///</summary>
		public string ProductBarcode { get; set; }

		///<summary>
		///The default Shelfe life, e.g.6
		///</summary>
		public int ShelfLife { get; set; }

		///<summary>
		///the Minimum Stock Level of the stock.
		///</summary>
		public int MinimumStockLevel { get; set; }

		///<summary>
		///the Maximum Stock Level of the stock.
		///</summary>
		public int? MaximumStockLevel { get; set; }

		///<summary>
		///Cost of the case
		///</summary>
		public decimal CaseCost { get; set; }

		///<summary>
		///Cost of the item
		///</summary>
		public decimal UnitCost { get; set; }

		///<summary>
		///The Case Quantity of the stock.
		///</summary>
		public int CaseQuantity { get; set; }

		///<summary>
		///Where the stock is located, e.g. Main
		///</summary>
		public string AreaLocation { get; set; }

		///<summary>
		///Store Location Level 1, e.g. R1
		///</summary>
		public string StoreLocationLevel1 { get; set; }

		///<summary>
		///Store Location Level 2, e.g. B3
		///</summary>
		public string StoreLocationLevel2 { get; set; }

		///<summary>
		///Store Location Level 3, e.g. T3
		///</summary>
		public string StoreLocationLevel3 { get; set; }

		///<summary>
		///Quantity to receive the stock
		///</summary>
		public int Quantity { get; set; }
	}
}
