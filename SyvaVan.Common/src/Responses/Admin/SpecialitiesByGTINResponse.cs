/*
 * Response carrying PackSpecialities, a list of strings that stays null until it is assigned.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class SpecialitiesByGTINResponse : CustomResponse
    {
        public List<string> PackSpecialities { get; set; }  
    }
}
