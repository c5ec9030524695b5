using System;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
	///<summary>
	///Receive edit item of Stock 
	///</summary>
	public sealed class ReceiveEditStockItemDTO : TransferObject
	{
		///<summary>
		///Stock Id of the stock for editing in receive page
		///</summary>
		public Guid StockId { get; set; }

		///<summary>
		///Unique Code from the Stock belong
		///</summary>
		public string UniqueCode { get; set; }

		///<summary>
		///Unique Description from the Stock belong
		///</summary>
		public string StockDescription { get; set; }

		///<summary>
		///Manufacturer Name from the Stock belong
		///</summary>
		public string ManufacturerName { get; set; }

		///<summary>
		///Supplier Name from the Stock belong
		///</summary>
		public string SupplierName { get; set; }

		///<summary>
		///Quantity Required From this receive Edit
		///</summary>
		public int QuantityRequired { get; set; }

		///<summary>
		///Shelf Life of the item
		///</summary>
		public int? ShelfLife { get; set; }

		///<summary>
		///Production Date of the stock item
		///</summary>
		public DateTime? ProductionDate { get; set; }

		///<summary>
		///Expiry Date of the stock item
		///</summary>
		public DateTime? ExpiryDate { get; set; }

		///<summary>
		///Batch Reference of the stock item
		///</summary>
		public string BatchReference { get; set; }

	}
}
