/*
 * Shows the packs on one autoclave trolley load for the operator to confirm, and reports the
 * outcome through AutoclaveTrolleySelectedEvent. On each navigation the view clears its packs,
 * installs an empty placeholder load, sets the operator name and requests the load named by the id
 * parameter. The reply replaces the placeholder and rebuilds the PackViewModel wrappers. OK
 * publishes the loaded trolley and navigates back, but only when a load with a non-empty Id is
 * present, while Cancel publishes null. PackViewModel exposes one pack DTO's fields with change
 * notification and writes edits straight into that DTO.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;

using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Autoclave.Events;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    [Export(typeof(IConfirmAutoclaveTrolleyViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ConfirmAutoclaveTrolleyViewModel : NavigationAwareViewModel, IConfirmAutoclaveTrolleyViewModel
    {
        private String _operator;
        private readonly ObservableCollection<PackViewModel> _packs;
        private readonly ILookupsDataService _dataService;
        private DelegateCommand _okCommand;

        private String _title = "Confirm Trolley";
        
        /// <summary>
        /// Wraps one PackTrackingAutoclaveDTO for display; each setter writes to the DTO and raises
        /// a notification only when the value actually changes, so the DTO remains the only store
        /// of the pack's data.
        /// </summary>
        public class PackViewModel : NotificationObject
        {
            private readonly PackTrackingAutoclaveDTO _model;

            public PackViewModel(PackTrackingAutoclaveDTO model)
            {
                _model = model;
            }

            public PackTrackingAutoclaveDTO Model
            {
                get { return _model; }
            }
            
            /// <summary>
            /// Lot is backed by the DTO's LotNumber field.
            /// </summary>
            public Int32 Lot
            {
                get { return _model.LotNumber; }
                set
                {
                    if (_model.LotNumber != value)
                    {
                        _model.LotNumber = value;
                        RaisePropertyChanged(() => Lot);
                    }
                }
            }

            public String PackItemType
            {
                get { return _model.PackItemType; }
                set
                {
                    if (_model.PackItemType != value)
                    {
                        _model.PackItemType = value;
                        RaisePropertyChanged(() => PackItemType);
                    }
                }
            }

            public String UniqueCode
            {
                get { return _model.UniqueCode; }
                set
                {
                    if (_model.UniqueCode != value)
                    {
                        _model.UniqueCode = value;
                        RaisePropertyChanged(() => UniqueCode);
                    }
                }
            }

            public String UserCode
            {
                get { return _model.UserCode; }
                set
                {
                    if (_model.UserCode != value)
                    {
                        _model.UserCode = value;
                        RaisePropertyChanged(() => UserCode);
                    }
                }
            }

            public String GIAI
            {
                get { return _model.GIAI; }
                set
                {
                    if (_model.GIAI != value)
                    {
                        _model.GIAI = value;
                        RaisePropertyChanged(() => GIAI);
                    }
                }
            }

            public String Description
            {
                get { return _model.Description; }
                set
                {
                    if (_model.Description != value)
                    {
                        _model.Description = value;
                        RaisePropertyChanged(() => Description);
                    }
                }
            }

            public Int32 Quantity
            {
                get { return _model.Quantity; }
                set
                {
                    if (_model.Quantity != value)
                    {
                        _model.Quantity = value;
                        RaisePropertyChanged(() => Quantity);
                    }
                }
            }

            /// <summary>
            /// Read-only, and the only getter that guards against a null model, returning 0 in that
            /// case; the other properties read the model directly.
            /// </summary>
            public Int64 QtyOfInstruments
            {
                get
                {
                    if (_model == null)
                    {
                        return 0;
                    }
                    return _model.QtyOfInstruments;
                }
            }

            public DateTime? DateTimeLoaded
            {
                get { return _model.DateTimeLoaded; }
                set
                {
                    if (_model.DateTimeLoaded != value)
                    {
                        _model.DateTimeLoaded = value;
                        RaisePropertyChanged(() => DateTimeLoaded);
                    }
                }
            }

            /// <summary>
            /// PackProgramType is backed by the DTO's PackAutoclaveProgramType field.
            /// </summary>
            public String PackProgramType
            {
                get { return _model.PackAutoclaveProgramType; }
                set
                {
                    if (_model.PackAutoclaveProgramType != value)
                    {
                        _model.PackAutoclaveProgramType= value;
                        RaisePropertyChanged(() => PackProgramType);
                    }
                }
            }

            /// <summary>
            /// Equality and the hash code both delegate to the wrapped DTO, so two wrappers of
            /// equal DTOs compare equal and hash alike.
            /// </summary>
            public override bool Equals(Object obj)
            {
                if (obj is PackViewModel packViewModel)
                {
                    return _model.Equals(packViewModel._model);
                }
                return false;
            }

            public override int GetHashCode()
            {
                return _model.GetHashCode();
            }
        }

        [ImportingConstructor]
        public ConfirmAutoclaveTrolleyViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _packs = new ObservableCollection<PackViewModel>();
            // OK has no can-execute test; ConfirmAutoclaveTrolley ignores the click until a load
            // with a real Id is in place.
            _okCommand = new DelegateCommand(ConfirmAutoclaveTrolley);
        }

        /// <summary>
        /// Read from the authorization service on each access; no change notification is raised for
        /// it.
        /// </summary>
        public Boolean ShowProgramColumn => AuthorizationService.HasMachineProgramFunction;
        
        /// <summary>
        /// Holds an empty placeholder from navigation until the server reply replaces it, and this
        /// object is what OK publishes.
        /// </summary>
        public AutoclaveTrolleyLoadDTO AutoclaveTrolleyLoad { get; set; }
        
        public String Operator
        {
            get { return _operator; }
            set
            {
                if (_operator != value)
                {
                    _operator = value;
                    RaisePropertyChanged(() => Operator);
                }
            }
        }

        public String Title { get { return _title; } }

        public ObservableCollection<PackViewModel> Packs
        {
            get { return _packs; }
        }

        public DelegateCommand OkCommand
        {
            get { return _okCommand; }
        }

        /// <summary>
        /// Process Confirm Autoclave Trolley
        /// </summary>
        public void ConfirmAutoclaveTrolley()
        {
            // A click while the load is null or has an empty Id does nothing, which covers the
            // time before the reply arrives if the placeholder's Id is empty.
            if (AutoclaveTrolleyLoad != null && AutoclaveTrolleyLoad.Id != Guid.Empty)
            {
                EventAggregator.GetEvent<AutoclaveTrolleySelectedEvent>().Publish(AutoclaveTrolleyLoad);
                // Subscribers receive the confirmed load first, and the view then returns to the
                // previous one.
                GoBack();
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Initialise
            _packs.Clear();
            // The packs and the load are reset first, so data from a previous visit is neither
            // shown nor published while the new load is requested.
            AutoclaveTrolleyLoad = new AutoclaveTrolleyLoadDTO();
            base.OnNavigatedToView(navigationContext, callback);
            Operator = AuthorizationService.OperatorFullName;

            // Grab id, if possible
            var id = Guid.Parse(navigationContext.Parameters["id"]);
            // The id comes from the navigation parameter named id; Guid.Parse throws if it is not
            // a valid GUID, before any request is sent.
            GetAutoclaveTrolleyWithPacks(id);
        }

        /// <summary>
        /// Get Autoclave Trolley with packs
        /// </summary>
        /// <param name="id">Autoclave Trolley Id</param>
        protected void GetAutoclaveTrolleyWithPacks(Guid id)
        {
            // The request completes through a callback; until it runs, the placeholder load and
            // the empty pack list remain.
            DataService.DispatchRequest<GetAutoclaveTrolleyLoadRequest, AutoclaveTrolleyLoadResponse>(new GetAutoclaveTrolleyLoadRequest { EntityId = id }, response =>
            {
                // The whole load is replaced before the packs are rebuilt, because InitPacks reads
                // AutoclaveTrolleyLoad.
                AutoclaveTrolleyLoad = response.Entity;

                // Initialise packs
                InitPacks();
            });
        }

        /// <summary>
        /// Initialise packs
        /// </summary>
        private void InitPacks()
        {
            // Initialise packs
            _packs.Clear();
            // Packs is cleared again so a second reply does not append duplicates; each pack DTO
            // gets one wrapper, in the order the load lists them.
            foreach (var pack in AutoclaveTrolleyLoad.Packs)
            {
                _packs.Add(new PackViewModel(pack));
            }
        }

        protected override void OnCancelButtonSelected()
        {
            // Raise Fail event
            EventAggregator.GetEvent<AutoclaveTrolleySelectedEvent>().Publish(null);
            // Publishing null tells subscribers the confirmation was abandoned, and this happens
            // before the base cancel handling runs.
            base.OnCancelButtonSelected();
        }
    }
}
