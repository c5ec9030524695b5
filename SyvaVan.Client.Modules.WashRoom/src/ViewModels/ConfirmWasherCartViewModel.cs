/*
 * Lets the user confirm a washer cart load, and reports the outcome to whichever screen subscribes
 * to WasherCartSelectedEvent. On navigation it clears any previous state and reads the "id" and
 * "WasherId" parameters. It then asynchronously fetches the cart load, wraps each pack in a
 * PackViewModel, and asks the server to validate the pack detail ids against that washer. The OK
 * command stays disabled until that validation reply arrives. Confirming publishes the load if
 * every pack is valid and null otherwise, then goes back; cancelling publishes null.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.WashRoom.Events;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// KeepAlive = false lets Prism remove this view from its region on navigating away instead of
    /// keeping it for reuse.
    /// </summary>
    [Export(typeof(IConfirmWasherCartViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ConfirmWasherCartViewModel : NavigationAwareViewModel, IConfirmWasherCartViewModel
    {
        /// <summary>
        /// Readonly so the bound collection reference never changes; it is cleared and refilled
        /// rather than replaced.
        /// </summary>
        private readonly ObservableCollection<PackViewModel> _packs;
        private readonly ILookupsDataService _dataService;
        private string _title = "Confirm Cart";

        /// <summary>
        /// Taken from the "WasherId" navigation parameter and sent with the validation request, so
        /// validity is judged for that washer.
        /// </summary>
        private Guid _washerId;

        [ImportingConstructor]
        public ConfirmWasherCartViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _packs = new ObservableCollection<PackViewModel>();
            // Passing CanConfirmWasherCart as the can-execute check keeps OK disabled until
            // _validationCompleted is set.
            _okCommand = new DelegateCommand(ConfirmWasherCart, CanConfirmWasherCart);
        }
        public bool ShowProgramColumn
        {
            get
            {
                return AuthorizationService.HasMachineProgramFunction;
            }
        }

        /// <summary>
        /// Set to a new empty DTO on navigation and later replaced by the server's load;
        /// ConfirmWasherCart reads it.
        /// </summary>
        public WasherCartLoadDTO WasherCartLoad { get; set; }
        private string _operator;
        public string Operator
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
        public string Title
        {
            get { return _title; }
        }
        public ObservableCollection<PackViewModel> Packs
        {
            get { return _packs; }
        }

        private DelegateCommand _okCommand;

        public DelegateCommand OkCommand
        {
            get
            {
                return _okCommand;
            }
        }

        /// <summary>
        /// Reset to false on every navigation and set to true only in the validation callback, so
        /// OK cannot be pressed while loading or validating.
        /// </summary>
        private bool _validationCompleted = false;
        public bool CanConfirmWasherCart()
        {
            return _validationCompleted;
        }

        public void ConfirmWasherCart()
        {
            // When the load is null or its Id is Guid.Empty, nothing is published and the view
            // stays open.
            if (WasherCartLoad != null && WasherCartLoad.Id != Guid.Empty)
            {

                // For example, if the server marks one of three packs invalid, this property is
                // false and null is published instead of the load.
                if (IsItemLoadValidationPassed)
                {
                    EventAggregator.GetEvent<WasherCartSelectedEvent>().Publish(WasherCartLoad);
                }
                else
                {
                    EventAggregator.GetEvent<WasherCartSelectedEvent>().Publish(null);
                }
                // Navigation back happens after publishing in both branches, so the subscriber
                // already has the result.
                GoBack();
            }
        }


        public bool IsItemLoadValidationPassed
        {
            get
            {
                // Checked first because All returns true on an empty sequence; without it a cart
                // with no packs would pass.
                if (Packs.Any())
                {
                    return Packs.All(p => p.IsValid);
                }
                return false;
            }
        }

        public override void OnNavigatedToView(Microsoft.Practices.Prism.Regions.NavigationContext navigationContext, Action callback)
        {
            // Reset before the new load arrives so the previous cart's packs and enabled OK button
            // do not show meanwhile.
            _packs.Clear();
            WasherCartLoad = new WasherCartLoadDTO();
            RaisePropertyChanged(() => IsItemLoadValidationPassed);
            _validationCompleted = false;
            _okCommand.RaiseCanExecuteChanged();

            base.OnNavigatedToView(navigationContext, callback);

            Operator = AuthorizationService.OperatorFullName;

            // Guid.Parse throws if the parameter is not a valid GUID.
            var washerCartId = Guid.Parse(navigationContext.Parameters["id"]);

            _washerId = Guid.Parse(navigationContext.Parameters["WasherId"]);

            // The load arrives later in a callback, so Packs is still empty when this method
            // returns.
            GetWasherCartWithPacks(washerCartId);

        }

        protected void GetWasherCartWithPacks(Guid washerCartId)
        {
            // The response handler replaces WasherCartLoad and then builds the pack list from it.
            DataService.DispatchRequest(new GetWasherCartLoadRequest() { EntityId = washerCartId },
                (WasherCartLoadResponse response) =>
                {
                    WasherCartLoad = response.Entity as WasherCartLoadDTO;
                    InitPacks();
                });
        }

        private void InitPacks()
        {
            // Cleared again so the pack list holds only the packs of the load just received.
            _packs.Clear();

            foreach (var pack in WasherCartLoad.Packs)
            {
                _packs.Add(new PackViewModel(pack));
            }
            // Validation runs only after the packs are built because the request is made of their
            // PackDetailIds.
            CheckItemLoadValidation();

        }

        private void CheckItemLoadValidation()
        {
            DataService.DispatchRequest(new ValidateWasherCartLoadRequest()
            {
                PackDetailIds = _packs.Select(x => x.Model.PackDetailId).ToList(),
                WasherId = _washerId
            },
            (ValidateWasherCartLoadResponse response) =>
            {
                // Packs start valid in their constructor, so only ids the server lists become
                // invalid; ids matching no pack are ignored.
                if (response.InvalidPackDetailIds != null && response.InvalidPackDetailIds.Any())
                {
                    foreach (var invalidPackDetailId in response.InvalidPackDetailIds)
                    {
                        var pack = _packs.FirstOrDefault(p => p.Model.PackDetailId == invalidPackDetailId);
                        if (pack != null)
                        {
                            pack.IsValid = false;
                        }
                    }

                }

                // The flag is set before RaiseCanExecuteChanged so the command re-queries and
                // finds it true.
                RaisePropertyChanged(() => IsItemLoadValidationPassed);
                _validationCompleted = true;
                _okCommand.RaiseCanExecuteChanged();

            }
            );
        }

        protected override void OnCancelButtonSelected()
        {
            // Publishing null tells the subscriber that no cart was chosen before the base cancel
            // handling runs.
            EventAggregator.GetEvent<WasherCartSelectedEvent>().Publish(null);
            base.OnCancelButtonSelected();
        }


        /// <summary>
        /// Wraps one pack DTO: setters write straight through to the model and raise change
        /// notifications only when the value differs. IsValid is held only in the wrapper, starts
        /// true, and is cleared by the validation callback.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly PackTrackingWasherDTO _model;
            private bool _isValid;

            public PackViewModel(PackTrackingWasherDTO model)
            {
                _model = model;
                _isValid = true;
            }

            public PackTrackingWasherDTO Model
            {
                get
                {
                    return _model;
                }
            }

            public string PackItemType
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

            public string UniqueCode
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

            public string UserCode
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

            public string GIAI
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

            public string Description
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

            public int Quantity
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
            public long QtyOfInstruments
            {
                get
                {
                    // Returns 0 when there is no model instead of dereferencing it.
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

            public bool IsValid
            {
                get
                {
                    return _isValid;
                }

                set
                {
                    // Unlike the other setters, this one raises the notification even when the
                    // value is unchanged.
                    _isValid = value;
                    RaisePropertyChanged(() => IsValid);
                }
            }

            public string PackProgramType
            {
                get { return _model.PackWasherProgramType; }
                set
                {
                    if (_model.PackWasherProgramType != value)
                    {
                        _model.PackWasherProgramType = value;
                        RaisePropertyChanged(() => PackProgramType);
                    }
                }

            }

            /// <summary>
            /// Two wrappers are equal when their models are equal, and GetHashCode delegates to the
            /// model to match.
            /// </summary>
            public override bool Equals(object obj)
            {
                PackViewModel other = obj as PackViewModel;
                if (other == null)
                    return false;

                return _model.Equals(other._model);
            }

            public override int GetHashCode()
            {
                return _model.GetHashCode();
            }


        }
    }
}
