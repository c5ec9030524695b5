/*
 * Shows a transfer delivery note in the report viewer. The note comes either from transfer data
 * already in the region context or from a request to the data service with the entity id from
 * navigation. Model is set on either path before the base handler runs. GenerateLocalReport and
 * ReportName both go through the local report data service. No deactivation override exists, so
 * nothing is published when the view closes.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// With KeepAlive false, Prism removes the view from its region when it is deactivated.
    /// </summary>
    [Export(typeof(IDisplayTransferNoteViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayTransferNoteViewModel : PrintDisplayViewModel<TransferPrintDTO>, IDisplayTransferNoteViewModel
    {
        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        private bool _isFocused;
        #region Constructor

        [ImportingConstructor]
        public DisplayTransferNoteViewModel(IAuthorizationService ass) : base(ass)
        {
        }

        #endregion

        #region Properties

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // Notifies only on a change, so repeated true assignments stay silent.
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
                // Only the exact text "True" under DataInContext takes this path; anything else
                // triggers the request below.
                Model = GetDataFromRegionContext<TransferPrintDTO>();
                base.OnNavigatedToView(navigationContext, callback);
            }
            else
            {
                // get data from db
                DataService.DispatchRequest<GetTransferPrintRequest, TransferPrintResponse>(
                    new GetTransferPrintRequest()
                    {
                        EntityId = GetIdFromContext(navigationContext).Value
                    },
                    response =>
                    {
                        // The base handler and the callback run only after a successful response.
                        // A failure raises the notification and leaves Model unset.
                        if (response.IsSuccess)
                        {
                            Model = response.Entity;
                            base.OnNavigatedToView(navigationContext, callback);
                        }
                        else
                        {
                            RaiseNotificationRequest("Unable To Display", string.Format("Transfer Delivery Note details not found."));
                        }
                    });
            }
        }
        #endregion

        protected override Infrastructure.ViewModels.ReportData.LocalReportDataViewModel GenerateLocalReport()
        {
            // Builds the note from Model, which one of the navigation paths must already have set.
            return LocalReportDataService.GenerateTransferNote(Model);
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            //Set the viewer to focus
            IsFocused = true;
        }


        public override string ReportName
        {
            // The name comes from the service and does not depend on Model.
            get { return LocalReportDataService.GetTransferNoteName(); }
        }

        public override string Title
        {
            get {return "Report Viewer - Transfer Delivery Note"; }
        }
    }
}
