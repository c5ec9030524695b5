/*
 * Builds the unload screen's note lookup and a two-step dialog chain for failing items. The first
 * prompt picks where failed items return to. The autoclave failure notes are then fetched and
 * offered as a list. The chosen reason and return option go to FailItemReason or FailAllReason.
 * Each step runs inside the previous step's callback, so cancelling either prompt stops the chain
 * before anything is failed.
 */
using System.Linq;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    /// <summary>
    /// The lookups of the unload screen: the autoclave notes, and, when an item or the whole load
    /// fails, where the failed items go back to and the failure reason (from the autoclave failure
    /// notes).
    /// </summary>
    public partial class AutoclaveUnloadViewModel
    {
        private void InitAutoclaveNoteLookUp()
        {
            AddAsyncInitAction(callback => _lookupDataService.GetAllAutoclaveNotes(callback, false), OnSelectedNoteValuesReceived);
        }

        /// <summary>
        /// failType is "Item" (the selected pack) or "All" (the whole load).
        /// </summary>
        private void RaiseFailReturnSelectionRequest(string failType)
        {
            var options = new OptionsViewModel { UserPrompt = "Return failed items to" };
            // Autoclave is pre-ticked as the return destination.
            options.QuickOptions.Add(new OptionViewModel { EnumName = "ToAutoclave", Text = "Autoclave", IsChecked = true });
            options.QuickOptions.Add(new OptionViewModel { EnumName = "ToPacking", Text = "Packing" });
            options.QuickOptions.Add(new OptionViewModel { EnumName = "ToWashArea", Text = "Wash Area" });

            RaiseQuickOptionRequest("Fail " + failType, options, (confirmed, content) =>
            {
                // Cancelling, or confirming with no option chosen, ends here without fetching the
                // failure notes.
                if (!confirmed || content.SelectedQuickOption == null)
                {
                    return;
                }

                // The notes are fetched only after the return option is confirmed. The same list
                // fills the prompt and later turns the chosen Id back into its text.
                _lookupDataService.GetAllAutoclaveFailureNotes(list =>
                    RaiseQuickListRequest("Autoclave Failure Reason",
                        new QuickListDTO { UserPrompt = "Failure Reason", ValueList = list },
                        (reasonConfirmed, response) =>
                        {
                            if (!reasonConfirmed)
                            {
                                return;
                            }

                            // When no listed note matches SelectedValue, the fixed fallback text
                            // is used, so confirming without a pick still fails the items.
                            string reason = list.Where(item => item.Id == response.SelectedValue)
                                                .Select(item => item.Description)
                                                .FirstOrDefault() ?? "No fail reason selected";

                            // Any failType other than "Item" fails the whole load.
                            if (failType == "Item")
                            {
                                FailItemReason(content.SelectedQuickOption, reason);
                            }
                            else
                            {
                                FailAllReason(content.SelectedQuickOption, reason);
                            }
                        }), false);
            });
        }
    }
}
