namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Lets a supervisor override a set-checking result.
    /// </summary>
    public interface ISupervisorOverrideViewModel
    {
    }
}
