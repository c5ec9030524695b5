/*
 * Lists theatre product types from a filtered search and drives the add, edit, filter, activate
 * and deactivate actions on them. Search requests send the inherited Filter, and the popup views
 * it opens go to "PopupRegion". Edit, activate and deactivate depend on SelectedResult. Edit's
 * enabled state is refreshed whenever the selection changes. Deactivation first asks the user for
 * a reason and is only sent if the user confirms.
 */
using System;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    [Export(typeof(ITheatreProductTypeManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreProductTypeManagementViewModel : SearchResultsViewModel<TheatreProductTypeFilterDTO, TheatreProductTypeHeaderDTO>,
        ITheatreProductTypeManagementViewModel
    {
        #region Members

        /// <summary>
        /// Commands are built once in the constructor and kept so their CanExecute can be re-raised
        /// later.
        /// </summary>
        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;
        private readonly DelegateCommand _filterCommand;

        #endregion

        [ImportingConstructor]
        public TheatreProductTypeManagementViewModel()
        {
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            // No can-execute predicate is given, so filtering is always available.
            _filterCommand = new DelegateCommand(FilterTheatreProductType);
        }
         
        #region Commands

        public ICommand AddCommand
        {
            get
            {
                return _addCommand;
            }
        }

        private bool CanAdd()
        {
            return AuthorizationService.HasPermission(PermissionEnum.TheatreAdd);
        }

        private void Add()
        {
            // Guards against Execute being called directly when the permission is absent, throwing
            // instead of opening the popup.
            if (!CanAdd()) throw new InvalidOperationException();
            NavigateToView("PopupRegion", "TheatreProductTypeAddEditView");
        }

        public ICommand EditCommand
        {
            get
            {
                return _editCommand;
            }
        }

        private bool CanEdit()
        {
            // Edit only needs a selection; unlike Add, no permission is checked here, and the
            // add-edit view model checks TheatreEdit when saving.
            return SelectedResult != null;
        }

        private void Edit()
        {
            if (!CanEdit()) throw new InvalidOperationException();
            
            // The id travels as a string query parameter named "id" for the add-edit view to read.
            var navigationParameter = new UriQuery { { "id", SelectedResult.Id.ToString() } };
            NavigateToView("PopupRegion", "TheatreProductTypeAddEditView", navigationParameter);
        }

        public ICommand FilterCommand
        {
            get
            {
                return _filterCommand;
            }
        }

        private void FilterTheatreProductType()
        {
            // No query parameters are passed; the current Filter is handed over as the last
            // argument.
            NavigateToView("PopupRegion", "TheatreProductTypeFilterView", null, Filter);
        }

        #endregion

        #region Overriden Methods

        protected override bool CanDeactivate()
        {
            // Deactivation needs a selected row that is currently active and the TheatreDeactivate
            // permission; with no selection the null check stops evaluation before IsActive is
            // read.
            return SelectedResult != null 
                && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.TheatreDeactivate);
        }

        protected override bool CanActivate()
        { 
           // The mirror of CanDeactivate: a selected row that is inactive plus TheatreActivate
           // permission.
           return SelectedResult != null && !SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.TheatreActivate);
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Without this, the Edit button would keep the enabled state it had for the previous
            // selection; Add is not re-raised because its state does not depend on selection.
            _editCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Abstract Results Handling

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<TheatreProductTypeHeaderDTO>> callback)
        {
            // The current Filter is sent as-is, so whatever the filter popup changed on it shapes
            // the results.
            DataService.DispatchRequest<SearchTheatreProductTypeRequest, TheatreProductTypeSearchResponse>(
                new SearchTheatreProductTypeRequest { EntityFilter = Filter }, callback);
        }

        #endregion

        #region CRUD Operations

        protected override void DispatchDeactivateRequest()
        {
            // The reason prompt limits input to 250 characters and shows a running count; it
            // starts empty.
            RaiseQuickTextRequest("Enter Reason", new QuickTextDTO
            {
                UserPrompt = "Please enter the reason for deactivating the Product Type",
                MaxQuickTextLength = 250,
                QuickText = string.Empty,
                DisplayTextCount = true
            }, (confirmed, content) =>
            {
                // Cancelling the prompt sends nothing. SelectedResult.Id is read only after the
                // user confirms, so it uses whatever row is selected at that moment.
                if (confirmed)
                {
                    DataService.DispatchRequest<DeactivateTheatreProductTypeRequest, EmptyResponse>(
                        new DeactivateTheatreProductTypeRequest
                        {
                            EntityId = SelectedResult.Id,
                            DeactivationReason = content.QuickText
                        }, response => OnDispatchedDeactivateRequest(response));
                }
            });
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // The server's response is passed on to the caller's callback.
            DataService.DispatchRequest<ActivateTheatreProductTypeRequest, EmptyResponse>(
                new ActivateTheatreProductTypeRequest
                {
                    EntityId = SelectedResult.Id
                }, response => callback(response));
        }

        #endregion

        #region Properties

        public override string Title
        {
            get
            {
                return "Theatre Product Type";
            }
        }

        #endregion


    }
}
