namespace SyvaVan.Common.TransferObjects.Stock
{
	///<summary>
	///A definition of an stock supplier
	///</summary>
	public abstract class StockSupplierDTO : ActivatableObject
	{
		///<summary>
		///Stock supplier description
		///</summary>
		public string Description { get; set; }

		///<summary>
		///Code to determine the CORE LW question
		///</summary>
		public string CoreCode { get; set; }
	}
}
