namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// The members of SiteLocationModuleLicenceValidateViewModel that its view and callers use.
    /// </summary>
    public interface ISiteLocationModuleLicenceValidateViewModel
    {
    }
}
