using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
	///<summary>
	///Transfer object which represents the contacts of Quick Issue Locations
	///</summary>
	public class QuickIssueLocationDTO : TransferObject
	{
		///<summary>
		///Name of the From Location
		///</summary>
		public string FromLocation { get; set; }

		///<summary>
		///Name of the To Location
		///</summary>
		public string ToLocation { get; set; }

		///<summary>
		///The Id of the From location
		///</summary>
		public Guid? FromLocationId { get; set; }

		///<summary>
		///The Id of the To location
		///</summary>
		public Guid? ToLocationId { get; set; }
	}
}
