namespace SyvaVan.Common.TransferObjects.Stock
{
	///<summary>
	///Lookup filter for manufacturer
	///</summary>
	public sealed class StockManufacturerLookupFilterDTO : FilterTransferObject
	{
		public StockManufacturerLookupFilterDTO() : base()
		{
		}

		/// <summary>
		/// Always true, so manufacturer lookups are always paged.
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
		///Include inactive manufacturer
		///</summary>
		public bool IncludeInactive { get; set; }
	}
}
