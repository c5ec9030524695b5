namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    /// <summary>
    /// The lookups the extra process screen offers: the autoclave extra process actions and the
    /// autoclave notes (reloaded on return from the note management popup).
    /// </summary>
    public partial class AutoclaveExtraProcessViewModel
    {
        protected override void InitViewData()
        {
            base.InitViewData();
            AddAsyncInitAction(callback => _lookupDataService.GetAllAutoclaveExtraProcessActions(callback, false), LoadExtraProcessActions);
            InitAutoclaveNoteLookUp();
        }

        private void InitAutoclaveNoteLookUp()
        {
            AddAsyncInitAction(callback => _lookupDataService.GetAllAutoclaveNotes(callback, false), LoadAutoclaveNotes);
        }
    }
}
