using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to release a module licence
    /// </summary>
    public class ReleaseModuleLicenceRequest : CustomRequest
    {
    }
}
