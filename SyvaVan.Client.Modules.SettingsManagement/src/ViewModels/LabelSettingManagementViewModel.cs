/*
 * Lists the label settings that match the filter and opens the edit popup for the selected one.
 * DispatchSearchRequest sends the current Filter, and the base class passes the results to
 * callback. Each selection change re-evaluates EditCommand, which is enabled only for an active
 * item when the user has the EditLabelSetting permission. RefreshWhenNavigatedBackToView returns
 * true, so returning from the edit view asks for a refresh.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels {
    /// <summary>
    /// Represents the view model for managing Label Settings.
    /// </summary>
    [Export(typeof(ILabelSettingManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class LabelSettingManagementViewModel : SearchResultsViewModel<LabelSettingFilterDTO, LabelSettingHeaderDTO>, ILabelSettingManagementViewModel {

        // The back field for commands.
        private DelegateCommand _editCommand;

        [ImportingConstructor]
        public LabelSettingManagementViewModel() {
            // The command is created once; its enabled state updates only when CanExecuteChanged
            // is raised in OnSelectedResultChanged.
            this._editCommand = new DelegateCommand(this.EditItem, this.CanEditItem);
        }

        #region Public Properties

        public override string Title {
            get { return "Label Type Management"; }
        }

        public ICommand EditCommand {
            get { return this._editCommand; }
        }

        private bool CanEditItem() {
            // The null check comes first so that IsActive is never read on a null selection.
            return this.SelectedResult != null && this.SelectedResult.IsActive && this.AuthorizationService.HasPermission(PermissionEnum.EditLabelSetting);
        }

        private void EditItem() {
            // Repeats the CanExecute check because Execute can be called directly, without it.
            if (!this.CanEditItem()) {
                throw new InvalidOperationException();
            }
            UriQuery query = new Microsoft.Practices.Prism.UriQuery();
            // The id is sent as text under the key "id" in the navigation query.
            query.Add("id", this.SelectedResult.Id.ToString());
            this.NavigateToView("PopupRegion",
              "LabelSettingEditView", query);
        }

        public override bool RefreshWhenNavigatedBackToView {
            get { return true; }
        }

        #endregion

        #region Event handling methods

        protected override void OnSelectedResultChanged() {
            base.OnSelectedResultChanged();
            // Without this call, the edit button keeps the state it had for the previous
            // selection.
            this._editCommand.RaiseCanExecuteChanged();
        }

        #endregion

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<LabelSettingHeaderDTO>> callback) {
            this.DataService.DispatchRequest<SearchLabelSettingRequest, LabelSettingSearchResponse>(
              new SearchLabelSettingRequest { EntityFilter = this.Filter }, callback);
        }
    }
}
