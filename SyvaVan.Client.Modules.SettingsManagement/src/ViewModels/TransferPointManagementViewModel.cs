/*
 * Drives the transfer point search results screen: searches are sent with the current Filter, and
 * commands open popups for filtering, adding, editing a single row or bulk-updating several rows,
 * and print barcodes through an imported print service. Apart from filtering, each command's
 * can-execute check requires a permission from AuthorizationService, and all but add also look at
 * the selection, which OnSelectedResultChanged re-evaluates. Remove and restore plug into the base
 * deactivate/activate flow; before a remove, the confirmation text is built by querying which
 * workstations use the transfer point and comparing its site locations with the user's default
 * site.
 */
using System;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System.ComponentModel.Composition;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Client.Modules.SettingsManagement.Views;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Enums;
using System.Text;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Report;
using UIRegionEnum = SyvaVan.Client.Infrastructure.RegionNames;
using ViewNameEnum = SyvaVan.Client.Infrastructure.ViewNames;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// KeepAlive = false tells Prism to remove this view from its region once it is deactivated.
    /// </summary>
    [Export(typeof(ITransferPointManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TransferPointManagementViewModel : SearchResultsViewModel<TransferPointFilterDTO, TransferPointHeaderDTO>,
        ITransferPointManagementViewModel
    {
        private DelegateCommand _filterCommand;
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _updateCommand;
        private readonly DelegateCommand _printBarcodeCommand;

        /// <summary>
        /// Property import, so MEF sets it after the constructor has run; it is first used when a
        /// barcode is printed, not during construction.
        /// </summary>
        [Import]
        public ISettingManagementPrintService SettingManagementPrintService { get; set; }

        [ImportingConstructor]
        public TransferPointManagementViewModel()
        {
            _filterCommand = new DelegateCommand(FilterItem);
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
            _updateCommand = new DelegateCommand(UpdateItem, CanUpdateItem);
            _printBarcodeCommand = new DelegateCommand(PrintBarcode, CanPrint);
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        public ICommand UpdateCommand
        {
            get { return _updateCommand; }
        }

        public ICommand PrintBarcodeCommand { get { return _printBarcodeCommand; } }

        public override string Title
        {
            get { return "Transfer Point Management"; }
        }

        private void FilterItem()
        {
            NavigateToView(UIRegionEnum.PopupRegion, ViewNameEnum.TransferPointFilterView, null, Filter);
        }

        /// <summary>
        /// Depends only on permission, not on the selection, so OnSelectedResultChanged does not
        /// re-raise its can-execute state.
        /// </summary>
        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.TransferPointAdd);
        }

        private void AddItem()
        {
            // Each command handler re-checks its guard and throws InvalidOperationException, so an
            // Execute call that skips CanExecute fails instead of navigating.
            if(!CanAddItem()) 
                throw new InvalidOperationException();

            NavigateToView(UIRegionEnum.PopupRegion, ViewNameEnum.TransferPointAddEditView);
        }

        /// <summary>
        /// Requires a selected row that is still active, plus edit permission.
        /// </summary>
        private bool CanEditItem()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.TransferPointEdit);
        }

        private void EditItem()
        {
            if(!CanEditItem())
                throw new InvalidOperationException();

            // The popup receives the selected row's id as the "id" query parameter.
            var parameters = new UriQuery {{"id", SelectedResult.Id.ToString()}};

            NavigateToView(UIRegionEnum.PopupRegion, ViewNameEnum.TransferPointAddEditView, parameters);
        }

        /// <summary>
        /// Needs at least two selected rows; with exactly one, bulk update stays disabled and
        /// single-row edit applies. Unlike edit, it does not check whether the rows are active.
        /// </summary>
        private bool CanUpdateItem()
        {
            return SelectedResults.Count() > 1 && AuthorizationService.HasPermission(PermissionEnum.TransferPointEdit);
        }

        private void UpdateItem()
        {
            if (!CanUpdateItem())
                throw new InvalidOperationException();

            // One "id" entry is added per selected row, then an IsUpdating flag; for three rows
            // the query holds three id entries and IsUpdating=True, since true.ToString() yields
            // "True".
            var parameters = new UriQuery();
            foreach (var item in SelectedResults)
                parameters.Add("id", item.Id.ToString());
            parameters.Add("IsUpdating", true.ToString());

            NavigateToView(UIRegionEnum.PopupRegion, ViewNameEnum.UpdateTransferPointsView, parameters);
        }

        /// <summary>
        /// Looks at the single SelectedResult and print permission, while the barcodes produced
        /// come from all of SelectedResults.
        /// </summary>
        private bool CanPrint()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.Print);
        }

        private void PrintBarcode()
        {
            if(!CanPrint()) 
                throw new InvalidOperationException();

            string requestMessage = "Print ID or GLN barcode?"
                        + Environment.NewLine + Environment.NewLine
                        + "Please note the ID will be printed if there is no GLN assigned";
            // The user's choice arrives in the callback as a bool and is passed straight to
            // PrintRequest; true keeps each row's unique code and false asks for its GLN.
            RaiseConfirmInteractionRequest("Barcode Style",
                        requestMessage,
                        "ID",
                        "GLN", printCode =>
                        {
                            if (printCode)
                            {
                                PrintRequest(true);
                            }
                            else
                            {
                                PrintRequest(false);
                            }
                        });
        }

        private void PrintRequest(bool printCode)
        {
            SettingManagementPrintService.PrintBarcode(GetBarcodeList(printCode));
        }
        
        /// <summary>
        /// Builds one PrintBarcodeDTO per selected row, labelled with its Location and typed with
        /// the enum member's name "TransferPoint".
        /// </summary>
        private IList<PrintBarcodeDTO> GetBarcodeList(bool printCode)
        {
            IList<PrintBarcodeDTO> barcodes = new List<PrintBarcodeDTO>();

            foreach (var tp in SelectedResults)
            {
                var barcode = new PrintBarcodeDTO
                {
                    UniqueCode = tp.UniqueCode,
                    Name = tp.Location,
                    Type = PrintEntityTypeEnum.TransferPoint.ToString()
                };

                // The GLN is used only when it was chosen and the row has a non-blank one; a null,
                // empty or whitespace GLN falls back to the unique code, so a row whose GLN is "
                // " still prints its ID.
                if (printCode == false && !string.IsNullOrWhiteSpace(tp.GlobalLocationNumber))
                {
                    barcode.UniqueCode = tp.GlobalLocationNumber;
                }

                barcodes.Add(barcode);
            }

            return barcodes;
        }

        #region Search Functionality

        /// <summary>
        /// New default filters are narrowed to the user's default site location after the base has
        /// built them.
        /// </summary>
        protected override void CreateDefaultFilter(Action<TransferPointFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
            
            //apply default site location
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
        }

        /// <summary>
        /// Always true, so the base class's refresh-on-return behaviour is enabled for this screen.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView
        {
            get { return true; }
        }

        /// <summary>
        /// Edit, update and print depend on the selection, so their can-execute state is re-queried
        /// whenever it changes; add and filter do not depend on it.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _editCommand.RaiseCanExecuteChanged();
            _updateCommand.RaiseCanExecuteChanged();
            _printBarcodeCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Wraps the current Filter in a SearchTransferPointRequest. The cast hands the base-typed
        /// callback to the dispatcher as an Action&lt;TransferPointSearchResponse&gt;, relying on
        /// Action's contravariant parameter.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<TransferPointHeaderDTO>> callback)
        {
            DataService.DispatchRequest(new SearchTransferPointRequest
            {
                EntityFilter = Filter
            }, (Action<TransferPointSearchResponse>)callback);
        }

        #endregion

        #region Deactivate

        /// <summary>
        /// Every read of this property sends a workstation query for SelectedResult and uses the
        /// response it returns, so it needs a selected row whose SiteLocations is not null.
        /// </summary>
        protected override string DeactivateConfirmMessage
        {
            get
            {
                var assignedWorkstationResponse =
                    DataService.DispatchRequest<GetWorkstationsAssignedToTransferPointRequest, WorkstationListResponse>(
                        new GetWorkstationsAssignedToTransferPointRequest
                        {
                            TransferPointId = SelectedResult.Id
                        }
                    );

                var additionalWarning = new StringBuilder();

                // A null response, a null list or an empty list adds no workstation warning;
                // exactly one entry gets the singular text and two or more get the count, e.g.
                // "There are 3 workstations...".
                if (assignedWorkstationResponse != null
                    && assignedWorkstationResponse.Entities != null
                    && assignedWorkstationResponse.Entities.Any())
                {
                    if (assignedWorkstationResponse.Entities.Count == 1)
                    {
                        additionalWarning.AppendFormat("There is a workstation assigned as the transfer location.{0}" +
                        "This location will be removed and, if applicable, a new active transfer point will need to be assigned.{0}{0}",
                            Environment.NewLine);
                    }
                    else
                    {
                        additionalWarning.AppendFormat("There are {0} workstations assigned as the transfer location.{1}" +
                        "These will be removed and, if applicable, a new active transfer point will need to be assigned.{1}{1}", 
                            assignedWorkstationResponse.Entities.Count, Environment.NewLine);
                    }
                }

                // With A as the default site: sites {A,B} give the multiple-sites warning, {B} or
                // {B,C} give the not-your-site warning, and {A} alone or no sites add nothing.
                var slCount = SelectedResult.SiteLocations.Count();
                if (slCount > 1 && 
                    SelectedResult.SiteLocations.Any(sl => sl.Id == AuthorizationService.DefaultSiteLocationId))
                {
                    additionalWarning.AppendFormat("The transfer point is assigned to multiple site locations and will be removed from all of them.{0}{0}", Environment.NewLine);
                }
                else if (slCount > 0 &&
                    !SelectedResult.SiteLocations.Any(sl => sl.Id == AuthorizationService.DefaultSiteLocationId))
                {
                    additionalWarning.AppendFormat("The transfer points is not assigned to your site. It will be removed from all other site locations.{0}{0}", Environment.NewLine);
                }

                // Any warning gets a closing confirmation sentence and replaces the base message;
                // with no warnings the base class's text is used unchanged.
                if(additionalWarning.Length > 0)
                {
                    additionalWarning.Append("Please confirm you wish to remove the selected transfer point.");
                    return additionalWarning.ToString();
                }

                return base.DeactivateConfirmMessage;
            }
        }

        /// <summary>
        /// Only active rows can be removed, and only with the remove permission.
        /// </summary>
        protected override bool CanDeactivate()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.TransferPointRemove);
        }

        protected override void RaiseDeactivateConfirmation(Action<bool> callback)
        {
            base.RaiseDeactivateConfirmation(callback);
        }

        /// <summary>
        /// Sends the remove request for SelectedResult and routes its response to
        /// OnDispatchedDeactivateRequest, which chooses between the base success handling and an
        /// error notice.
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {
            DataService.DispatchRequest(new RemoveTransferPointRequest
            {
                EntityId = SelectedResult.Id
            }, (Action<EmptyResponse>) (response =>
            {
                OnDispatchedDeactivateRequest(response);
            }));
        }

        /// <summary>
        /// Success goes on to the base handling; a failure shows FailureReason in a "Remove Failed"
        /// notification and skips the base step. The response is dereferenced, so it must not be
        /// null.
        /// </summary>
        protected override void OnDispatchedDeactivateRequest(EmptyResponse response)
        {
            if (response.IsSuccess)
            {
                base.OnDispatchedDeactivateRequest(response);
            }
            else
            {
                RaiseNotificationRequest("Remove Failed", response.FailureReason);
            }
        }

        #endregion

        #region Activate

        protected override bool CanActivate()
        {
            // Restore needs an inactive selection and, like remove, the remove permission.
            return SelectedResult != null && !SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.TransferPointRemove);
        }

        /// <summary>
        /// Sends the recover request and hands its response to the caller's callback unchanged,
        /// leaving success and failure handling to the base activate flow.
        /// </summary>
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            DataService.DispatchRequest(new RecoverTransferPointRequest
            {
                EntityId = SelectedResult.Id
            }, (Action<EmptyResponse>) (response =>
            {
                callback(response);
            }));
        }

        #endregion
    }

}
