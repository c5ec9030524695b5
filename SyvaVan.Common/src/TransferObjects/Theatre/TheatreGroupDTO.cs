/*
 * Base for theatre group DTOs: a name and an optional hospital id. The Full and Header variants
 * derive from it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public class TheatreGroupDTO : VersionedObject
    {
        public string Name { get; set; }
        public Guid? HospitalId { get; set; }
    }
}
