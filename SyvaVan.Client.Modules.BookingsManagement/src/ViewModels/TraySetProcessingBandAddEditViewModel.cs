using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.Validation.Bookings;
using SyvaVan.Common.Validation.Bookings.CustomValidation;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// View Model for the TraySetProcessingBand Add/Edit View and it implements the
    /// ITraySetProcessingBandAddEditViewModel interface.
    /// </summary>
    [Export(typeof(ITraySetProcessingBandAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TraySetProcessingBandAddEditViewModel: AddEditRecordViewModel<TraySetProcessingBandFullDTO>,
                                                        ITraySetProcessingBandAddEditViewModel
    {
        /// <summary>
        /// Initializes a new instance of the TraySetProcessingBandAddEditViewModel class.
        /// </summary>
        /// <param name="traySetProcessingBandFromValidator"> Used to perform custom validation for From Field in TraySetProcessingBand View.</param>
        [ImportingConstructor]
        public TraySetProcessingBandAddEditViewModel(ITraySetProcessingBandFromValidator traySetProcessingBandFromValidator)
        {
            // The From field is checked by an injected validator, so rules can use data outside
            // this model.
            this.Validator = new TraySetProcessingBandValidator(traySetProcessingBandFromValidator);
        }

        #region ITraySetProcessingBandAddEditViewModel Memebers
        /// <summary>
        /// Gets or sets the value of the From Time in the Tray Set Processing Band View.
        /// </summary>
        public int From
        {
            get { return Model.From; }
            set
            {
                // Events are raised only on a real change, so rebinding the same value causes no
                // extra notifications.
                if (Model.From != value)
                {
                    Model.From = value;
                    this.RaisePropertyChanged(() => From);
                }
            }
        }
        /// <summary>
        /// Gets or sets the value of the Inspection Time in the Tray Set Processing Band View.
        /// </summary>
        public int InspectionTime
        {
            get { return Model.InspectionTime; }
            set
            {
                if (Model.InspectionTime != value)
                {
                    Model.InspectionTime = value;
                    this.RaisePropertyChanged(() => InspectionTime);
                }
            }
        }
        /// <summary>
        /// Gets or sets the value of the Packing Time in the Tray Set Processing Band View.
        /// </summary>
        public int PackingTime
        {
            get { return Model.PackingTime; }
            set
            {
                if (Model.PackingTime != value)
                {
                    Model.PackingTime = value;
                    this.RaisePropertyChanged(() => PackingTime);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the Wrapping Time in the Tray Set Processing Band View.
        /// </summary>
        public int WrappingTime
        {
            get { return Model.WrappingTime; }
            set
            {
                if (Model.WrappingTime != value)
                {
                    Model.WrappingTime = value;
                    this.RaisePropertyChanged(() => WrappingTime);
                }
            }
        }
        #endregion

        #region AddEditRecordViewModel<> Members

        /// <summary>
        /// Returns the permission required to save
        /// </summary>
        /// <returns></returns>
        protected override PermissionEnum GetSavePermission()
        {
            // Saving bands needs this permission; the same value guards add and edit.
            return PermissionEnum.EditTechStaught;
        }

        /// <summary>
        /// Used to initialze data for edit view
        /// </summary>
        /// <param name="id"></param>
        /// <param name="callback"></param>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.Title = "Edit Tray Set Processing Band";
            this.DataService.DispatchRequest<GetTraySetProcessingBandRequest, TraySetProcessingBandResponse>(
                new GetTraySetProcessingBandRequest
                {
                    EntityId = id
                },
                response =>
                {
                    // The callback runs only after the model is replaced, so the view binds to the
                    // loaded band and not to a default one.
                    this.Model = response.Entity;
                    callback();
                }
            );
        }

        /// <summary>
        /// Used to initialze data for add view
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            // The base runs first and is expected to build the default model, then the title is
            // set.
            base.OnNavigateToViewForAdding();
            this.Title = "Add Tray Set Processing Band";
        }
        /// <summary>
        /// Store  Tray Set Processing Band Record based on user action.
        /// </summary>
        /// <param name="onSaved"></param>
        protected override void DispatchSaveRequest(Action<TraySetProcessingBandFullDTO> onSaved)
        {
            this.DataService.DispatchRequest<SaveTraySetProcessingBandRequest, TraySetProcessingBandResponse>(
                new SaveTraySetProcessingBandRequest
                {
                    Entity = this.Model
                },
                response =>
                {
                    // The saved entity from the server is handed on, so values the server set,
                    // such as a new id, reach the caller.
                    onSaved(response.Entity);
                }
            );
        }

        protected override void CreateDefaultModel()
        {
            // A new band starts active at 0 with 15 for each of inspection, packing and wrapping
            // time, on the user's default site.
            this.Model = new TraySetProcessingBandFullDTO
            {
                IsActive = true,
                InspectionTime = 15,
                PackingTime = 15,
                WrappingTime = 15,
                From = 0,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };
        }
        #endregion
    }
}
