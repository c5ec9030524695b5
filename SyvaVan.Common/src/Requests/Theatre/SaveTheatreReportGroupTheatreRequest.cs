/*
 * Custom request pairing one theatre report group id with a list of theatre group ids to save
 * against it; the list is null unless set.
 */
using SyvaVan.Common.TransferObjects.Theatre;
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SaveTheatreReportGroupTheatreRequest : CustomRequest
    {
        public Guid TheatreReportGroupId { get; set; }

        public IList<Guid> TheatreGroupIds { get; set; }
    }
}
