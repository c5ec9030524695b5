namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get a single ModuleLicence
    /// </summary>
    public class GetModuleLicenceRequest : GetEntityRequest 
    {
    }
}
