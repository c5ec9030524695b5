namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    /// <summary>
    /// The lookups the extra process screen offers: the cabinet extra process actions and the
    /// cabinet notes (reloaded on return from the note management popup).
    /// </summary>
    public partial class StorageCabinetExtraProcessViewModel
    {
        protected override void InitViewData()
        {
            base.InitViewData();
            AddAsyncInitAction(callback => _lookupDataService.GetAllStorageCabinetExtraProcessActions(callback, false), PopulateExtraProcesses);
            InitStorageCabinetNoteLookUp();
        }

        private void InitStorageCabinetNoteLookUp()
        {
            AddAsyncInitAction(callback => _lookupDataService.GetAllStorageCabinetNotes(callback, false), PopulateStorageCabinetNotes);
        }
    }
}
