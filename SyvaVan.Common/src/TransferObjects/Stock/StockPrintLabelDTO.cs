using System;
using System.Collections.Generic;

using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{

	///<summary>
	///Transfer object for stock print label selection
	///</summary>
	public class StockPrintLabelDTO : TransferObject
	{
		///<summary>
		///Stock ids for selection
		///</summary>
		public IList<Guid> StockIds { get; set; }

		///<summary>
		///Selected Printer
		///</summary>
		public string SelectedPrinter { get; set; }

		///<summary>
		///Code to Print
		///</summary>
		public KeyValuePair<StockPrintCodeEnum,string> CodeToPrint { get; set; }

		///<summary>
		///No Of Copies
		///</summary>
		public int NoOfCopies { get; set; }
	}
}
