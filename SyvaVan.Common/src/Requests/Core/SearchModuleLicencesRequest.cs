using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to search for a set of Module Licences
    /// </summary>
    public class SearchModuleLicencesRequest: SearchEntityRequest<ModuleLicenceFilterDTO>
    {
    }
}
