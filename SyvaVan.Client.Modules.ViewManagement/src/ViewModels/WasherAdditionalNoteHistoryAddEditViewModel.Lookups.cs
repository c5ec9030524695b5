namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The note lookup of the additional washer note screen: the active washer notes.
    /// </summary>
    public partial class WasherAdditionalNoteHistoryAddEditViewModel
    {
        private void InitWasherNoteLookUp()
        {
            _lookupDataService.GetAllWasherNotes(OnWasherNotesLoaded, false);
        }
    }
}
