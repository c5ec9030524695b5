namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// The washer notes offered on the load screen (reloaded on return from note management).
    /// </summary>
    public sealed partial class WasherLoadViewModel
    {
        private void InitWasherNoteLookUp()
        {
            AddAsyncInitAction(callback => _lookupDataService.GetAllWasherNotes(callback, false), OnWasherNotesLoaded);
        }
    }
}
