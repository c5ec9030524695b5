/*
 * Holds one image or document for a cycle as raw bytes, with its file type, name, note, and
 * no-image and resized flags.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common.Enums;
	
	public sealed class CycleImageDTO : TransferObject 
	{
		public ImageAndDocumentTypeEnum FileType { get; set; }

        public byte[] FileStream { get; set; }

        public string FileName { get; set; }

        public string Note { get; set; }

        public bool NoImage { get; set; }

        public bool IsResized { get; set; }
	}
}
