/*
 * Lets the user find a pack by quick-find text and hands the chosen one to the lock comment
 * screen. FromFunction is read on each navigation and decides both the title and whether the next
 * screen is editable. QuickFind gates the search command and SelectedResult gates the select
 * command; each setter re-raises CanExecuteChanged so the buttons follow. Results are replaced
 * only on a successful reply, so a failed search leaves the previous list showing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.LocateRecord.ViewModels
{
    /// <summary>
    /// Opened as "LockSearchResultView" from the cross-module menu with FromFunction Lock, Unlock
    /// (after an operator scan) or ViewLock. A quick find sends LocatePackRequest; the chosen pack
    /// goes on to "LockUnlockPackCommentView", editable for Lock and Unlock, read-only for ViewLock.
    /// </summary>
    [Export(typeof(ILockSearchResultViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class LockSearchResultViewModel : NavigationAwareViewModel, ILockSearchResultViewModel
    {
        private readonly DelegateCommand _searchCommand;
        private readonly DelegateCommand _selectCommand;
        private string _quickFind;
        private IList<LocatePackResultDTO> _results = new List<LocatePackResultDTO>();
        private LocatePackResultDTO _selectedResult;

        /// <summary>
        /// Imports nothing; it only wires each command to its can-execute check.
        /// </summary>
        [ImportingConstructor]
        public LockSearchResultViewModel()
        {
            _searchCommand = new DelegateCommand(Search, CanSearch);
            _selectCommand = new DelegateCommand(Select, CanSelect);
        }

        public string FromFunction { get; private set; }

        public string Title
        {
            // ViewLock gets its own title, and any other value is used as a prefix: Lock gives
            // "Lock Packs", and a null FromFunction gives " Packs".
            get { return FromFunction == "ViewLock" ? "View Locked Packs" : FromFunction + " Packs"; }
        }

        public string QuickFind
        {
            get { return _quickFind; }
            set
            {
                _quickFind = value;
                RaisePropertyChanged(() => QuickFind);
                // Re-evaluates CanSearch so the search button enables as soon as the text is not
                // blank.
                _searchCommand.RaiseCanExecuteChanged();
            }
        }

        public IList<LocatePackResultDTO> Results
        {
            get { return _results; }
            private set
            {
                _results = value;
                RaisePropertyChanged(() => Results);
            }
        }

        public LocatePackResultDTO SelectedResult
        {
            get { return _selectedResult; }
            set
            {
                _selectedResult = value;
                RaisePropertyChanged(() => SelectedResult);
                // Lets the select button follow the selection; CanSelect also needs the result to
                // carry a pack.
                _selectCommand.RaiseCanExecuteChanged();
            }
        }

        public ICommand SearchCommand { get { return _searchCommand; } }

        public ICommand SelectCommand { get { return _selectCommand; } }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            FromFunction = GetValueFromContext("FromFunction");
            // Title is computed from FromFunction and has no setter of its own, so its change is
            // raised here by hand.
            RaisePropertyChanged(() => Title);

            base.OnNavigatedToView(navigationContext, callback);
        }

        private bool CanSearch()
        {
            return !string.IsNullOrWhiteSpace(QuickFind);
        }

        private void Search()
        {
            // Blank or whitespace text returns here before any request is sent.
            if (!CanSearch())
            {
                return;
            }

            DataService.DispatchRequest<LocatePackRequest, PackLocateResponse>(
                new LocatePackRequest { EntityFilter = new LocatePackFilterDTO { QuickFind = QuickFind } },
                response =>
                {
                    // A null Entities list becomes an empty one, so Results is never set to null.
                    if (response.IsSuccess)
                    {
                        Results = response.Entities ?? new List<LocatePackResultDTO>();
                    }
                });
        }

        private bool CanSelect()
        {
            // A result without a pack has nothing to copy into the lock DTO, so it cannot be
            // selected.
            return SelectedResult != null && SelectedResult.pack != null;
        }

        private void Select()
        {
            if (!CanSelect())
            {
                return;
            }

            // Only some fields are copied; LockReasonId, UserCode, DefaultTransferPoint,
            // LastOperator and LastScanned stay at their defaults in the DTO.
            var pack = SelectedResult.pack;
            var packs = new List<PackLockUnlockDTO>
            {
                new PackLockUnlockDTO
                {
                    Id = pack.Id,
                    IsLocked = pack.IsLocked,
                    Comment = pack.LockComment,
                    Description = pack.Description,
                    UniqueCode = pack.UniqueCode,
                    GIAI = pack.GIAI,
                    Lot = pack.Lot,
                    LockedBy = pack.LockedBy,
                    LockCreationDateTime = pack.LockCreationDateTime
                }
            };

            // ViewLock opens the comment screen read-only, while Lock and Unlock open it editable.
            // FromFunction is passed on as well, and the one-pack list travels in the region
            // context.
            var query = new UriQuery { { "IsEditing", FromFunction == "ViewLock" ? "false" : "true" }, { "FromFunction", FromFunction } };
            NavigateToView("PopupRegion", "LockUnlockPackCommentView", query, packs);
        }
    }
}
