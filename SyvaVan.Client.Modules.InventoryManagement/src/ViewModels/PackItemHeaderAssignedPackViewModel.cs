/*
 * Lists the item lines linked to one pack item header at the user's default site. When opened for
 * removal or replacement, it lets the user send back either every listed item or only the selected
 * ones. Navigation values supply the header id, its label and the requested action, and each
 * search is pinned to that header, item lines, the default site and inactive rows too. An action
 * sets a flag, navigates back and then publishes a PackItemHeaderPackUpdateDTO on the event
 * aggregator. Going back without having published sends null on the same event instead.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.ViewModels;

using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IPackItemHeaderAssignedPackViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
    public class PackItemHeaderAssignedPackViewModel : SearchResultsViewModel<PackItemFilterDTO, PackItemHeaderDTO>, IPackItemHeaderAssignedPackViewModel
    {
        #region Fields

        /// <summary>
        /// Header whose lines are searched and echoed as Id in the published DTO; Guid.Empty when
        /// navigation supplies no id.
        /// </summary>
        private Guid _headerId;
        private string _headerDescription;
        private string _okButtonText;
        private string _allButtontext;
        private string _selectedButtonText;
        private bool _showActionButton;
        /// <summary>
        /// Raw navigation value; only the exact strings "Remove" and "Replace" turn on the action
        /// buttons.
        /// </summary>
        private string _fromFunction;
        /// <summary>
        /// True for Remove and false for Replace; the default branch leaves it unchanged, but the
        /// action buttons are hidden then.
        /// </summary>
        private bool _isRemove;
        /// <summary>
        /// Set by each action before GoBack so that OnGoBack does not also publish null; cleared on
        /// every navigation to the view.
        /// </summary>
        bool _hasPublishedResult;

        readonly DelegateCommand _selectedPacksCommand;
        readonly DelegateCommand _allPacksCommand;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PackItemHeaderAssignedPackViewModel" /> class.
        /// </summary>
        [ImportingConstructor]
		public PackItemHeaderAssignedPackViewModel()
		{
            // Can-execute depends on the results, the selection and the remove/replace permission,
            // so both commands are re-evaluated in OnSelectedResultChanged.
            _selectedPacksCommand = new DelegateCommand(SelectedPacks, CanSelectedPacks);
            _allPacksCommand = new DelegateCommand(AllPacks, CanAllPacks);
		}

        #endregion

        #region Properties

        public ICommand AllPacksCommand
        {
            get { return _allPacksCommand; }
        }

        public ICommand SelectedPacksCommand
        {
            get { return _selectedPacksCommand; }
        }

        public override string Title
        {
            get { return "Items For This Site Assigned To Header"; }
        }

        public string HeaderDescription
        {
            get { return _headerDescription; }
            set
            {
                if (_headerDescription != value)
                {
                    _headerDescription = value;
                    RaisePropertyChanged(() => HeaderDescription);
                }
            }
        }

        public string OKButtonText
        {
            get { return _okButtonText; }
            set
            {
                if (_okButtonText != value)
                {
                    _okButtonText = value;
                    RaisePropertyChanged(() => OKButtonText);
                }
            }
        }

        public string AllButtonText
        {
            get { return _allButtontext; }
            set
            {
                if (_allButtontext != value)
                {
                    _allButtontext = value;
                    RaisePropertyChanged(() => AllButtonText);
                }
            }
        }

        public string SelectedButtonText
        {
            get { return _selectedButtonText; }
            set
            {
                if (_selectedButtonText != value)
                {
                    _selectedButtonText = value;
                    RaisePropertyChanged(() => SelectedButtonText);
                }
            }
        }

        public bool ShowActionButton
        {
            get { return _showActionButton; }
            set
            {
                if (_showActionButton != value)
                {
                    _showActionButton = value;
                    RaisePropertyChanged(() => ShowActionButton);
                }
            }
        }

        #endregion

        #region Command Functions

        private bool CanAllPacks()
        {
            // Results is null until a search has returned, so both the null check and the count
            // are needed.
            return Results != null && Results.Count() > 0 && AuthorizationService.HasPermission(PermissionEnum.CanRemoveOrReplaceItems);
        }

        private void AllPacks()
        {
            var publishData = new PackItemHeaderPackUpdateDTO { Id = _headerId, IsRemove = _isRemove, IsAllPacks = true };
            // Set before GoBack because OnGoBack reads it to decide whether to publish null.
            _hasPublishedResult = true;
            GoBack();
            EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderPackUpdateDTO>>().Publish(publishData);
        }

        private bool CanSelectedPacks()
        {
            return SelectedResults != null && SelectedResults.Count() > 0 && AuthorizationService.HasPermission(PermissionEnum.CanRemoveOrReplaceItems);
        }

        private void SelectedPacks()
        {
            // IsAllPacks false tells the receiver to use SelectedPackItemIds, which gets the Id of
            // each selected row; three selected rows give three ids.
            var publishData = new PackItemHeaderPackUpdateDTO { Id = _headerId, IsRemove = _isRemove, IsAllPacks = false, SelectedPackItemIds = new List<Guid>() };
            foreach (var result in SelectedResults)
            {
                publishData.SelectedPackItemIds.Add(result.Id);
            }
            _hasPublishedResult = true;
            GoBack();
            EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderPackUpdateDTO>>().Publish(publishData);
        }

        #endregion

        #region Overrides

        protected override void OnSelectedResultChanged()
        {
            // Both commands are refreshed here, including AllPacks, whose state depends on Results
            // rather than on the selection.
            _allPacksCommand.RaiseCanExecuteChanged();
            _selectedPacksCommand.RaiseCanExecuteChanged();
            base.OnSelectedResultChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackItemHeaderDTO>> callback)
        {
            // These filter fields are overwritten on every search, so user filter edits cannot
            // widen the search beyond this header, item lines and the default site.
            Filter.HeaderId = _headerId;
            Filter.LineType = PackItemLineTypeEnum.Item;
            Filter.OwnerSiteId = AuthorizationService.DefaultSiteLocationId;
            Filter.IncludeInActive = true;

            DataService.DispatchRequest<SearchPackItemLookUpRequest, PackItemSearchResponse>(
                new SearchPackItemLookUpRequest { EntityFilter = Filter },
                (response) =>
                {
                    callback(response);
                    // The callback runs first so the results are bound; an empty result then shows
                    // a notice and navigates back without publishing a result.
                    if (response.Entities.Count == 0)
                    {
                        RaiseNotificationRequest(HeaderDescription, "There are no Items linked to this Header at this site");
                        GoBack();
                    }
                });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
            // A missing id becomes Guid.Empty, and that value is then searched for and published.
            _headerId = GetIdFromContext(navigationContext) ?? Guid.Empty;
            HeaderDescription = GetValueFromContext("LabelName");
            _fromFunction = GetValueFromContext("FromFunction");
            
            // The match is case-sensitive; any other value, null included, gives a read-only view
            // with an OK button and no action buttons.
            switch (_fromFunction)
            {
                case "Remove":
                    OKButtonText = "Cancel";
                    AllButtonText = "Remove All";
                    SelectedButtonText = "Remove Selected";
                    ShowActionButton = true;
                    _isRemove = true;
                    break;
                case "Replace":
                    OKButtonText = "Cancel";
                    AllButtonText = "Replace All";
                    SelectedButtonText = "Replace Selected";
                    ShowActionButton = true;
                    _isRemove = false;
                    break;
                default:
                    OKButtonText = "OK";
                    AllButtonText = "All";
                    SelectedButtonText = "Selected";
                    ShowActionButton = false;
                    break;
            }
            // Reset before base navigation so a result published on an earlier visit does not
            // suppress the null notice now.
            _hasPublishedResult = false;
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnGoBack(bool canContinue)
        {
            // Base handling runs first, then null is published only when neither action has
            // already published a result.
            base.OnGoBack(canContinue);
            if (!_hasPublishedResult)
            {
                EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderPackUpdateDTO>>().Publish(null);
            }
        }

        #endregion
    }
}
