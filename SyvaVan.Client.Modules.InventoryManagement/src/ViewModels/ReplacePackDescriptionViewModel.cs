/*
 * Runs a find-and-replace of item descriptions across a list of packs handed over through the
 * popup region's context. The OK command starts a chain of checks. The first checks the length of
 * both strings, the next keeps only the selected items that contain the find text, the next keeps
 * only those that stay within 60 characters, and the last sends the request. Each check can stop
 * the chain, ask for confirmation, or pass straight on. Each stage narrows SelectedPackList before
 * the next stage reads it, so the order of the calls matters. Confirmation popups continue the
 * chain only through their callbacks.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// Exported under its interface. KeepAlive = false makes the region drop the instance when it
    /// is navigated away from, so each opening of the popup gets fresh state.
    /// </summary>
    [Export(typeof(IReplacePackDescriptionViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ReplacePackDescriptionViewModel : NavigationAwareViewModel, IReplacePackDescriptionViewModel
    {
        #region Declarations
        private readonly DelegateCommand _okCommand;
        private readonly InteractionRequest<Confirmation> _confirmVersioningRequest;
        private string _oldDescription;
        private string _newDescription;
        #endregion

        /// <summary>
        /// Holds the packs the replacement applies to. It is set from the popup region context on
        /// navigation and replaced with a narrower list after each filtering check, so Save sends
        /// only the packs that passed every check.
        /// </summary>
        private IList<PackReplaceDescriptionDTO> SelectedPackList
        {
            get;
            set;
        }

        [ImportingConstructor]
        public ReplacePackDescriptionViewModel()
        {
            // No can-execute predicate is given, so the button stays enabled and ExecuteOK applies
            // its own guard.
            _okCommand = new DelegateCommand(ExecuteOK);

            _confirmVersioningRequest = new InteractionRequest<Confirmation>();
        }

        #region IReplacePackDescriptionViewModel Members

        public ICommand OKCommand
        {
            get
            {
                return _okCommand;
            }
        }

        public string Title
        {
            get
            {
                return "Quick Replace Item Description";
            }
        }

        public string OldDescription
        {
            get
            {
                return this._oldDescription;
            }
            set
            {
                // Notifies bindings only when the value actually differs; NewDescription follows
                // the same pattern.
                if (this._oldDescription != value)
                {
                    this._oldDescription = value;
                    this.RaisePropertyChanged(() => OldDescription);
                }
            }
        }

        public string NewDescription
        {
            get
            {
                return this._newDescription;
            }
            set
            {
                if (this._newDescription != value)
                {
                    this._newDescription = value;
                    this.RaisePropertyChanged(() => NewDescription);
                }
            }
        }

        #endregion



        private bool CanExecuteOk()
        {
            // Null or empty text on either side blocks the whole chain, but whitespace-only
            // strings pass this test.
            return !string.IsNullOrEmpty(OldDescription) && !string.IsNullOrEmpty(NewDescription);
        }

        #region Command handlers

        private void ExecuteOK()
        {
            if (!CanExecuteOk())
            {
                return;
            }
            CheckDescriptionLength();
        }

        private void CheckDescriptionLength()
        {
            // Both strings need at least 3 characters to skip the warning. For example, find "ab"
            // (2) with replace "Large" prompts, and only a confirmed answer continues to the next
            // check.
            if ((OldDescription.Length > 2) && (NewDescription.Length > 2))
            {
                //proceed to next check
                CheckSelectedPackHasDescription();
                return;
            }

            RaiseConfirmInteractionRequest("Replace Description", CheckDescriptionLengthMessage(), (confirmed) =>
            {
                if (confirmed)
                {
                    CheckSelectedPackHasDescription();
                }
            });
        }

        private string CheckDescriptionLengthMessage()
        {
            string message = "";
            // Adds one line for each string that is too short, then the question. With both
            // strings at 2 characters, the message contains both lines.
            if (OldDescription.Length <= 2)
            {
                message += "Find description is less than 3 characters." + Environment.NewLine;
            }

            if (NewDescription.Length <= 2)
            {
                message += "Replace with description is less than 3 characters." + Environment.NewLine;
            }

            message += Environment.NewLine + "Are you sure you wish to replace the selected description? " + Environment.NewLine;

            return message;
        }

        private void CheckSelectedPackHasDescription()
        {
            //check if the pack contain the find description, if not then prompt a warning
            IList<PackReplaceDescriptionDTO> PackContainingStockList = new List<PackReplaceDescriptionDTO>();
            IList<PackReplaceDescriptionDTO> nonApplicablePackList = new List<PackReplaceDescriptionDTO>();
            // Matching is a case-insensitive substring test against the trimmed find text, so
            // "box" matches "Gift BOX 12". The two FindAll calls split the selection into matching
            // and non-matching packs, with no pack in both.
            PackContainingStockList = SelectedPackList.ToList().FindAll(p => p.Description.IndexOf(OldDescription.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
            nonApplicablePackList = SelectedPackList.ToList().FindAll(p => p.Description.IndexOf(OldDescription.Trim(), StringComparison.OrdinalIgnoreCase) < 0);

            // If nothing matches, the chain ends with a notice. If everything matches, it goes
            // straight on. A mixed selection asks before dropping the packs that do not match.
            if (PackContainingStockList.Count == 0)
            {
                RaiseNotificationRequest("Replace Description", string.Format("None of the selected Items contain {0} in the description", OldDescription));
            }
            else if (nonApplicablePackList.Count == 0)
            {
                // Narrowing the list here makes the length check and Save see only matching packs.
                SelectedPackList = PackContainingStockList;
                CheckNewDescriptionLength();
            }
            else
            {
                string message;
                // Uses plural or singular wording depending on how many packs are dropped.
                if (nonApplicablePackList.Count > 1)
                {
                    message = string.Format("{0} Items do not contain {1} in the description", nonApplicablePackList.Count, OldDescription);
                }
                else
                {
                    message = string.Format("1 Item does not contain {0} in the description", OldDescription);
                }
                message += Environment.NewLine + Environment.NewLine;
                message += "Do you wish to replace the description in the remaining Items?";

                RaiseConfirmInteractionRequest("Replace Description", message,
                    (confirm) =>
                    {
                        //if yes
                        if (confirm)
                        {
                            SelectedPackList = PackContainingStockList;
                            CheckNewDescriptionLength();
                        }
                    });
            }
        }

        private void CheckNewDescriptionLength()
        {
            //check if the new description will exceed 60 characters , if so then prompt a warning
            IList<PackReplaceDescriptionDTO> PackExceededDescriptionLength = new List<PackReplaceDescriptionDTO>();
            IList<PackReplaceDescriptionDTO> packValidList = new List<PackReplaceDescriptionDTO>();

            foreach (PackReplaceDescriptionDTO pack in SelectedPackList)
            {
                //check if the charater replaced will exceed 60 charater
                if (((pack.Description.Length - OldDescription.Length) + NewDescription.Length) > 60)
                {
                    PackExceededDescriptionLength.Add(pack);
                }
                else
                {
                    packValidList.Add(pack);
                }
            }

            // Follows the same three outcomes as the containment check: stop with a notice, save
            // at once, or ask before skipping the packs that are too long.
            if (packValidList.Count == 0)
            {
                RaiseNotificationRequest("Replace Description", string.Format("All Items will exceed the description character limit of 60 after replacement"));
            }
            else if (PackExceededDescriptionLength.Count == 0)
            {
                SelectedPackList = packValidList;
                Save();
            }
            else
            {
                string message;
                if (PackExceededDescriptionLength.Count > 1)
                {
                    message = string.Format("{0} Items will exceed the description charater limit of 60 after replacement", PackExceededDescriptionLength.Count);
                }
                else
                {
                    message = string.Format("1 Item will exceed the description charater limit of 60 after replacement", OldDescription);
                }

                message += Environment.NewLine + Environment.NewLine;
                message += "Do you wish to replace the description in the remaining Items?";

                message += Environment.NewLine + Environment.NewLine;

                // The popup lists at most 15 offending items so the dialog stays readable. listedCount
                // stops the loop after the 15th.
                if (PackExceededDescriptionLength.Count > 15)
                {
                    message += "First 15 Items listed:"; ;
                }
                else
                {
                    message += "Affected Items";
                }

                message += Environment.NewLine + Environment.NewLine;

                int listedCount = 0;
                foreach (PackReplaceDescriptionDTO p in PackExceededDescriptionLength)
                {
                    // Each listed line shows the code and current description of a pack that would
                    // be skipped.
                    message += p.UniqueCode + " - " + p.Description + Environment.NewLine;
                    listedCount++;
                    if (listedCount > 14)
                    {
                        break;
                    }
                }


                RaiseConfirmInteractionRequest("Replace Description", message,
                (confirm) =>
                {
                    //if yes
                    if (confirm)
                    {
                        // Only packs within the limit are saved; packs that exceed it keep their
                        // current description.
                        SelectedPackList = packValidList;
                        Save();
                    }
                });
            }
        }

        private void Save()
        {
            // Sends the trimmed find and replace text with the narrowed pack list. On response, it
            // publishes a PackFullDTO event with a null payload.
            DataService.DispatchRequest<ReplacePackDescriptionRequest, EmptyResponse>(new ReplacePackDescriptionRequest() { OldDescription = OldDescription.Trim(), NewDescription = NewDescription.Trim(), SelectedPacks = SelectedPackList },
                response =>
                {
                    EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<PackFullDTO>>().Publish(null);
                });
            // Navigation back runs right after the dispatch, without waiting for the response
            // callback.
            GoBackCommand.Execute(null);
        }

        #endregion

        #region Overridden Methods

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The caller supplies the selected packs as the PopupRegion context. If that context
            // is not an IList of these DTOs, the cast yields null.
            SelectedPackList = RegionManager.Regions["PopupRegion"].Context as IList<PackReplaceDescriptionDTO>;
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void InitViewData()
        {
            // Both fields start empty, which keeps CanExecuteOk false until the user fills in
            // both.
            OldDescription = string.Empty;
            NewDescription = string.Empty;
        }

        #endregion
        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return _confirmVersioningRequest; }
        }
    }
}
