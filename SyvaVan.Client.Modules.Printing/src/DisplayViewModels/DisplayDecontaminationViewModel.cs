/*
 * Shows a decontamination certificate in the report viewer. The certificate comes either from data
 * already placed in the region context or from a request to the data service, made with the entity
 * id passed in navigation. Once the certificate is stored in Model, navigation continues in the
 * base print viewer. GenerateLocalReport then hands Model to the local report data service to
 * build the report. When the view is deactivated, null is published on the event that carries this
 * certificate type.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Exported under its interface for composition; with KeepAlive false, Prism removes the view
    /// from its region when it is deactivated.
    /// </summary>
    [Export(typeof(IDisplayDecontaminationViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayDecontaminationViewModel : PrintDisplayViewModel<PrintDecontaminationFullDTO>, IDisplayDecontaminationViewModel
    {
        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        /// <summary>
        /// Backs IsFocused; it starts false and is set to true when view data are initialised.
        /// </summary>
        private bool _isFocused;
        #region Constructor

        [ImportingConstructor]
        public DisplayDecontaminationViewModel(IAuthorizationService ass) : base(ass)
        {
        }

        #endregion

        #region Properties

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // Notifies only on a real change, so setting true a second time raises no
                // PropertyChanged.
                if (_isFocused != value)
                {
                    _isFocused = value;
                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        #endregion

        #region Navigation handlers
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            //check if data in context
            if (GetValueFromContext("DataInContext") == true.ToString())
            {
                // The flag is compared as text, so only the exact string "True" (what
                // true.ToString() yields) takes this path. Any other value, including a missing
                // one, falls through to the request by id.
                Model = GetDataFromRegionContext<PrintDecontaminationFullDTO>();
                base.OnNavigatedToView(navigationContext, callback);
            }
            else
            {
                // get data from db
                DataService.DispatchRequest<GetPrintDecontaminationRequest, PrintDecontaminationResponse>(
                    new GetPrintDecontaminationRequest()
                    {
                        EntityId = GetIdFromContext(navigationContext).Value
                    },
                    response =>
                    {
                        // On success the returned entity becomes Model before the base handler
                        // runs. On failure the base handler and the callback are never reached,
                        // and only the notification is raised.
                        if (response.IsSuccess)
                        {
                            Model = response.Entity;
                            base.OnNavigatedToView(navigationContext, () => callback());
                        }
                        else
                        {
                            RaiseNotificationRequest("Unable To Print", "Details not found to print Decontamination Certificate");
                        }
                    });
            }
        }
        #endregion

        protected override Infrastructure.ViewModels.ReportData.LocalReportDataViewModel GenerateLocalReport()
        {
            // Reads Model, so it relies on one of the navigation paths above having set it.
            return LocalReportDataService.GenerateDecontaminationCert(Model, null);
        }

        protected override void InitViewData()
        {
            // Base initialisation runs first, and focus is requested only after it.
            base.InitViewData();

            //Set the viewer to focus
            IsFocused = true;
        }


        public override string ReportName
        {
            // The report name comes from the model itself, or is the default when the model has no
            // certificate version, as in GenerateDecontaminationCert; Model must be set before
            // this is read.
            get { return string.IsNullOrWhiteSpace(Model.CertificateVersion) ? LocalReportDataService.GetDecontaminationCertName() : Model.CertificateVersion; }
        }

        public override string Title
        {
            get {return "Report Viewer - Decontamination Certificate"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            //Release the model from global context.
            EventAggregator.GetEvent<CompositePresentationEvent<PrintDecontaminationFullDTO>>().Publish(null);
        }
    }
}
