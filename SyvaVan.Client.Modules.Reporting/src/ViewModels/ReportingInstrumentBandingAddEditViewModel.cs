/*
 * View model for the popup that adds or edits an instrument banding setting. It is exported
 * through MEF and is not kept alive once the user leaves its region. In add mode a fresh model is
 * built with defaults. In edit mode the entity is fetched by id before the callback runs. Saving
 * sends the whole model and hands the entity returned by the server to the base class.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Requests.Requests;
using SyvaVan.Common.Validation.Report;
using SyvaVan.Common.Validation.Report.CustomValidation;

namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    [Export(typeof(IReportingInstrumentBandingAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ReportingInstrumentBandingAddEditViewModel : AddEditRecordViewModel<InstrumentBandingSettingFullDTO>, IReportingInstrumentBandingAddEditViewModel
    {
        [ImportingConstructor]
        public ReportingInstrumentBandingAddEditViewModel(IReportInstrumentBandingValidator reportInstrumentBandingFromValidator)
        {
            // The injected validator is wrapped in a ReportInstrumentBandingValidator, and the
            // wrapper becomes the Validator this view model uses.
            Validator = new ReportInstrumentBandingValidator(reportInstrumentBandingFromValidator);
        }

        /// <summary>
        /// Reads and writes straight through to Model.From, so Model must be set before the view
        /// binds. The change notification fires only when the value really differs.
        /// </summary>
        public int From
        {
            get { return Model.From; }
            set
            {
                if (Model.From != value)
                {
                    Model.From = value;
                    RaisePropertyChanged(() => From);
                }
            }
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add Report Banding";
        }

        /// <summary>
        /// New records start out active and belong to the current user's default site location, so
        /// the user does not have to pick one.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            var entity = new InstrumentBandingSettingFullDTO();
            entity.IsActive = true;
            entity.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            Model = entity;
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Report Banding";
            // The fetch is asynchronous. The callback runs only after Model has been replaced by
            // the loaded entity, so any code in the callback sees the loaded data rather than an
            // empty model.
            DataService.DispatchRequest(new GetReportInstrumentBandingRequest() { EntityId = id }, (ReportInstrumentBandingResponse response) =>
            {
                Model = response.Entity;
                callback();
            });
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.SaveReportInstrumentBanding;
        }

        protected override void DispatchSaveRequest(Action<InstrumentBandingSettingFullDTO> onSaved)
        {
            // The saved entity comes from the server response rather than from the local Model.
            // Values assigned by the server, such as an id, therefore reach onSaved.
            DataService.DispatchRequest(new SaveReportInstrumentBandingRequest() { Entity = Model }, (ReportInstrumentBandingResponse response) => onSaved(response.Entity));
        }
    }
}
