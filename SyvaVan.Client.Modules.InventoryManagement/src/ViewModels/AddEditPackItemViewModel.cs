/*
 * Backs the dialog that edits one pack item line, which is either a header or a detail row.
 * Editing starts in OnNavigateToViewForEditing, which sets Model from child.Clone(), sets display
 * flags by line type, and records the starting quantity and missing quantity. The property setters
 * write into Model and raise change events for the properties that depend on them. The GIAI
 * command asks the data service for the next free code. Saving may also dispatch sub-component
 * batch numbers; the saved entity is kept and published as a PackItemChangedEvent when the view
 * goes back.
 */
namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;

    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.Extensions;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Extensions;
    using SyvaVan.Common.Requests.Inventory;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Inventory;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.Validation.Inventory;
    using SyvaVan.Common.Validation.Inventory.CustomValidation;

    /// <summary>
    /// RegionMemberLifetime with KeepAlive false lets the Prism region drop this instance once it
    /// is navigated away from.
    /// </summary>
    [Export(typeof(IAddEditPackItemViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class AddEditPackItemViewModel : AddEditChildViewModel<PackItemDTO>,
                                                   IAddEditPackItemViewModel
    {
        private ObservableCollection<LookupHeaderDTO> _packItemHeaders;
        private ObservableCollection<StockSubComponentHeaderDTO> _subComponents;
        private readonly ILookupsDataService _lookupDataService;
        private readonly DelegateCommand _assignGIAICodeCommand;
        /// <summary>
        /// Quantity and missing quantity as they were when editing began; AdjustMissingQuantity
        /// measures later quantity changes against these.
        /// </summary>
        private long _originalQuantity;
        private long _originalMissing;
        private bool _hasSubComponents;
        /// <summary>
        /// Set by OnSaved and cleared by OnGoBack after being published, so it holds an entity only
        /// between a save and the next go-back.
        /// </summary>
        private PackItemDTO _packItem;

        [ImportingConstructor]
        public AddEditPackItemViewModel(IPackItemGIAICodeValidator packItemGIAICodeValidator,
            ILookupsDataService lookupDataService)
        {
            _lookupDataService = lookupDataService;

            // The command is only enabled while Model.GIAI is null or empty, so every path that
            // changes GIAI must call RaiseCanExecuteChanged.
            _assignGIAICodeCommand = new DelegateCommand(AssignGIAICode, CanAssignGIAICode);

            Validator = new PackItemValidator(packItemGIAICodeValidator);
        }

        public ICommand AssignGIAICodeCommand { get { return _assignGIAICodeCommand; } }

        public bool IsNew
        {
            get
            {
                // CreateDefaultModel sets Id to Guid.Empty, so only a model that has not come back
                // from a save counts as new.
                return Model.Id == Guid.Empty;
            }
        }

        public string StockDescription
        {
            get
            {
                return Model.StockDescription;
            }
        }

        public long Quantity
        {
            get { return Model.Quantity; }
            // GIAI and IsGIAIEnabled are raised as well because the view enables GIAI only while
            // quantity is above zero; the missing quantity is recomputed after Model.Quantity
            // already holds the new value.
            set
            {
                if (Model.Quantity != value)
                {
                    Model.Quantity = value;
                    RaisePropertyChanged(() => Quantity);
                    RaisePropertyChanged(() => GIAI);
                    RaisePropertyChanged(() => IsGIAIEnabled);
                    AdjustMissingQuantity();
                }
            }
        }

        public bool DisableQuantity
        {
            get
            {
                // A null IsBatchNumberRequired counts as not required, so quantity stays editable
                // unless sub-components exist or batch numbers are explicitly required.
                return HasSubComponents || (Model != null && IsBatchNumberRequired.HasValue
                && IsBatchNumberRequired.Value);
            }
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
            get { return Model.PackItemHeaderId; }
            set
            {
                if (Model.PackItemHeaderId != value)
                {
                    // Copies the Description of the matching header into StockDescription; with no
                    // match it is left unchanged, and with duplicate ids the last match wins.
                    foreach (var item in this._packItemHeaders)
                    {
                        if (item.Id == value)
                        {
                            Model.StockDescription = item.Description;
                        }
                    }

                    Model.PackItemHeaderId = value;
                    RaisePropertyChanged(() => PackItemHeaderId);
                }
            }
        }

        public string GIAI
        {
            get { return Model.GIAI; }
            set
            {
                if (Model.GIAI != value)
                {
                    // IsReadRequired depends on GIAI being non-empty, and the assign command
                    // depends on it being empty, so both are refreshed here.
                    Model.GIAI = value;
                    RaisePropertyChanged(() => GIAI);
                    RaisePropertyChanged(() => IsReadRequired);
                    _assignGIAICodeCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool? IsBatchNumberRequired
        {
            get { return Model.IsBatchNumberRequired; }
            set
            {
                if (Model.IsBatchNumberRequired != value)
                {
                    Model.IsBatchNumberRequired = value;
                    RaisePropertyChanged(() => IsBatchNumberRequired);
                    RaisePropertyChanged(() => IsReadRequired);
                    _assignGIAICodeCommand.RaiseCanExecuteChanged();
                    // Requiring a batch number forces a quantity of 1 through the Quantity setter,
                    // so its notifications run and the missing quantity is clamped; for example,
                    // an original missing quantity of 3 becomes 1.
                    if (Model.IsBatchNumberRequired.HasValue && Model.IsBatchNumberRequired.Value)
                    {
                       Quantity =1;
                    }
                    RaisePropertyChanged(() => DisableQuantity);
                }
            }
        }

        public bool IsGIAIEnabled
        {
            // Reads Model.Quantity directly; a quantity of 0 or less disables GIAI entry.
            get { return Model.Quantity > 0; }
        }

        public bool IsItem { get; set; }

        public bool IsHeader { get; set; }

        public bool ShowBatchNumber { get; set; }

        /// <summary>
        /// The value is always derived from GIAI; the setter ignores what it is given and only
        /// re-raises the change event.
        /// </summary>
        public bool IsReadRequired {
            get
            {
                return !string.IsNullOrEmpty(Model.GIAI);
            }
            set
            {
                RaisePropertyChanged(() => IsReadRequired);
            }
        }

        public bool HasSubComponents
        {
            get
            {
                return _hasSubComponents;
            }

            set
            {
                if (_hasSubComponents != value)
                {
                    _hasSubComponents = value;
                    RaisePropertyChanged(() => HasSubComponents);
                }
            }
        }

        public ObservableCollection<StockSubComponentHeaderDTO> SubComponentHeaders
        {
            get { return _subComponents; }
            set
            {
                if (_subComponents != value)
                {
                    _subComponents = value;
                    RaisePropertyChanged(() => SubComponentHeaders);
                }
            }
        }

        private bool CanAssignGIAICode()
        {
            return string.IsNullOrEmpty(Model.GIAI);
        }

        private void AssignGIAICode()
        {
            // Execute can be invoked without checking CanExecute first, so the guard is repeated
            // here.
            if(!CanAssignGIAICode()) 
            {
                throw new InvalidOperationException();
            }

            FindNextAvailableGIAICode();
        }

        private void FindNextAvailableGIAICode()
        {
            // The request is asynchronous; on success the returned code becomes the GIAI, and on
            // failure a notification is shown and GIAI stays empty.
            DataService.DispatchRequest<GetNextGIAICodeRequest, ScanCodeResponse>(
                new GetNextGIAICodeRequest(), response =>
                {
                    if(response.IsSuccess)
                    {
                        GIAICodeUpdate(response.ScanCode);
                    }
                    else
                    {
                        RaiseNotificationRequest(
                            "Unable to auto allocate GIAI Code",
                            "The System is not able to auto allocate a GIAI Code at this time");
                    }
                });
        }

        /// <summary>
        /// Writes Model.GIAI without the setter's equality check, so it raises the same three
        /// notifications itself.
        /// </summary>
        private void GIAICodeUpdate(string ScanCode)
        {
            Model.GIAI = ScanCode;
            RaisePropertyChanged(() => GIAI);
            RaisePropertyChanged(() => IsReadRequired);
            _assignGIAICodeCommand.RaiseCanExecuteChanged();
        }

        protected override void OnNavigateToViewForAdding()
        {
            // Adding is rejected outright; this view model is only reached through the editing
            // path.
            throw new InvalidOperationException();
        }

        protected override void CreateDefaultModel()
        {
            // Starts a model with Quantity 1 and an empty GIAI, which keeps the assign command
            // enabled.
            base.Model = new PackItemDTO 
            {
                Id=Guid.Empty,
                Quantity = 1,
                GIAI = string.Empty
            };
        }

        protected override void OnNavigateToViewForEditing(PackItemDTO child, Action callback)
        {            
            // Every setter writes into Model, not into child.
            Model = child.Clone() as PackItemDTO;
            
            if (Model.LineType == PackItemLineTypeEnum.Header)
            {
                IsItem = false;
                IsHeader = true;
                ShowBatchNumber = false;
                Title = "Header";

                // The header lookup loads asynchronously and may finish after the callback below
                // has run.
                InitItemHeaderLookUp();
            }

            else if (Model.LineType == PackItemLineTypeEnum.Detail)
            {
                IsItem = true;
                IsHeader = false;
                Title = "Item Content Details";

                HasSubComponents = Model.HasSubComponents;
                SubComponentHeaders = new ObservableCollection<StockSubComponentHeaderDTO>(Model.SubComponents);
                
                RaisePropertyChanged(() => HasSubComponents);
                RaisePropertyChanged(() => SubComponentHeaders);


                // A known value, true or false, shows the batch number field; null hides it.
                if (Model.IsBatchNumberRequired.HasValue)
                {
                    ShowBatchNumber = true;
                }
                else
                {
                    ShowBatchNumber = false;
                }
            }

            // IsItem, IsHeader and ShowBatchNumber are plain auto-properties, so their change
            // events are raised once here after all the flags are set.
            RaisePropertyChanged(() => IsItem);
            RaisePropertyChanged(() => IsHeader);
            RaisePropertyChanged(() => ShowBatchNumber);
            RaisePropertyChanged(() => DisableQuantity);
            _assignGIAICodeCommand.RaiseCanExecuteChanged();
            
     
            _originalQuantity = Model.Quantity;

            // A null missing quantity is treated as 0, which later turns off clamping in
            // AdjustMissingQuantity.
            if (Model.MissingQuantity.HasValue)
            {
                _originalMissing = Model.MissingQuantity.Value;
            }
            else
            {
                _originalMissing = 0;
            }

            // Runs last, so the caller sees a model whose flags and originals are already set.
            callback();
        }

        protected override void OnSaved(PackItemDTO entity)
        {
            // Only sent when there are sub-components and the list has entries; it sends
            // entity.SubComponents from the saved entity, and base.OnSaved runs without waiting
            // for the reply.
            if (HasSubComponents && SubComponentHeaders != null && SubComponentHeaders.Any())
            {

                DataService.DispatchRequest<SaveSubComponentBatchNumberRequest, EmptyResponse>(
                new SaveSubComponentBatchNumberRequest
                {
                    Entities = entity.SubComponents
                },
                response =>
                {
                    if (!response.IsSuccess)
                    {
                        RaiseNotificationRequest(
                            "Unable to save sub-component batch numbers",
                            "The System is not able to save the sub-component batch numbers at this time");
                    }
                });
            }

            _packItem = entity;
            base.OnSaved(entity);
        }
        protected override void OnGoBack(bool canContinue)
        {
            // Listeners get the entity from the last save, or null if no save happened since the
            // previous go-back.
            EventAggregator.GetEvent<PackItemChangedEvent>().Publish(_packItem);
            _packItem = null;
            base.OnGoBack(canContinue);
        }

        private void AdjustMissingQuantity()
        {
            // Missing can never exceed quantity: with an original missing quantity of 3, lowering
            // quantity to 2 gives missing 2, and raising it to 5 restores 3. An original of 0
            // always stays 0.
            if (_originalMissing > 0 && Model.Quantity < _originalMissing)
            {
                Model.MissingQuantity = Model.Quantity;
            }
            else
            {
                Model.MissingQuantity = _originalMissing;
            }
        }

        private void InitItemHeaderLookUp()
        {
            _lookupDataService.GetAllPackItemHeaders(list => PackItemHeaderLookupsLoaded(list.ToList()), false);
        }

        private void PackItemHeaderLookupsLoaded(IList<LookupHeaderDTO> list)
        {
            // Sorts headers by Description and assigns the field directly, bypassing the setter,
            // so no PackItemHeaders change is raised here.
            _packItemHeaders = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(h => h.Description).ToList());

            if (IsEditing)
            {
                // The change event for PackItemHeaders is only raised through this callback, so
                // outside editing mode the view is not notified of the loaded list.
                _packItemHeaders.AddDtoIfNotInList(Model.PackItemHeaderId, () => RaisePropertyChanged(() => PackItemHeaders));
            }
        }
    }
}
