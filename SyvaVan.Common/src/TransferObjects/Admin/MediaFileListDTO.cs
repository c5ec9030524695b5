/*
 * Wraps a list of media files for transfer as one object.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common;
	
	public class MediaFileListDTO : TransferObject	{
        public List<MediaFileDTO> MediaFiles { get; set; }
	}
}
