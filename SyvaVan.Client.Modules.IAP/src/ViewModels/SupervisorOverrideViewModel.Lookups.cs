namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// The pack override reasons the supervisor picks from.
    /// </summary>
    public sealed partial class SupervisorOverrideViewModel
    {
        private void GetAllSupervisorOverridePackReason()
        {
            _dataService.GetAllSupervisorOverrideReasonForPack(fr, false);
        }
    }
}
