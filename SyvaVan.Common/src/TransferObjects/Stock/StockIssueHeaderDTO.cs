namespace SyvaVan.Common.TransferObjects.Stock
{
	/// <summary>
	/// Description of StockIssueHeaderDTO.
	/// </summary>
	public class StockIssueHeaderDTO : StockIssueDTO
	{
		

		/// <summary>Record version</summary>
		public int VersionNo { get; set; }
		
		/// <summary>Total Quantity</summary>
		public int TotalQuantity { get; set; }

		/// <summary>Status Description</summary>
		public string StatusDescription { get; set; }
	}
}
