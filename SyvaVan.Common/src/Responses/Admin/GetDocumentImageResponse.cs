/*
 * Single-entity response carrying a MediaFileDTO, plus a list of Guids for other document images
 * that stays null unless set.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Admin;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class GetDocumentImageResponse : EntityResponse<MediaFileDTO>
    {
        public List<Guid> OtherDocumentImageIds { get; set; }
    }
}
