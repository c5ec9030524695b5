/*
 * Carries one stock item's image record: its naming, note, creation and update dates, default
 * flag, the raw image bytes and whether those bytes were resized.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
	public sealed class StockImageDTO : TransferObject
	{
		public Guid StockId { get; set; }

		public string ImageName { get; set; }
		public string ImageType { get; set; }
		public string ImageNote { get; set; }
		
		public DateTime LastUpdateDate { get; set; }
		
		public string OriginalImageName { get; set; }
		public DateTime CreationDate { get; set; }
		public bool IsDefault { get; set; }
		public byte[] ImageStream { get; set; }
		public bool IsResized { get; set; }
	}
}
