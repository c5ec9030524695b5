/*
 * Returns a scanned code together with the Guid, ScanValueTypeEnum type, unique code and
 * description of its entity.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System;

    using SyvaVan.Common.Enums;
    public sealed class ScanCodeResponse : CustomResponse
    {
        public string ScanCode { get; set; }

        public Guid EntityId { get; set; }

        public ScanValueTypeEnum ScanType { get; set; }

        public string EntityUniqueCode { get; set; }

        public string EntityDescription { get; set; }
    }
}
