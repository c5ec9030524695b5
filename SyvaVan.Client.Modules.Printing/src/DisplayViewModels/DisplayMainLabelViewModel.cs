/*
 * Shows a main label in the report viewer, taking the label data from the region context or
 * requesting it by entity id. A supplementary flag chooses both the label generator's mode and the
 * report name. That name also depends on the model's loan-pack flag and its transfer-point
 * alternative print option. On deactivation, null is published on the main label data event.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// KeepAlive false lets Prism remove the view from the region when it is deactivated.
    /// </summary>
    [Export(typeof(IDisplayMainLabelViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    class DisplayMainLabelViewModel : PrintDisplayViewModel<MainLabelDataSourceDTO>, IDisplayMainLabelViewModel
    {
        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        private bool _isFocused;
        #region Constructor

        [ImportingConstructor]
        public DisplayMainLabelViewModel(IAuthorizationService ass) : base(ass)
        {
        }

        #endregion

        #region Properties

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // Change-only notification keeps bindings from refreshing on repeated assignments.
                if (_isFocused != value)
                {
                    _isFocused = value;
                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        #endregion

        protected override void InitViewData()
        {
            base.InitViewData();

            //Set the viewer to focus
            IsFocused = true;
        }

        #region Navigation handlers
        /// <summary>
        /// Supplementary mode is set only by the IsSupplementary context value on the context path.
        /// The request-by-id path always leaves it false.
        /// </summary>
        private bool _isSupplementary = false;

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Reset on every navigation, so a previous visit's value never carries over.
            _isSupplementary = false;
            if (GetValueFromContext("DataInContext") == true.ToString())
            {
                Model = GetDataFromRegionContext<MainLabelDataSourceDTO>();
                // bool.TryParse accepts "true" or "false" in any case. Any other text, or null,
                // leaves _isSupplementary false.
                bool.TryParse(GetValueFromContext("IsSupplementary"), out _isSupplementary);
                base.OnNavigatedToView(navigationContext, callback);
            }
            else
            {
                DataService.DispatchRequest<GetMainLabelDataRequest, MainLabelDataResponse>(
                    new GetMainLabelDataRequest()
                    {
                        EntityId = GetIdFromContext(navigationContext).Value
                    },
                    response =>
                    {
                        // A failed request raises the notification only; Model stays unset and the
                        // callback is never invoked.
                        if (response.IsSuccess)
                        {
                            Model = response.Entity;
                            base.OnNavigatedToView(navigationContext, callback);
                        }
                        else
                        {
                            RaiseNotificationRequest("Unable To Display", string.Format("Main Label details not found."));
                        }
                    });
            }
        }
        #endregion

        protected override Infrastructure.ViewModels.ReportData.LocalReportDataViewModel GenerateLocalReport()
        {
            return LocalReportDataService.GenerateMainLabel(Model, _isSupplementary);
        }

        public override string Title
        {
            get { return "Report Viewer - Main Label"; }
        }

        public override string ReportName
        {
            get
            {
                // Reads Model.PrintOption, so both Model and its PrintOption must be set before
                // the name is requested.
                return LocalReportDataService.GetMainLabelName(_isSupplementary, Model.IsLoanPack,Model.PrintOption.TransferPointAlternativeMainLabel);       
            }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            //Release the model from global context.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Publish(null);
        }
    }
}
