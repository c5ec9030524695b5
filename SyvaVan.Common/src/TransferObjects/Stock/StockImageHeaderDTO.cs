/*
 * Lists an image with its stock's code and description, its name, type, note, dates and default
 * flag, but without the image bytes or resized flag.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
	public sealed class StockImageHeaderDTO : TransferObject
	{
		public Guid StockId { get; set; }
		public string StockCode { get; set; }
		public string StockDescription { get; set; }

		public string ImageName { get; set; }
		public string ImageType { get; set; }
		public string ImageNote { get; set; }

		public DateTime LastUpdateDate { get; set; }

		public string OriginalImageName { get; set; }
		public DateTime CreationDate { get; set; }
		public bool IsDefault { get; set; }
	}
}
