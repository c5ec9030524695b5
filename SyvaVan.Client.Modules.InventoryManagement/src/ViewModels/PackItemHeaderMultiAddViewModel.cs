/*
 * Adds one chosen header, at a chosen position and optionally in bold, to a set of packs in a
 * single request. Navigation reads an optional preselected header from the context, and a
 * subscribed event supplies the pack ids. InitViewData then either fixes the header or loads the
 * header lookup, and it resets position and bold. Save is enabled once a header and a position are
 * set. Saving first shows a versioning dialog whose answers fill the shared _packVersionChange;
 * only after that is the request dispatched, a refresh event published and the view closed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IPackItemHeaderMultiAddViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackItemHeaderMultiAddViewModel : NavigationAwareViewModel, IPackItemHeaderMultiAddViewModel
    {
        #region private fields

        private PackVersionChangeDTO _packVersionChange;
        private List<Guid> _packIds;
        private ObservableCollection<LookupHeaderDTO> _packItemHeaders;
        private Guid? _packItemHeaderId;
        private bool _setAsBold;
        private ObservableCollection<PackHeaderPositionEnum> _headerPositions;
        private PackHeaderPositionEnum? _headerPosition;
        private DelegateCommand _saveCommand;
        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;
        private readonly ILookupsDataService _lookupDataService;
        private Guid? _preSelectedHeaderId;
        private string _preSelectedHeaderDescription;

        #endregion

        [ImportingConstructor]
        public PackItemHeaderMultiAddViewModel(ILookupsDataService lookupDataService)
        {
            _lookupDataService = lookupDataService;
            _confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
            // CanSave is re-evaluated only when RaiseCanExecuteChanged is called, which the
            // PackItemHeaderId and HeaderPosition setters do.
            _saveCommand = new DelegateCommand(SaveAndClose, CanSave);
        }

        #region properties

        #region view

        public string Title
        {
            get { return "Multi Add Header"; }
        }
        public ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        private bool CanSave()
        {
            // Both values must be set; the request in SaveHeaders reads them with .Value.
            return PackItemHeaderId.HasValue && HeaderPosition.HasValue;
        }

        private void SaveAndClose()
        {
            // GoBack runs only after the dialog is answered and the request dispatched; cancelling
            // the dialog leaves the view open.
            SaveHeaders(() => GoBack());
        }

        public bool IsHeaderPreSelected
        {
            // An empty Guid counts as no preselection, so an id parameter of Guid.Empty still
            // shows the header lookup list.
            get { return _preSelectedHeaderId.HasValue && _preSelectedHeaderId != Guid.Empty; }
        }

        public string PreSelectedHeaderDescription
        {
            get { return _preSelectedHeaderDescription; }
        }

        public ObservableCollection<LookupHeaderDTO> PackItemHeaders
        {
            get { return _packItemHeaders; }
            set
            {

                if (_packItemHeaders != value)
                {
                    _packItemHeaders = value;
                    RaisePropertyChanged(() => PackItemHeaders);
                }
            }
        }

        public Guid? PackItemHeaderId
        {
            get { return _packItemHeaderId; }
            set
            {
                if (_packItemHeaderId != value)
                {
                    _packItemHeaderId = value;
                    RaisePropertyChanged(() => PackItemHeaderId);
                    _saveCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool SetAsBold
        {
            get { return _setAsBold; }
            set
            {
                if (_setAsBold != value)
                {
                    _setAsBold = value;
                    RaisePropertyChanged(() => SetAsBold);
                }
            }
        }

        public ObservableCollection<PackHeaderPositionEnum> HeaderPositions
        {
            get { return _headerPositions; }
            set
            {
                if (_headerPositions != value)
                {
                    _headerPositions = value;
                    RaisePropertyChanged(() => HeaderPositions);
                }
            }
        }

        public PackHeaderPositionEnum? HeaderPosition
        {
            get { return _headerPosition; }
            set
            {
                if (_headerPosition != value)
                {
                    _headerPosition = value;
                    RaisePropertyChanged(() => HeaderPosition);
                    _saveCommand.RaiseCanExecuteChanged();
                }
            }
        }
       
        #endregion
        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return _confirmVersioningRequest; }
        }

        private void RaiseVersioningRequest(Action<bool> callback)
        {
            _confirmVersioningRequest
                .Raise(new VersionConfirmation
                {
                    Title = "Version Information",
                    Content = new VersioningViewModel(new PackFullDTO() { }, SettingService, AuthorizationService)
                }, confirmation =>
                {
                    // On cancel the callback is skipped, so nothing is saved and the view stays
                    // open.
                    if (!confirmation.IsCancelProcess)
                    {
                        // Confirming copies the dialog's change details into the pending version
                        // change and asks for a new version.
                        if (confirmation.Confirmed)
                        {
                            var vm = confirmation.Content as VersioningViewModel;
                            _packVersionChange.ChangeImplementedBy = vm.ChangeImplementedBy;
                            _packVersionChange.ChangeReason = vm.ChangeReason;
                            _packVersionChange.ChangeRequestedBy = vm.ChangeRequestedBy;
                            _packVersionChange.IsNewVersionRequired = true;
                        }
                        else
                            _packVersionChange.IsNewVersionRequired = false;

                        callback(confirmation.Confirmed);
                    }
                });
        }
        #endregion

        #region private methods

        private void SaveHeaders(Action callback)
        {
            // A fresh DTO per save keeps answers from an earlier dialog out of this request; the
            // dialog callback writes into it before the request is built.
            _packVersionChange = new PackVersionChangeDTO();
            RaiseVersioningRequest((bool newVersionRequired) =>
            {
                // PackIds comes from the list received through the event subscription and stays
                // null if no such event was received.
                var request = new SaveAddPackHeaderToPacksRequest
                {
                    PackIds = _packIds,
                    SetAsBold = SetAsBold,
                    PackItemHeaderId = PackItemHeaderId.Value,
                    HeaderPosition = HeaderPosition.Value,
                    VersionChangeInfo = _packVersionChange
                };
                DataService.DispatchRequest<SaveAddPackHeaderToPacksRequest, EmptyResponse>(request);

                //will update pack definition if displayed and need update
                EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);

                callback();
            });

        }

        #endregion

        #region overrides

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Preselection comes from the "id" and "HeaderDescription" navigation parameters; both
            // may be absent.
            _preSelectedHeaderId = GetIdFromContextParameter("id");
            _preSelectedHeaderDescription = GetValueFromContext("HeaderDescription");

            base.OnNavigatedToView(navigationContext, callback);

            // Pack ids arrive separately from navigation, via a published List<Guid> event.
            EventAggregator.GetEvent<CompositePresentationEvent<List<Guid>>>().Subscribe(GetPacksToAddHeaders);
        }

        protected override void InitViewData()
        {
            // IsHeaderPreSelected is computed from a field, so its change has to be announced by
            // hand.
            RaisePropertyChanged(() => IsHeaderPreSelected);

            if (IsHeaderPreSelected)
            {
                // With a preselected header the lookup is not loaded; the description is shown
                // instead of a picker.
                PackItemHeaderId = _preSelectedHeaderId;
                RaisePropertyChanged(() => PreSelectedHeaderDescription);
            }
            else
            {
                // Without a preselection the header list is loaded and the selection is cleared,
                // which keeps Save disabled.
                InitItemHeaderLookUp();
                PackItemHeaderId = null;
            }

            // Position and bold are reset on every initialization, so a position must always be
            // chosen again.
            InitItemHeaderPositionLookUp();
            HeaderPosition = null;
            SetAsBold = false;
        }

        private void GetPacksToAddHeaders(List<Guid> packIds)
        {
            _packIds = packIds;
        }

        private void InitItemHeaderLookUp()
        {
            // Headers are sorted by Description before being shown.
            _lookupDataService.GetAllPackItemHeaders((result) => PackItemHeaders =
                    new ObservableCollection<LookupHeaderDTO>(result.OrderBy(h => h.Description).ToList()),
                false);
        }

        private void InitItemHeaderPositionLookUp()
        {
            // The position choices are fixed to After and Before, in that order.
            HeaderPositions = new ObservableCollection<PackHeaderPositionEnum>(
                new List<PackHeaderPositionEnum> { PackHeaderPositionEnum.After, PackHeaderPositionEnum.Before });
        }

        #endregion
    }
}
