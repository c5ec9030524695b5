/*
 * Edits one production hours setting, shown as report banding, with From, Hours and Minutes bound
 * straight onto the model DTO. Adding builds a default active record with zero hours and minutes
 * for the user's default site. Editing fetches the record by id and invokes the navigation
 * callback only once the model has arrived. Saving sends the whole model and passes the server's
 * returned entity to the base class. Validation uses a record validator built around an injected
 * From validator.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Requests;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation.Report;
using SyvaVan.Common.Validation.Report.CustomValidation;

namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    [Export(typeof(IReportingProductionHoursAddEditViewModel)), RegionMemberLifetime(KeepAlive=false)]
    public class ReportingProductionHoursAddEditViewModel : AddEditRecordViewModel<ProductionHoursSettingFullDTO>,
                                                          IReportingProductionHoursAddEditViewModel
    {
        [ImportingConstructor]
        public ReportingProductionHoursAddEditViewModel(
            IReportProductionHoursFromValidator reportProductionHoursFromValidator)
        {
            // The injected From validator is handed to the record validator, which is assigned to
            // the base class's Validator.
            Validator = new ReportProductionHoursValidator(reportProductionHoursFromValidator);
        }

        #region Public Properties

        public int From
        {
            get { return Model.From; }
            set
            {
                // Each of these properties reads and writes Model directly, so Model has to be
                // assigned before they are used; an unchanged value raises no notification.
                if (Model.From != value)
                {
                    Model.From = value;
                    RaisePropertyChanged(() => From);
                }
            }
        }

        public int Hours
        {
            get { return Model.Hours; }
            set
            {
                if (Model.Hours != value)
                {
                    Model.Hours = value;
                    RaisePropertyChanged(() => Hours);
                }
            }
        }

        public int Minutes
        {
            get { return Model.Minutes; }
            set
            {
                if (Model.Minutes != value)
                {
                    Model.Minutes = value;
                    RaisePropertyChanged(() => Minutes);
                }
            }
        }

        #endregion

        #region Event Handlers

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add Report Banding";
        }

        protected override void CreateDefaultModel()
        {
            var productionHoursSetting = new ProductionHoursSettingFullDTO();
            productionHoursSetting.IsActive = true;
            productionHoursSetting.Hours = 0;
            productionHoursSetting.Minutes = 0;
            // New records belong to the current user's default site location.
            productionHoursSetting.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            Model = productionHoursSetting;
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Report Banding";
            DataService.DispatchRequest<GetReportProductionHoursRequest, ReportProductionHoursResponse>(
                    new GetReportProductionHoursRequest { EntityId = id },
                    response =>
                    {
                        // Model is replaced by the fetched entity before callback runs, so the
                        // base view continues only after the record is loaded.
                        Model = response.Entity;
                        callback();
                    });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Both flags are OR-ed into a single value, which is handed to the save permission
            // check.
            return PermissionEnum.Manage | PermissionEnum.CSSDView;
        }

        protected override void DispatchSaveRequest(Action<ProductionHoursSettingFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveReportProductionHoursRequest, ReportProductionHoursResponse>(
                new SaveReportProductionHoursRequest() { Entity = Model },
                response =>
                {
                    // The base class receives the entity returned by the server, not the local
                    // Model.
                    onSaved(response.Entity);
                });
        }

        #endregion
    }
}
