namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    /// <summary>
    /// The autoclave notes offered on the extra-process screen (reloaded on return from note
    /// management).
    /// </summary>
    public partial class AutoclaveExtraProcessViewModel
    {
        private void InitAutoclaveNoteLookUp()
        {
            AddAsyncInitAction(callback => _lookupDataService.GetAllAutoclaveNotes(callback, false), LoadAutoclaveNotes);
        }
    }
}
