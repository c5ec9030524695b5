using System;
using System.ComponentModel.DataAnnotations;
using SyvaVan.Common.Resources;
using Validation;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    /// <summary>
    /// Named theatre group, optionally tied to a hospital.
    /// </summary>
    public class TheatreGroupDTO : VersionedObject
    {
        public string Name { get; set; }
        public Guid? HospitalId { get; set; }
    }
}
