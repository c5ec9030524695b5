namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// The lookups of the unload screen: the washer notes, and the washer failure notes the
    /// operator picks the reason from when an item or the whole load fails.
    /// </summary>
    public sealed partial class WasherUnloadViewModel
    {
        private void InitWasherNoteLookUp()
        {
            AddAsyncInitAction(callback => _lookupDataService.GetAllWasherNotes(callback, false), OnWasherNotesLoaded);
        }

        private void RaiseTextRequestAndFailItem()
        {
            _lookupDataService.GetAllWasherFailureNotes(SelectItemFailReason, false);
        }

        private void RaiseTextRequestAndFailLoad()
        {
            _lookupDataService.GetAllWasherFailureNotes(SelectLoadFailReason, false);
        }
    }
}
