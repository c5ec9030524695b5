/*
 * Shows a searchable list of licence headers and lets the user add licences, change the
 * workstation quantity on multi-workstation licences, export licence keys or links to a text file,
 * copy one key or link to the clipboard, open the transfer-location view, and remove or restore a
 * licence. The search and remove/restore flows belong to the SearchResultsViewModel base class,
 * and this class plugs into them through overrides such as DispatchSearchRequest, CanDeactivate
 * and CanActivate. Most dialog-driven commands raise a Confirmation through one of three
 * interaction requests and then send a request through DataService in the callback. Several
 * response callbacks call Search to reload the list. A change of selected result re-evaluates the
 * commands whose availability depends on it.
 */
#region Using Directives

using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;
using Microsoft.Win32;
using System.Text;
using System.Collections.Generic;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;

#endregion

namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface, so the view resolves it by that contract.
    /// KeepAlive = false tells Prism's region not to keep this member alive once it is navigated
    /// away from.
    /// </summary>
    [Export(typeof(IWorkstationAzureLicenceManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WorkstationAzureLicenceManagementViewModel : SearchResultsViewModel<LicenceFilterDTO, LicenceHeaderDTO>,
                                                        IWorkstationAzureLicenceManagementViewModel
    {
        #region Fields

        #region Commands
        /// <summary>
        /// The edit, copy and assign commands read SelectedResult in their CanExecute predicates,
        /// so OnSelectedResultChanged must refresh them. Filter, add and create have no predicate
        /// and are always enabled.
        /// </summary>
        private DelegateCommand _filterCommand;
        private DelegateCommand _addLicenceCommand;
        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _createLicenceFileCommand;
        private DelegateCommand _copyLicenceFileCommand;
        private DelegateCommand _assignTransferLocationCommand;
        #endregion

        /// <summary>
        /// Each request is raised by one command and bound by the view through the
        /// IInteractionRequest properties at the end of the class. The view shows the dialog and
        /// passes the confirmation back to the callback given to Raise.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _addLicenceInteraction;
        private readonly InteractionRequest<Confirmation> _createLicenceFileInteraction;
        private readonly InteractionRequest<Confirmation> _editQuantityInteraction;
        
        #endregion
    
        #region Constructor

        [ImportingConstructor]
        public WorkstationAzureLicenceManagementViewModel()
        {
            this._filterCommand = new DelegateCommand(this.FilterItem);
            this._addLicenceCommand = new DelegateCommand(this.AddLicence);
            this._editQuantityCommand = new DelegateCommand(this.EditQuantity, this.CanEditQuantity);
            this._createLicenceFileCommand = new DelegateCommand(this.CreateLicenceFile);
            this._copyLicenceFileCommand = new DelegateCommand(this.CopyLicenceFile, this.CanCopyLicenceFile);
            this._assignTransferLocationCommand = new DelegateCommand(this.AssignTransferLocation, this.CanAssignTransferLocation);

            this._addLicenceInteraction = new InteractionRequest<Confirmation>();
            this._createLicenceFileInteraction = new InteractionRequest<Confirmation>();
            this._editQuantityInteraction = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Properties

        public override string Title
        {
            get
            {
                return "Azure Licence Management";
            }
        }

        public System.Windows.Input.ICommand FilterCommand
        {
            get
            {
                return this._filterCommand;
            }
        }

        public System.Windows.Input.ICommand AddLicenceCommand
        {
            get
            {
                return this._addLicenceCommand;
            }
        }

        public System.Windows.Input.ICommand EditQuantityCommand
        {
            get
            {
                return this._editQuantityCommand;
            }
        }

        public System.Windows.Input.ICommand CreateLicenceFileCommand
        {
            get
            {
                return this._createLicenceFileCommand;
            }
        }

        public System.Windows.Input.ICommand CopyLicenceFileCommand
        {
            get
            {
                return this._copyLicenceFileCommand;
            }
        }

        public System.Windows.Input.ICommand AssignTransferLocationCommand
        {
            get
            {
                return this._assignTransferLocationCommand;
            }
        }

        #endregion

        #region Commands Implementation

        private void FilterItem()
        {
            // Opens the filter dialog in the popup region and passes the current Filter object as
            // the final argument.
            this.NavigateToView("PopupRegion", "WorkstationAzureLicenceManagementFilterView", null, this.Filter);
        }

        public void AddLicence()
        {
            // Default dialog state is 10 licences, HESSDA, GUID style and single workstation. The
            // dialog edits this instance and returns it as Content.
            AddLicenceViewModel model = new AddLicenceViewModel { AmountToAdd = 10, IsHessda = true, IsGuidStyle = true, IsSingleWorkstation = true };

            this._addLicenceInteraction.Raise(
                new Confirmation { Title = "Add Licence", Content = model },
                confirmation =>
                {
                    if (confirmation.Confirmed && confirmation.Content != null)
                    {
                        // Only AmountToAdd, IsShortStyle and IsMultiWorkstation reach the server.
                        // CreateLicenceLinkFile and IsMobileApp steer only the local file export
                        // after the response.
                        model = (AddLicenceViewModel) confirmation.Content;

                        this.DataService.DispatchRequest<AddLicenceRequest, LicenceListResponse>(
                            new AddLicenceRequest
                                {
                                    AmountToAdd = model.AmountToAdd,
                                    IsShortStyle = model.IsShortStyle,
                                    IsMultiWorkstationLicence = model.IsMultiWorkstation
                                },
                                response =>
                                {
                                    if (response.IsSuccess && model.CreateLicenceLinkFile)
                                    {
                                        // The export uses the entities returned by the add
                                        // request, so the file holds the newly added licences and
                                        // not all available ones.
                                        this.SaveLicenceLinkFile(response.Entities, model.IsMobileApp, model.AmountToAdd);
                                    }

                                    // Search runs whether or not the add succeeded. A failed add
                                    // therefore shows no error here; it only reloads the list.
                                    this.Search();
                                });
                    }
                });
        }

        #region Edit

        private bool CanEditQuantity()
        {
            // Quantity editing is limited to active multi-workstation licences. Single-workstation
            // or removed licences leave the command disabled.
            return this.SelectedResult != null &&
                   this.SelectedResult.IsActive &&
                   this.SelectedResult.IsMultiWorkstationLicence;
        }

        private void EditQuantity()
        {
            // Unlike AssignTransferLocation and CopyLicenceFile, which return quietly when their
            // guard fails, this guard throws.
            if (!this.CanEditQuantity())
            {
                throw new InvalidOperationException();
            }

            // The dialog opens with the licence's current quantity and allows at most 9999
            // workstations.
            var model = new Interactivity.EditQuantityParams
                {
                    SelectedQuantity = this.SelectedResult.MultiWorkstationQuantity,
                    Label = "How many workstations would you like to allow?",
                    MaximumQuantity = 9999
                };

            this._editQuantityInteraction.Raise(
                new Confirmation { Title = "Multi Workstation Licence", Content = model },
                confirmation =>
                {
                    if (confirmation.Confirmed && confirmation.Content != null)
                    {
                        model = (Interactivity.EditQuantityParams) confirmation.Content;

                        // An unchanged value sends nothing. For example, if the current quantity
                        // is 5 and the user confirms 5, no request is sent and no search runs.
                        if (model.SelectedQuantity != this.SelectedResult.MultiWorkstationQuantity)
                        {
                            this.DataService.DispatchRequest<EditLicenceRequest, LicenceResponse>(
                                new EditLicenceRequest
                                    {
                                        LicenceId = this.SelectedResult.Id,
                                        Quantity = model.SelectedQuantity
                                    },
                                    response =>
                                    {
                                        if (response.IsSuccess)
                                        {
                                            this.Search();
                                        }
                                        else
                                        {
                                            // On failure the list is not reloaded, and the
                                            // server's FailureReason is shown in a notification
                                            // instead.
                                            this.RaiseNotificationRequest("Edit Save Error", response.FailureReason);
                                        }
                                    }
                                    );
                        }
                    }
                });
        }

        #endregion

        #region Transfer Location

        private bool CanAssignTransferLocation()
        {
            // Unlike quantity editing, an inactive multi-workstation licence still qualifies here.
            return this.SelectedResult != null &&
                   this.SelectedResult.IsMultiWorkstationLicence;
        }

        private void AssignTransferLocation()
        {
            if (!this.CanAssignTransferLocation())
            {
                return;
            }

            // The licence id and FromFunction=MultiLicence go to the transfer view as query
            // parameters. No callback is passed, so nothing runs here when that view closes.
            this.NavigateToView("PopupRegion", "TransferWorkstationAssignAddEditView", new UriQuery { { "id", this.SelectedResult.Id.ToString() }, { "FromFunction", "MultiLicence" } }, null);
        }

        #endregion

        #region Licence Link

        public void CreateLicenceFile()
        {
            // Available licences are fetched first, so the dialog is offered only when at least
            // one exists. The count caps how many the dialog may request.
            this.DataService.DispatchRequest<GetAvailableLicenceRequest, LicenceListResponse>(
                new GetAvailableLicenceRequest(),
                response =>
                {
                    if (response.Entities.Count > 0)
                    {
                        var model = new CreateLicenceFileViewModel
                            {
                                AmountToAdd = 1,
                                MaxAvailable = response.Entities.Count,
                                IsHessda = true
                            };

                        this._createLicenceFileInteraction.Raise(
                            new Confirmation { Title = "Create Licence File", Content = model },
                            confirmation =>
                            {
                                if (confirmation.Confirmed && confirmation.Content != null)
                                {
                                    model = (CreateLicenceFileViewModel)confirmation.Content;

                                    // The export reuses the list fetched before the dialog opened,
                                    // captured by the closure; it is not fetched again after
                                    // confirmation.
                                    this.SaveLicenceLinkFile(response.Entities, model.IsMobileApp, model.AmountToAdd);
                                }
                            });
                    }
                    else
                    {
                        this.RaiseNotificationRequest("Create Licence File", "There are no available licences");
                    }
                });
        }

        /// <summary>
        /// Writes one licence per line to a .txt file the user picks; if the dialog is cancelled,
        /// nothing is written. In mobile-app mode the lines are bare keys, with short keys
        /// preferred. Otherwise each line is ClickOnceLocation + "?LicenceId=" + key, and only
        /// non-short keys are used.
        /// </summary>
        private void SaveLicenceLinkFile(IList<LicenceDTO> licences, bool isMobileApp, int amountToAdd)
        {
            var saveFileDialog = new SaveFileDialog { Filter = "Text file (*.txt)|*.txt", FileName = "Licence.txt" };

            if (saveFileDialog.ShowDialog() == true)
            {
                var builder = new StringBuilder();

                if (isMobileApp)
                {
                    // The branch choice hinges on how the short-key count compares with the
                    // requested amount.
                    int shortKeyCount = licences.Count(x => x.IsShortKey);

                    // Strictly more short keys than requested: take just the first amountToAdd.
                    // For example, 8 short keys and an amount of 5 give 5 lines.
                    if (shortKeyCount > amountToAdd)
                    {
                        foreach (var item in licences.Where(x => x.IsShortKey).Take(amountToAdd))
                        {
                            builder.AppendLine(item.LicenceKey);
                        }
                    }
                    else
                    {
                        // Short keys first then guids
                        var ordered = licences.Where(x => x.IsShortKey).ToList();

                        // All short keys come first, then non-short keys fill the rest. For
                        // example, 3 short keys and an amount of 5 give 3 short keys plus up to 2
                        // GUID keys. With exactly 5 short keys and an amount of 5, Take(0) adds
                        // nothing. If too few licences exist, the file is just shorter.
                        ordered.AddRange(licences.Where(x => !x.IsShortKey).Take(amountToAdd - shortKeyCount));

                        foreach (var item in ordered)
                        {
                            builder.AppendLine(item.LicenceKey);
                        }
                    }
                }
                else
                {
                    string link = this.AuthorizationService.ClickOnceLocation + "?LicenceId=";

                    // Only non-short keys can be written as links. For example, 3 such keys and an
                    // amount of 5 give 3 lines.
                    int available = licences.Count(x => !x.IsShortKey);

                    if (available < amountToAdd)
                    {
                        amountToAdd = available;
                    }

                    foreach (var item in licences.Where(x => !x.IsShortKey).Take(amountToAdd))
                    {
                        builder.AppendLine(string.Format("{0}{1}", link, item.LicenceKey));
                    }
                }

                // WriteAllText replaces any existing file at the chosen path.
                System.IO.File.WriteAllText(saveFileDialog.FileName, builder.ToString());
            }
        }
        #endregion

        #region Copy Licence
        
        private bool CanCopyLicenceFile()
        {
            return this.SelectedResult != null;
        }

        private void CopyLicenceFile()
        {
            if (!this.CanCopyLicenceFile())
            {
                return;
            }

            // Short keys are copied bare; other keys are copied in the same link form that
            // SaveLicenceLinkFile writes for non-mobile exports.
            Clipboard.Clear();
            
            if (this.SelectedResult.IsShortKey)
            {
                Clipboard.SetText(this.SelectedResult.LicenceKey);
            }
            else
            {
                Clipboard.SetText(this.AuthorizationService.ClickOnceLocation + "?LicenceId=" + this.SelectedResult.LicenceKey);
            }
        }

        #endregion

        #region Remove / Activate

        protected override bool CanDeactivate()
        {
            // Remove is offered only for active licences and restore only for inactive ones, so
            // the two commands are never both enabled for one selection.
            return this.SelectedResult != null
                && this.SelectedResult.IsActive;
        }

        protected override string DeactivateConfirmMessage
        {
            get
            {
                return string.Format("Are you sure you wish to remove the selected record?{0}{0}" +
                                     "Any linked workstations will be unable to access HESSDA",
                                     Environment.NewLine);
            }
        }

        protected override void DispatchDeactivateRequest()
        {
            // The list reloads on any response, success or failure, and no failure message is
            // shown here.
            this.DataService.DispatchRequest<RemoveLicenceRequest, EmptyResponse>(
                new RemoveLicenceRequest { EntityId = this.SelectedResult.Id },
                response => this.Search());
        }

        protected override bool CanActivate()
        {
            return this.SelectedResult != null
                && !this.SelectedResult.IsActive;
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // The recovery response is handed to the base class's callback, which decides what
            // follows.
            this.DataService.DispatchRequest<RecoverLicenceRequest, EmptyResponse>(
                new RecoverLicenceRequest { EntityId = this.SelectedResult.Id },
                response => callback(response));
        }

        #endregion

        #region Base Overrides

        protected override void CreateDefaultFilter(Action<LicenceFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                return true;
            }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<LicenceHeaderDTO>> callback)
        {
            // The filter is sent as it stands. The LicenceSearchResponse is passed to a callback
            // typed for SearchEntityResponse<LicenceHeaderDTO>, which the compiler accepts only if
            // it derives from that type.
            this.DataService.DispatchRequest<SearchLicenceRequest, LicenceSearchResponse>(
                new SearchLicenceRequest { EntityFilter = this.Filter },
                response => callback(response));
        }

        protected override void OnSelectedResultChanged()
        {
            // Without these calls, the copy, edit and assign buttons would keep the enabled state
            // from the previous selection.
            this._copyLicenceFileCommand.RaiseCanExecuteChanged();
            this._editQuantityCommand.RaiseCanExecuteChanged();
            this._assignTransferLocationCommand.RaiseCanExecuteChanged();
            base.OnSelectedResultChanged();
        }

        #endregion

        #region Interaction Requests

        /// <summary>
        /// The view binds to these properties to show the dialogs; they are exposed as the
        /// read-only interface, so raising stays inside this class.
        /// </summary>
        public IInteractionRequest AddLicenceInteraction
        {
            get { return this._addLicenceInteraction; }
        }

        public IInteractionRequest CreateLicenceFileInteraction
        {
            get { return this._createLicenceFileInteraction; }
        }


        public IInteractionRequest EditQuantityInteraction
        {
            get { return this._editQuantityInteraction; }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Dialog content for adding licences. The paired flags (single or multi workstation, GUID or
    /// short style, HESSDA or mobile app) are separate booleans, and nothing in this class keeps
    /// each pair exclusive.
    /// </summary>
    public sealed class AddLicenceViewModel
    {
        public bool IsSingleWorkstation { get; set; }

        public bool IsMultiWorkstation { get; set; }
         
        public int AmountToAdd { get; set; }

        public bool CreateLicenceLinkFile { get; set; }

        public bool IsHessda { get; set; }

        public bool IsMobileApp { get; set; }
         
        public bool IsGuidStyle { get; set; }

        public bool IsShortStyle { get; set; }
    }

    /// <summary>
    /// Dialog content for exporting existing licences. CreateLicenceFile sets MaxAvailable from the
    /// fetched count and reads back AmountToAdd and IsMobileApp.
    /// </summary>
    public sealed class CreateLicenceFileViewModel
    {
        public int AmountToAdd { get; set; }

        public int MaxAvailable { get; set; }
        
        public bool IsHessda { get; set; }

        public bool IsMobileApp { get; set; }

        public bool IsMobileAppShort { get; set; }
    }
}
