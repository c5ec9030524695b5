namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// The members of SiteLocationModuleLicenceRequestViewModel that its view and callers use.
    /// </summary>
    public interface ISiteLocationModuleLicenceRequestViewModel
    {
    }
}
