using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
	///<summary>
	///Lookup filter for supplier
	///</summary>
	public sealed class StockSupplierLookupFilterDTO : FilterTransferObject
	{
		public StockSupplierLookupFilterDTO() : base()
		{
		}

		/// <summary>
		/// Always true, so supplier lookups are always paged.
		/// </summary>
		public override bool IsPagingRequired
		{
			get { return true; }
		}

		///<summary>
		///search text
		///</summary>
		public string SearchText { get; set; }

		///<summary>
		///Include inactive supplier
		///</summary>
		public bool IncludeInactive { get; set; }
	}
}
