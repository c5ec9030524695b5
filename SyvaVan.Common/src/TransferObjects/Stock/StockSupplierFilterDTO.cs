namespace SyvaVan.Common.TransferObjects.Stock
{
	/// <summary>
	/// Search terms for suppliers.
	/// </summary>
	public sealed class StockSupplierFilterDTO : FilterTransferObject
	{
		/// <summary>
		/// Always true, so supplier lists built from this filter are always paged.
		/// </summary>
		public override bool IsPagingRequired
		{
			get { return true; }
		}

		public bool IncludeInactive { get; set; }

		public string Description { get; set; }

		///<summary>
		///Code to determine the CORE LW question
		///</summary>
		public string CoreCode { get; set; }

	}
}
