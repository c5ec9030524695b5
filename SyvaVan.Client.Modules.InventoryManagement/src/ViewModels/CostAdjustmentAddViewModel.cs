/*
 * Drives a popup form that applies a cost adjustment to the packs matched by a pack filter, which
 * it takes from the region context on navigation. The user picks fixed or percent mode and enters
 * an amount, and saving is allowed only when a mode is chosen and the amount is above zero. On
 * save, a versioning confirmation is raised first and its answers are copied into the model's pack
 * version record. Only then is the save request sent with the stored filter and mode. After the
 * reply, a pack update event is published and a popup reports how many items changed.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(ICostAdjustmentAddViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class CostAdjustmentAddViewModel : AddEditRecordViewModel<CostAdjustmentFullDTO>, ICostAdjustmentAddViewModel
    {
        /// <summary>
        /// Raised before each save so the user can record or decline a new pack version, and
        /// exposed to the view through ConfirmVersioningRequest.
        /// </summary>
        private readonly InteractionRequest<VersionConfirmation> 
            _confirmVersioningRequest;
        /// <summary>
        /// The mode flags live in the view model rather than the model and become AdjustmentType
        /// only at save time; if both flags are true, Fixed wins.
        /// </summary>
        private bool _isFixed;
        private bool _isPercent;
        /// <summary>
        /// Filter handed over by the management screen; it decides which packs the adjustment
        /// touches and is attached to the model at save time.
        /// </summary>
        private PackFilterDTO _packFilter;

        [ImportingConstructor]
        public CostAdjustmentAddViewModel()
        {
            this._confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
        }

        public bool IsMultiSite
        {
            get { return this.AuthorizationService.IsMultiSite; }
        }

        public float Adjustment
        {
            get
            {
                return Model.Adjustment;
            }
            set
            {
                if (Model.Adjustment != value)
                {
                    Model.Adjustment = value;
                    RaisePropertyChanged(() => Adjustment);
                }
            }
        }

        public bool IsFixed
        {
            get
            {
                return _isFixed;
            }
            set
            {
                if (_isFixed != value)
                {
                    _isFixed = value;
                    RaisePropertyChanged(() => IsFixed);
                }
            }
        }

        public bool IsPercent
        {
            get
            {
                return _isPercent;
            }
            set
            {
                if (_isPercent != value)
                {
                    _isPercent = value;
                    RaisePropertyChanged(() => IsPercent);
                }
            }
        }

        private void RaiseVersioningRequest(Action<bool> callback)
        {
            this._confirmVersioningRequest.Raise(
                new VersionConfirmation
                {
                    Title = "Version Information",
                    Content = new VersioningViewModel(
                        new PackFullDTO(), // Dummy PackFullDTO for VersioningViewModel
                        SettingService,
                        AuthorizationService)
                },
                confirmation =>
                {
                    // A cancelled dialog stops here without calling the callback, so no save
                    // request is sent.
                    if (!confirmation.IsCancelProcess)
                    {
                        // Confirming copies who requested and implemented the change, and why,
                        // into the pack version and flags a new version; declining clears the
                        // flag, but the callback still runs and the save still goes ahead.
                        if (confirmation.Confirmed)
                        {
                            var viewModel = confirmation.Content as VersioningViewModel;

                            Model.PackVersion.ChangeImplementedBy = viewModel.ChangeImplementedBy;
                            Model.PackVersion.ChangeReason = viewModel.ChangeReason;
                            Model.PackVersion.ChangeRequestedBy = viewModel.ChangeRequestedBy;
                            Model.PackVersion.IsNewVersionRequired = true;
                        }
                        else
                        {
                            Model.PackVersion.IsNewVersionRequired = false;
                        }

                        callback(confirmation.Confirmed);
                    }
                });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _packFilter = GetDataFromRegionContext<PackFilterDTO>();

            // The flags are set on the fields directly, so no change notices are raised, and each
            // opening starts with no mode chosen before the base navigation runs.
            _isFixed = false;
            _isPercent = false;

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Tray Cost Adjustment";
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Only adding is supported, so any attempt to open this view for editing throws.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// PackVersion must exist from the start because the versioning callback writes into it
        /// without creating it.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new CostAdjustmentFullDTO
            {
                PackVersion = new PackVersionChangeDTO
                {
                    IsNewVersionRequired = false
                }
            };
        }

        /// <summary>
        /// For example, IsPercent true with Adjustment 5 defers to the base checks, while
        /// Adjustment 0, a negative amount or no chosen mode returns false whatever the base would
        /// say.
        /// </summary>
        public override bool CanSave()
        {
            if (_isFixed || _isPercent)
            {
                if (Adjustment > 0) return base.CanSave();
            }

            return false;
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Save cost adjustment.
            return PermissionEnum.InventoryManagementCostAdjustmentSave;
        }

        protected override void DispatchSaveRequest(Action<CostAdjustmentFullDTO> onSaved)
        {
            this.RaiseVersioningRequest(newVersionRequired =>
            {
                // The filter and mode are applied inside the callback, after the dialog has been
                // confirmed or declined and just before the request is sent.
                this.Model.PackFilter = _packFilter;

                if (_isFixed)
                {
                    this.Model.AdjustmentType = CostAdjustmentTypeEnum.Fixed;
                }
                else
                {
                    this.Model.AdjustmentType = CostAdjustmentTypeEnum.Percent;
                }

                this.DataService.DispatchRequest(new SaveCostAdjustmentRequest
                {
                    Entity = this.Model,
                },
                (Action<CostAdjustmentResponse>)(response =>
                {
                    // The entity returned by the server, not the local model, is handed back to
                    // the save flow.
                    onSaved(response.Entity);
                }));
            });
        }

        /// <summary>
        /// Callback method which is called after the record has been saved.
        /// </summary>
        /// <param name="entity"></param>
        protected override void OnSaved(CostAdjustmentFullDTO entity)
        {
            base.OnSaved(entity);

            // Publish item cost updated event
            this.EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<PackFullDTO>>().Publish(null);

            // Raise request to display popup message.
            var message = entity.PacksUpdated.ToString() + " Items have had their Tray Cost updated";
            this.RaiseNotificationRequest("Items Updated", message);
        }

        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return this._confirmVersioningRequest; }
        }
    }
}
