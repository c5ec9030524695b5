using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = 24)]
    public sealed class GetPackSkillLookupListRequest : GetLookupListRequest
    {
        /// <summary>
        /// The class name says Skill, but the enum value is PackSkillLevel.
        /// </summary>
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.PackSkillLevel; } }
    }
}
