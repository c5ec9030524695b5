/*
 * Backs the add and edit popup for a stock area location; MEF exports it and its region does not
 * keep it alive. Each bound property reads and writes one field of the Model DTO and raises change
 * notification only when the value differs. A new record starts from a default model with preset
 * level labels and charges, while an existing one is fetched by id before the supplied callback
 * runs. Navigation from a transfer point or theatre instead takes the model from the region
 * context. Saving dispatches a save request, invalidates the site settings entry and hands the
 * stored entity back.
 */
#region

using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.StockModuleManagement.Services;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Stock;
using SyvaVan.Common.Validation.Stock.CustomValidation;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.Enums;

#endregion

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    [Export(typeof(IStockAreaLocationAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockAreaLocationAddEditViewModel :
        AddEditRecordViewModel<StockAreaLocationFullDTO>,
        IStockAreaLocationAddEditViewModel
    {

        private readonly IStockModuleManagementDataService _dataService;
        #region Constructor

        [ImportingConstructor]
        public StockAreaLocationAddEditViewModel(IStockModuleManagementDataService dataService, IStockAreaLocationNameValidator stockSiteLocationNameValidator)
        {
            _dataService = dataService;
            // The validator is built here from the injected name validator, so its rules exist
            // before any model is bound or saved.
            Validator = new StockAreaLocationValidator(stockSiteLocationNameValidator);
        }
        #endregion

        #region TransferPoint Properties
        /// <summary>
        /// Like every property below, the getter reads straight from Model, so Model must be
        /// assigned before the view binds; the setter writes and raises change notification only
        /// when the new value differs from the stored one.
        /// </summary>
        public string LocationName
        {
            get { return Model.LocationName; }
            set
            {
                if (Model.LocationName != value)
                {
                    Model.LocationName = value;
                    RaisePropertyChanged(() => LocationName);
                }
            }
        }

        public String Level1Label
        {
            get
            {
                return Model.Level1Label;
            }
            set
            {
                if (Model.Level1Label != value)
                {
                    Model.Level1Label = value;
                    RaisePropertyChanged(() => Level1Label);
                }
            }
        }

        public String Level2Label
        {
            get
            {
                return Model.Level2Label;
            }
            set
            {
                if (Model.Level2Label != value)
                {
                    Model.Level2Label = value;
                    RaisePropertyChanged(() => Level2Label);
                }
            }
        }

        public String Level3Label
        {
            get
            {
                return Model.Level3Label;
            }
            set
            {
                if (Model.Level3Label != value)
                {
                    Model.Level3Label = value;
                    RaisePropertyChanged(() => Level3Label);
                }
            }
        }

        public Int32 IssueNoteCopies
        {
            get
            {
                return Model.IssueNoteCopies;
            }
            set
            {
                if (Model.IssueNoteCopies != value)
                {
                    Model.IssueNoteCopies = value;
                    RaisePropertyChanged(() => IssueNoteCopies);
                }
            }
        }

        public Decimal DeliveryCharge
        {
            get
            {
                return Model.DeliveryCharge;
            }
            set
            {
                // Decimal equality ignores scale, so assigning 0.00M over a stored 0.0M counts as
                // unchanged and raises no notification.
                if (Model.DeliveryCharge != value)
                {
                    Model.DeliveryCharge = value;
                    RaisePropertyChanged(() => DeliveryCharge);
                }
            }
        }

        public Decimal ExtraCharge
        {
            get
            {
                return Model.ExtraCharge;
            }
            set
            {
                if (Model.ExtraCharge != value)
                {
                    Model.ExtraCharge = value;
                    RaisePropertyChanged(() => ExtraCharge);
                }
            }
        }

        public Decimal CostModifier
        {
            get
            {
                return Model.CostModifier;
            }
            set
            {
                if (Model.CostModifier != value)
                {
                    Model.CostModifier = value;
                    RaisePropertyChanged(() => CostModifier);
                }
            }
        }

        public Boolean AddVAT
        {
            get
            {
                return Model.AddVAT;
            }
            set
            {
                if (Model.AddVAT != value)
                {
                    Model.AddVAT = value;
                    RaisePropertyChanged(() => AddVAT);
                }
            }
        }

        #endregion

        private void ResetSiteLocationLevel()
        {
            // Set the default values of the site level labels
            this.Level1Label = "Room";
            this.Level2Label = "Rack";
            this.Level3Label = "Shelf";
        }
        protected override void InitViewData()
        {
            base.InitViewData();
        }
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add Stock Area Location";
        }

        protected override void CreateDefaultModel()
        {
            // A new record starts active, labelled Room, Rack and Shelf, with one issue note copy,
            // zero delivery charge, extra charge and cost modifier, no VAT, and the site location
            // set to the default site location id from AuthorizationService.
            Model = new StockAreaLocationFullDTO()
            {
                IsActive = true,
                Level1Label = "Room",
                Level2Label = "Rack",
                Level3Label = "Shelf",

                IssueNoteCopies = 1,
                DeliveryCharge = 0.0M,
                ExtraCharge = 0.0M,
                CostModifier = 0.0M,
                AddVAT = false,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };

        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            base.Title = "Edit Stock Area Location";
            // The title is set before the request goes out. When the response arrives, the loaded
            // entity replaces Model and only then is callback invoked, so work done in the
            // callback sees the fetched record.
            DataService.DispatchRequest<GetStockAreaLocationRequest, StockAreaLocationResponse>(new GetStockAreaLocationRequest() { EntityId = id }, response =>
            {
                Model = response.Entity;
                callback();
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // The FromFunction navigation parameter selects the model source: only the values
            // TransferPoint and Theatre switch it, and any other value leaves Model as it was
            // after the base handling.
            string FromFunction = navigationContext.Parameters["FromFunction"];

            // This check runs after the base call returns, so the region context model replaces
            // whatever Model held at that point.
            if (FromFunction == "TransferPoint" || FromFunction == "Theatre")
            {
                // Retrieve the data from prism
                Model = this.GetDataFromRegionContext<StockAreaLocationFullDTO>();
            }
        }



        protected override PermissionEnum GetSavePermission()
        {
            // IsEditing is read at save time: a new record requires AddStockArea and an existing
            // one UpdateStockArea.
            if (!IsEditing)
                return PermissionEnum.AddStockArea;

            return PermissionEnum.UpdateStockArea;
        }

        protected override void DispatchSaveRequest(Action<StockAreaLocationFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveStockAreaLocationRequest, StockAreaLocationResponse>(
                new SaveStockAreaLocationRequest
                {
                    Entity = Model
                }, response =>
                {
                    // The site settings entry is invalidated before onSaved runs, so the
                    // invalidation has already been requested when the caller receives the saved
                    // entity; the entity passed on is the one in the response, not the local
                    // Model.
                    DataService.Invalidate("SiteSettingsClient");

                    onSaved(response.Entity);
                }
            );
        }


    }
}
