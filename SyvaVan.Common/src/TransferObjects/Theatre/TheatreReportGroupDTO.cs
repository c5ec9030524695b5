/*
 * Base for report group DTOs, holding only a name. The Full and Header variants derive from it.
 */
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public class TheatreReportGroupDTO : VersionedObject
    {
        public string Name { get; set; }
    }
}
