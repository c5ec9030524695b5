/*
 * Replaces one piece of text with another in the descriptions of a set of stock items handed over
 * through the popup region's context. OK starts a chain of checks, and each one may stop, warn and
 * ask, or pass straight on. The checks are, in order: both fields filled, both at least three
 * characters, which items contain the old text, and which would stay within 60 characters. Each
 * confirming step narrows SelectedStockList, so this shared list ends up holding only the items to
 * send. Save dispatches the request with the trimmed texts and then leaves the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// KeepAlive false lets Prism drop the instance from the region when it is navigated away from,
    /// so entered text is not carried into the next use.
    /// </summary>
    [Export(typeof(IReplaceStockDescriptionViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class ReplaceStockDescriptionViewModel : NavigationAwareViewModel, IReplaceStockDescriptionViewModel
    {
        readonly DelegateCommand _okCommand;
        string _oldDescription;
        string _newDescription;
        /// <summary>
        /// Starts as the popup context list and is replaced by each narrowing step; Save sends
        /// whatever it holds at that point.
        /// </summary>
        private IList<StockHeaderDTO> SelectedStockList { get; set; }

        [ImportingConstructor]
        public ReplaceStockDescriptionViewModel()
        {
            // No can-execute predicate is attached, so the button stays enabled and ExecuteOK does
            // the emptiness check itself.
            _okCommand = new DelegateCommand(ExecuteOK);
        }

        public ICommand OKCommand
        {
            get { return _okCommand; }
        }

        public string Title
        {
            get { return "Quick Replace Stock Description"; }
        }

        public string OldDescription
        {
            get { return _oldDescription; }
            set
            {
                if (_oldDescription == value) return;
                _oldDescription = value;
                RaisePropertyChanged(() => OldDescription);
            }
        }

        public string NewDescription
        {
            get { return _newDescription; }
            set
            {
                if (_newDescription == value) return;
                _newDescription = value;
                RaisePropertyChanged(() => NewDescription);
            }
        }

        private bool CanExecuteOk()
        {
            // Null and empty both fail; text made only of spaces passes this check.
            return !string.IsNullOrEmpty(OldDescription) && !string.IsNullOrEmpty(NewDescription);
        }

        private void ExecuteOK()
        {
            // Returns silently, with no message, when either field is empty.
            if (!CanExecuteOk()) return;
            CheckDescriptionLength();
        }

        private void CheckDescriptionLength()
        {
            // Length > 2 means at least three characters. With 'AB' as the find text the user is
            // asked to confirm, and only a yes continues to the containment check.
            if (OldDescription.Length > 2 && NewDescription.Length > 2)
            {
                CheckSelectedStockHasDescription();
            }
            else
            {
                RaiseConfirmInteractionRequest("Replace Description", CheckDescriptionLengthMessage(),
                    confirmed => { if (confirmed) CheckSelectedStockHasDescription(); });
            }
        }

        private string CheckDescriptionLengthMessage()
        {
            var message = "";
            // Adds one warning line per short field, then a blank line and the question; with both
            // fields short the message has two warning lines.
            if (OldDescription.Length <= 2) message = message + "Find description is less than 3 characters." + Environment.NewLine;
            if (NewDescription.Length <= 2) message = message + "Replace with description is less than 3 characters." + Environment.NewLine;
            message = message + Environment.NewLine;
            message = message + "Are you sure you wish to replace the selected description? " + Environment.NewLine;
            return message;
        }

        private void CheckSelectedStockHasDescription()
        {
            IList<StockHeaderDTO> StockContainingStockList = new List<StockHeaderDTO>();
            IList<StockHeaderDTO> StockNotContainingStockList = new List<StockHeaderDTO>();
            // Matching is case-insensitive on the trimmed find text, so ' box ' matches 'Large
            // BOX'. The two lists split the selection into items that contain the text and items
            // that do not.
            StockContainingStockList = SelectedStockList.ToList().FindAll(p => p.Description.IndexOf(OldDescription.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
            StockNotContainingStockList = SelectedStockList.ToList().FindAll(p => p.Description.IndexOf(OldDescription.Trim(), StringComparison.OrdinalIgnoreCase) < 0);
            
            // Nothing matches: tell the user and stop without saving.
            if (StockContainingStockList.Count == 0)
            {
                RaiseNotificationRequest("Replace Description", string.Format("None of the selected stock contain {0} in the description", OldDescription));
                return;
            }

            // If every item matches, continue with no question. Otherwise ask whether to go on
            // with only the matching items; a no ends the flow.
            if (StockNotContainingStockList.Count == 0)
            {
                SelectedStockList = StockContainingStockList;
                CheckNewDescriptionLength();
            }
            else
            {
                var Message = default(string);
                // Chooses plural or singular wording from the count of non-matching items.
                if (StockNotContainingStockList.Count > 1)
                    Message = string.Format("{0} stock items do not contain {1} in the description", StockNotContainingStockList.Count, OldDescription);
                else
                    Message = string.Format("1 stock item does not contain {0} in the description", OldDescription);
                
                Message = Message + Environment.NewLine + Environment.NewLine;
                Message = Message + "Do you wish to replace the description in the remaining stock items?";

                RaiseConfirmInteractionRequest("Replace Description", Message, c =>
                {
                    if (c)
                    {
                        SelectedStockList = StockContainingStockList;
                        CheckNewDescriptionLength();
                    }
                });            
            }
        }

        private void CheckNewDescriptionLength()
        {
            IList<StockHeaderDTO> StockInvalidList = new List<StockHeaderDTO>();
            IList<StockHeaderDTO> StockValidList = new List<StockHeaderDTO>();

            foreach (var s in SelectedStockList)
            {
                // The estimated length after replacement counts the old text once. For example, a
                // 58-character description with 'BOX' replaced by 'CARTON' gives 58 - 3 + 6 = 61,
                // which is over the 60 limit.
                var NewLength = (s.Description.Length - OldDescription.Length + NewDescription.Length);
                if (NewLength > 60)
                    StockInvalidList.Add(s);
                else
                    StockValidList.Add(s);
            }

            // Every item would exceed the limit: notify and stop.
            if (StockValidList.Count == 0)
            {
                RaiseNotificationRequest("Replace Description", string.Format("All selected stock items will exceed the description character limit of 60 after replacement"));
                return;
            }

            if (StockInvalidList.Count == 0)
            {
                SelectedStockList = StockValidList;
                Save();
            }
            else
            {
                var Message = default(string);
                if (StockInvalidList.Count > 1)
                    Message = string.Format("{0} stock items will exceed the description charater limit of 60 after replacement", StockInvalidList.Count);
                else
                    Message = string.Format("1 stock item will exceed the description charater limit of 60 after replacement", OldDescription);

                Message = Message + Environment.NewLine + Environment.NewLine;
                Message = Message + "Do you wish to replace the description in the remaining stock items?";

                Message = Message + Environment.NewLine + Environment.NewLine;
                // More than 15 over-limit items switches the heading to say that only the first 15
                // are listed.
                if (StockInvalidList.Count > 15)
                    Message = Message + "First 15 stock items listed:" + Environment.NewLine + Environment.NewLine;
                else
                    Message = Message + "Affected stock items" + Environment.NewLine + Environment.NewLine;

                // x counts the listed items, and the break after the 15th keeps the list to at
                // most 15 lines; 20 invalid items list 15.
                var x = 0;
                foreach (var s in StockInvalidList)
                {
                    Message = Message + s.UniqueCode + " - " + s.Description + Environment.NewLine;
                    x++;
                    if (x > 14) break;
                }

                RaiseConfirmInteractionRequest("Replace Description", Message, c =>
                {
                    if (c)
                    {
                        SelectedStockList = StockValidList;
                        Save();
                    }
                });
            }
        }

        private void Save()
        {
            // The texts are trimmed here as in the containment check, and the site sent is the
            // user's default site location.
            DataService.DispatchRequest<ReplaceStockDescriptionRequest, EmptyResponse>(new ReplaceStockDescriptionRequest
            {
                OldDescription = OldDescription.Trim(),
                NewDescription = NewDescription.Trim(),
                SelectedStocks = SelectedStockList,
                CurrentSiteId = AuthorizationService.DefaultSiteLocationId
            }, response =>
            {
                // On response, publishes the string event with a null payload, which notifies
                // subscribers of that event type.
                EventAggregator.GetEvent<CompositePresentationEvent<string>>().Publish(null);
            });
            // Called after DispatchRequest returns and outside the response callback, so leaving
            // the view does not wait for the reply.
            GoBackCommand.Execute(null);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The caller places the selected stock in the PopupRegion's context; the 'as' cast
            // gives null when it holds anything other than a List<StockHeaderDTO>.
            SelectedStockList = RegionManager.Regions["PopupRegion"].Context as List<StockHeaderDTO>;
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void InitViewData()
        {
            // Both fields start empty, so OK does nothing until the user has typed into both.
            OldDescription = string.Empty;
            NewDescription = string.Empty;
        }
    }
}
