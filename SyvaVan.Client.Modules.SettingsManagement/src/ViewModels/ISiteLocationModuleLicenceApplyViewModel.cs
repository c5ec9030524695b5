namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// The members of SiteLocationModuleLicenceApplyViewModel that its view and callers use.
    /// </summary>
    public interface ISiteLocationModuleLicenceApplyViewModel
    {
    }
}
