/*
 * Searches decontamination certificates and offers commands to view one, reprint one, or edit the
 * filter in a popup. The default filter uses the user's default site and sets AdHocFilterType to
 * AutoCycle. View and Reprint each need a selected row plus their own permission, and both are
 * re-evaluated when the selection changes. Reprint raises a confirmation interaction that carries
 * a PrintOptionViewModel; once the dialog closes, confirmed options replace _printOption and go to
 * the print service. A filter returned from the popup triggers a new search at once.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;

using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.ViewManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof (IDecontaminationManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DecontaminationManagementViewModel : SearchResultsViewModel
        <DecontaminationFilterDTO, DecontaminationHeaderDTO>, IDecontaminationManagementViewModel
    {
        private DelegateCommand _DeconViewCommand;
        private DelegateCommand _deconReprintCommand;
        private DelegateCommand _filterCommand;
        /// <summary>
        /// The view binds to this request through DecontaminationPrintOption to show the reprint
        /// options dialog.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _decontaminationPrintOption;
        /// <summary>
        /// This holds the print options for the current reprint. RaisePrintOption sets it, and
        /// PrintDecontaminationCertificate reads it.
        /// </summary>
        private PrintOptionViewModel _printOption;

        /// <summary>
        /// MEF sets this imported property after construction, so it is not available inside the
        /// constructor.
        /// </summary>
        [Import]
        public IViewManagementPrintService PrintService { get; set; }

        [ImportingConstructor]
        public DecontaminationManagementViewModel()
        {
            _DeconViewCommand = new DelegateCommand(DeconView, CanView);
            _deconReprintCommand = new DelegateCommand(Reprint, CanReprint);
            _decontaminationPrintOption = new InteractionRequest<Confirmation>();
            // There is no CanExecute delegate, so the filter command is always enabled.
            _filterCommand = new DelegateCommand(FilterCertificates);
        }

        public override string Title
        {
            get { return "Decontamination Certificate Management"; }
        }

        private void FilterCertificates()
        {
            // The current Filter is passed as the navigation parameter. The edited filter comes
            // back through OnFilterChanged.
            NavigateToView("PopupRegion", "DecontaminationFilterView", null, Filter);
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }
        #region View
        public ICommand DeconViewCommand
        {
            get { return _DeconViewCommand; }
        }

        private bool CanView()
        {
            return SelectedResult != null && AuthorizationService.HasPermission(PermissionEnum.InventoryDecontaminationView);
        }

        private void DeconView()
        {
            if (!CanView())
            {
                throw new InvalidOperationException();
            }

            // The full record is fetched before navigating. If IsSuccess is false, no detail view
            // opens and nothing is shown.
            DataService.DispatchRequest<GetDecontaminationRequest, DecontaminationFullResponse>
                (new GetDecontaminationRequest { EntityId = SelectedResult.Id },
                response =>
                {
                    if (response.IsSuccess)
                    {
                        NavigateToView("PopupRegion", "PackDecontaminationDetailView", null,
                                       response.Entity);
                    }
                });
        }
        #endregion View
        #region Reprint
        public ICommand DeconReprintCommand
        {
            get { return _deconReprintCommand; }
        }

        private bool CanReprint()
        {
            return SelectedResult != null && AuthorizationService.HasPermission(PermissionEnum.InventoryDecontaminationReprint);
        }

        private void Reprint()
        {
            if (!CanReprint())
            {
                throw new InvalidOperationException();
            }

            // The id is taken now, so the later print uses this row even if the selection changes
            // while the dialog is open.
            RaisePrintOption(SelectedResult.Id);
        }
        #endregion Reprint
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Both commands depend on SelectedResult, so both must be told to re-query CanExecute.
            _deconReprintCommand.RaiseCanExecuteChanged();
            _DeconViewCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<DecontaminationHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchDecontaminationRequest, DecontaminationSearchResponse>
                (new SearchDecontaminationRequest { EntityFilter = Filter },
                 response =>
                     {
                         callback(response);
                     });
        }

        protected override void CreateDefaultFilter(Action<DecontaminationFilterDTO> callback)
        {
            // The base default filter gets two changes before it reaches the caller: it is limited
            // to the user's default site, and AdHocFilterType is set to AutoCycle.
            base.CreateDefaultFilter(filter =>
            {
                filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
                filter.AdHocFilterType = FilterExclusionTypeEnum.AutoCycle;
                callback(filter);
            });
        }

        /// <summary>
        /// This returns false for this screen. How the flag is used on navigation back is decided
        /// in the base class.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView
        {
            get { return false; }
        }

        #region Decontamination Certificate Printing

        public IInteractionRequest DecontaminationPrintOption
        {
            get { return _decontaminationPrintOption; }
        }

        public void RaisePrintOption(Guid decontaminationId)
        {
            // Each reprint starts from fresh options: one copy, the laser outputs, and the
            // workstation's laser printer selected.
            _printOption = new PrintOptionViewModel { Copies = 1, Printers = PrinterService.LaserOutputs, SelectedPrinter = PrinterService.WorkstationPrintOutputs.LaserPrinter };
            _decontaminationPrintOption.Raise(new Confirmation
            {
                Title = "Decontamination Reprint Options",
                Content = _printOption
            }, confirmation =>
            {
                 // GoBack runs first, whether or not the dialog was confirmed. Printing follows
                 // only when the dialog was confirmed and returned content.
                 GoBack();
                 if (confirmation.Confirmed && confirmation.Content != null)
                {
                    // The returned content is the options the user edited, cast back to
                    // PrintOptionViewModel.
                    _printOption = (PrintOptionViewModel)confirmation.Content;
                    PrintDecontaminationCertificate(decontaminationId);
                }
            });
        }
        #endregion Decontamination Certificate Printing
        private void PrintDecontaminationCertificate(Guid decontaminationId)
        {
            PrintService.PrintDecontaminationCertificate(decontaminationId, _printOption);
        }

        public override void OnFilterChanged(DecontaminationFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            // The search runs after the base has applied the new filter, so it uses the updated
            // criteria.
            Search();
        }
    }
}
