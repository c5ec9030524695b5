namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// The lookups of the fail chamber screen: the washer notes, and the washer failure notes the
    /// operator picks the failure reason from.
    /// </summary>
    public sealed partial class FailChamberViewModel
    {
        private void InitWasherNoteLookUp()
        {
            AddAsyncInitAction(callback => _lookupDataService.GetAllWasherNotes(callback, false), SetWasherNotes);
        }

        /// <summary>
        /// Loads the failure notes, then asks for the reason; the chosen reason fails the chamber.
        /// </summary>
        private void RaiseTextRequestAndFailChamber()
        {
            _lookupDataService.GetAllWasherFailureNotes(ConfirmFail, false);
        }
    }
}
