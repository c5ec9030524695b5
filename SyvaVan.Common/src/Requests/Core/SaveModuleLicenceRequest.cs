using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    ///     Contains request information for saving a ModuleLicence
    /// </summary>
    public class SaveModuleLicenceRequest : SaveEntityRequest<ModuleLicenceDTO>
    {
    }
}
