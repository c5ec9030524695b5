/*
 * Drives a screen that either attaches a new document to one or more packs or lets the user view,
 * update and remove the documents already attached to one pack. On the add path, the user browses
 * for a file; Uploader puts its bytes and name into Model, and AssignDocument saves it as an
 * Insert. On the edit path, GetPackDocuments loads the pack's documents and picks a selection, and
 * ResetModel copies that selection into a fresh DocumentSaveDTO. Property setters raise the shared
 * _isDirty flag, and that flag together with permissions decides which commands are enabled. Each
 * action sets _actionType and _requiredPermisssion right before calling Save; DispatchSaveRequest
 * and GetSavePermission read them back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.IO;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    /// <summary>
    /// Prism is told not to keep this view alive in its region after it is navigated away from.
    /// </summary>
    [Export(typeof(IAllDocumentTypesAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class AllDocumentTypesTypesAddEditViewModel : AddEditRecordListViewModel<DocumentSaveDTO>, IAllDocumentTypesAddEditViewModel
    {
        #region Fields

        /// <summary>
        /// Used as ImageDocFilter on both navigation paths. It allows Html and PowerPoint files,
        /// which are not in the checklist extension list, so such files can be attached but never
        /// marked as checklists.
        /// </summary>
        private const string _documentFilter = @"Document Files(*.Doc;*.Docx;*.PDF;*.txt;*.Html;*.xls;*.xlsx;*.ppt;*.pptx))|*.Doc;*.Docx;*.PDF;*.txt;*.Html;*.xls;*.xlsx;*.ppt;*.pptx";

        /// <summary>
        /// Ids passed in by navigation. When editing, only the first is used as the pack to search;
        /// on save, all of them are sent as TrayIDList.
        /// </summary>
        private IList<Guid> _idList;

        private ObservableCollection<KeyValuePair<int, DocumentTypeEnum>> _documentTypes;
        #endregion

        #region Constructor

        private readonly ILookupsDataService _dataService;
        private readonly DelegateCommand _assignDocumentCommand;
        private readonly DelegateCommand _updateDocumentCommand;
        private readonly DelegateCommand _removeDocumentCommand;
        private readonly DelegateCommand _viewDocumentCommand;
        private DocumentTypeEnum _documentType { get; set; }
        /// <summary>
        /// Returned by GetSavePermission, so it must match the action about to be saved.
        /// </summary>
        private PermissionEnum _requiredPermisssion;
        /// <summary>
        /// Read by DispatchSaveRequest both as the request Action and to choose what happens after
        /// a successful save.
        /// </summary>
        private ActionTypeEnum _actionType;
        private List<PackDocumentDTO> _packDocuments;
        private PackDocumentDTO _selectedDocument;
        /// <summary>
        /// Set by any setter change through ResetDirtyFlag, or by an upload while editing. Cleared
        /// by ResetModel, GetPackDocuments and InitViewData. Update needs it true; Remove and View
        /// need it false; a selection change asks for confirmation while it is true.
        /// </summary>
        private bool _isDirty;
        private bool _isViewOnly = false;
        /// <summary>
        /// Holds only the name of a newly uploaded file. It is cleared on selection change, while
        /// Model.DocumentName carries the stored original name, so the DocumentName property stays
        /// empty until a file is chosen.
        /// </summary>
        private string _documentName;
        /// <summary>
        /// Entries are upper case without a dot, which is the form CheckIfChecklistAllowed reduces
        /// extensions to before comparing.
        /// </summary>
        private List<string> _allowedChecklistExtensions;
        private bool _enableChecklistOption;


        [ImportingConstructor]
        public AllDocumentTypesTypesAddEditViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            // Each command is paired with its can-execute predicate; CheckButtonSettings makes the
            // UI query them again.
            this._assignDocumentCommand = new DelegateCommand(this.AssignDocument, this.CanAssign);
            this._updateDocumentCommand = new DelegateCommand(this.UpdateDocument, this.CanUpdate);
            this._removeDocumentCommand = new DelegateCommand(this.RemoveDocument, this.CanRemove);
            this._viewDocumentCommand = new DelegateCommand(this.ViewDocument, this.CanView);
            _allowedChecklistExtensions = new List<string>() { "DOC", "DOCX", "PDF", "TXT", "XLS", "XLSX" };
        }

        #endregion

        #region Properties

        public ICommand AssignDocumentCommand
        {
            get { return _assignDocumentCommand; }
        }

        public ICommand UpdateDocumentCommand
        {
            get { return _updateDocumentCommand; }
        }

        public ICommand RemoveDocumentCommand
        {
            get { return _removeDocumentCommand; }
        }

        public ICommand ViewDocumentCommand
        {
            get { return _viewDocumentCommand; }
        }
        /// <summary>
        /// Gets or sets the document type associated with the document
        /// </summary>
        public DocumentTypeEnum DocumentType
        {
            get { return Model.NewDocumentType; }
            set
            {
                if (Model.NewDocumentType != value)
                {
                    Model.NewDocumentType = value;
                    ResetDirtyFlag();
                    RaisePropertyChanged(() => DocumentType);
                }
            }
        }

        public bool IsDefault
        {
            get { return Model.IsDefault; }
            set
            {
                if (Model.IsDefault != value)
                {
                    Model.IsDefault = value;
                    ResetDirtyFlag();
                    RaisePropertyChanged(() => IsDefault);
                }
            }
        }

        public bool IsChecklist
        {
            get { return Model.IsChecklist; }
            set
            {
                if (Model.IsChecklist != value)
                {
                    Model.IsChecklist = value;
                    ResetDirtyFlag();
                    RaisePropertyChanged(() => IsChecklist);

                    // Checklist and print-with-checklist are kept exclusive here: turning
                    // IsChecklist on clears PrintWithChecklist through its setter. In ResetModel,
                    // PrintWithChecklist is assigned after IsChecklist, so a stored document with
                    // both true ends with both true.
                    if (value)
                    {
                        PrintWithChecklist = false;
                    }
                }
            }
        }

        public bool PrintWithChecklist
        {
            get { return Model.PrintWithChecklist; }
            set
            {
                if (Model.PrintWithChecklist != value)
                {
                    Model.PrintWithChecklist = value;
                    ResetDirtyFlag();
                    RaisePropertyChanged(() => PrintWithChecklist);
                }
            }
        }

        public string DocumentTitle
        {
            get { return Model.DocumentTitle; }
            set
            {
                if (Model.DocumentTitle != value)
                {
                    Model.DocumentTitle = value;
                    ResetDirtyFlag();
                    RaisePropertyChanged(() => DocumentTitle);
                }
            }
        }

        /// <summary>
        /// Backed by its own field but mirrored into Model.DocumentName, which is what CanAssign
        /// and CheckIfChecklistAllowed read.
        /// </summary>
        public string DocumentName
        {
            get { return _documentName; }
            set
            {
                if (_documentName != value)
                {
                    _documentName = value;
                    Model.DocumentName = value;
                    ResetDirtyFlag();
                    RaisePropertyChanged(() => DocumentName);
                }
            }
        }

        public string DocumentNotes
        {
            get { return Model.DocumentNotes; }
            set
            {
                if (Model.DocumentNotes != value)
                {
                    Model.DocumentNotes = value;
                    ResetDirtyFlag();
                    RaisePropertyChanged(() => DocumentNotes);
                }
            }
        }

        public PackDocumentDTO SelectedDocument
        {
            get { return _selectedDocument; }
            // The field is not assigned here. OnDocumentSelectionChange may ask for confirmation
            // first, and if the user declines, _selectedDocument keeps its old value.
            set
            {
                if (_selectedDocument != value)
                {
                    OnDocumentSelectionChange(value);
                }
            }
        }

        public bool IsViewOnly
        {
            get 
            { 
                // True when navigation asked for view-only, or when editing without either remove
                // or update permission. For example, a user holding only UpdadteDocument is not
                // view-only.
                return _isViewOnly || (IsEditing
                    && !AuthorizationService.HasPermission(PermissionEnum.RemoveDocument)
                    && !AuthorizationService.HasPermission(PermissionEnum.UpdadteDocument)); 
            }
        }

        public bool IsNotReplaceDocument
        {
            get
            {
                return IsViewOnly || IsEditing;
            }
        }

        public bool EnableChecklistOption
        {
            get
            {
                return !IsViewOnly && _enableChecklistOption;
            }
        }

        public string BrowserBtnText
        {
            get
            {
                return IsEditing ? "Replace" : "Select";
            }
        }

        #endregion

        public ObservableCollection<KeyValuePair<int, DocumentTypeEnum>> DocumentTypes
        {
            get { return _documentTypes; }
            set
            {
                if (_documentTypes != value)
                {
                    _documentTypes = value;
                    RaisePropertyChanged(() => DocumentTypes);
                }
            }
        }

        public List<PackDocumentDTO> PackDocuments
        {
            get { return _packDocuments; }
            set
            {
                if (_packDocuments != value)
                {
                    _packDocuments = value;
                    RaisePropertyChanged(() => PackDocuments);
                }
            }
        }

        /// <summary>
        /// Needs only a file name in Model. When editing, ResetModel fills it with the selected
        /// document's original name, so this also holds for a selected existing document.
        /// </summary>
        private bool CanAssign()
        {
            return !string.IsNullOrEmpty(Model.DocumentName);
        }

        private void AssignDocument()
        {
            if (!CanAssign())
            {
                throw new InvalidOperationException();
            }

            // On success, DispatchSaveRequest navigates back for an Insert.
            _actionType = ActionTypeEnum.Insert;
            _requiredPermisssion = PermissionEnum.AssignDocument;

            Save();
        }

        private bool CanUpdate()
        {
            // Update needs unsaved changes, the update permission and a selected document.
            return _isDirty
                && AuthorizationService.HasPermission(PermissionEnum.UpdadteDocument)
                && SelectedDocument != null;
        }

        private void UpdateDocument()
        {
            if (!CanUpdate())
            {
                throw new InvalidOperationException();
            }

            _actionType = ActionTypeEnum.Update;
            _requiredPermisssion = PermissionEnum.UpdadteDocument;

            Save();
        }

        private bool CanRemove()
        {
            // Requires no pending edits, so changes must be updated or discarded before a document
            // can be removed.
            return AuthorizationService.HasPermission(PermissionEnum.RemoveDocument)
                && SelectedDocument != null
                && !_isDirty;
        }

        private void RemoveDocument()
        {
            if (!CanRemove())
            {
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest("Remove", "Are you sure you wish to remove the selected document?", (Confirmed) =>
            {
                if (Confirmed)
                {
                    // Action and permission are set only after confirmation, so declining leaves
                    // the previous values in place.
                    _actionType = ActionTypeEnum.Remove;
                    _requiredPermisssion = PermissionEnum.RemoveDocument;

                    Save();
                }
            });
        }

        private bool CanView()
        {
            return SelectedDocument != null
                && !_isDirty;
        }

        private void ViewDocument()
        {
            if (!CanView())
            {
                throw new InvalidOperationException();
            }

            try
            {
                // Fetches the stored file for the selected id. A failed response, or one without
                // an entity, shows the server's reason or a default message, and the catch reports
                // any exception thrown out of the dispatch call.
                DataService.DispatchRequest<GetPackDocumentRequest, GetDocumentResponse>(new GetPackDocumentRequest { EntityId = SelectedDocument.Id }, response =>
                {
                    if (response.IsSuccess && response.Entity != null)
                    {
                        DocumentHelper.OpenDocument(response.Entity.FileStream, response.Entity.FileName);
                    }
                    else
                    {
                        string failureReason = "Document not found";
                        if (!string.IsNullOrEmpty(response.FailureReason))
                        {
                            failureReason = response.FailureReason;
                        }
                        RaiseNotificationRequest("No Associated Document", failureReason);
                    }
                });
            }
            catch (Exception ex)
            {
                RaiseNotificationRequest("No Associated Document", ex.Message);
            }
        }

        private void GetPackDocuments()
        {
            // Only the edit path has a pack to list; on the add path this does nothing.
            if (IsEditing)
            {
                DataService.DispatchRequest<SearchPackDocumentRequest, PackDocumentSearchResponse>(new SearchPackDocumentRequest
                {
                    EntityFilter = new PackDocumentFilterDTO
                    {
                        PackId = _idList.FirstOrDefault()
                    }
                }, response =>
                   {
                       // A null entity list shows the failure and keeps the current list and
                       // selection untouched.
                       if (response.Entities == null)
                       {
                           RaiseNotificationRequest("Error", response.FailureReason);
                           return;
                       }

                       // Cleared before reselecting so the SelectedDocument setter below applies
                       // at once instead of asking to discard changes.
                       _isDirty = false;
                       PackDocuments = response.Entities.OrderByDescending(x => x.LastUpdateDate).ToList();

                       // After an update or remove, the list holds new instances, so the previous
                       // selection is found again by id. If it was removed, the lookup yields
                       // null, which resets the model through the setter before the fallbacks
                       // below run.
                       if (SelectedDocument != null)
                       {
                           SelectedDocument = PackDocuments.FirstOrDefault(x => x.Id == SelectedDocument.Id);
                       }

                       // Fallback order is default document, then checklist, then the newest,
                       // since the list is sorted by last update date descending.
                       if (SelectedDocument == null)
                       {
                           SelectedDocument = PackDocuments.FirstOrDefault(x => x.IsDefault);

                           if (SelectedDocument == null)
                           {
                               SelectedDocument = PackDocuments.FirstOrDefault(x => x.IsChecklist);
                           }

                           if (SelectedDocument == null)
                           {
                               SelectedDocument = PackDocuments.FirstOrDefault();
                           }
                       }

                       // With no documents left, the form is reset to an empty model.
                       if (SelectedDocument == null)
                       {
                           CreateDefaultModel();
                       }
                       else
                       {
                           ResetModel();
                       }
                   });
            }
        }

        /// <summary>
        /// Example: "Report.pdf" gives ".pdf", then "pdf", then "PDF", which matches and enables
        /// the option. "page.html" gives "HTML", which does not match, and a name with no extension
        /// gives an empty string and is also rejected.
        /// </summary>
        private void CheckIfChecklistAllowed()
        {
            _enableChecklistOption = false;
            if (!string.IsNullOrEmpty(Model.DocumentName))
            {
                string extension = Path.GetExtension(Model.DocumentName).Replace(".", string.Empty);

                string result = _allowedChecklistExtensions.Where(x => x.Equals(extension.ToUpper())).FirstOrDefault();
                if (!string.IsNullOrEmpty(result))
                {
                    _enableChecklistOption = true;
                }
            }

            if (!_enableChecklistOption)
            {
                // Written on Model directly rather than through IsChecklist, so this neither marks
                // the view model dirty nor raises IsChecklist change here.
                Model.IsChecklist = false;
            }

            RaisePropertyChanged(() => EnableChecklistOption);
        }

        private void OnDocumentSelectionChange(PackDocumentDTO newSelectedDoc)
        {
            // Unsaved edits need confirmation before they are replaced. Declining leaves the
            // selection and model as they were.
            if (_isDirty)
            {
                RaiseConfirmInteractionRequest("Save", "Changes to the document have not been updated." + Environment.NewLine + "Do you wish to continue and lose the changes made?", (Confirmed) =>
                {
                    if (Confirmed)
                    {
                        DocumentSelectionChangeConfirmed(newSelectedDoc);
                    }
                });
            }
            else
            {
                DocumentSelectionChangeConfirmed(newSelectedDoc);
            }
        }

        private void DocumentSelectionChangeConfirmed(PackDocumentDTO newSelectedDoc)
        {
            _selectedDocument = newSelectedDoc;
            // Clears any uploaded file name so it is not shown against the newly selected
            // document.
            _documentName = string.Empty;
            RaisePropertyChanged(() => SelectedDocument);
            ResetModel();
        }

        private void ResetModel()
        {
            if (SelectedDocument != null)   //Existing Item Document
            {
                // A fresh DTO carries the id, last update date and original name. DocumentStream
                // is left unset, so no file content is sent unless one is uploaded.
                Model = new DocumentSaveDTO
                {
                    DocumentID = SelectedDocument.Id,
                    LastUpdateDate = SelectedDocument.LastUpdateDate,
                    DocumentName = SelectedDocument.OriginalDocumentName
                };
                DocumentNotes = SelectedDocument.DocumentNote;
                DocumentTitle = string.IsNullOrEmpty(SelectedDocument.Title) ? SelectedDocument.OriginalDocumentName : SelectedDocument.Title;
                IsDefault = SelectedDocument.IsDefault;
                IsChecklist = SelectedDocument.IsChecklist;
                PrintWithChecklist = SelectedDocument.PrintWithChecklist;
                DocumentType = SelectedDocument.DocumentType;
                CheckIfChecklistAllowed();
            }
            else
            {
                CreateDefaultModel();
            }

            // Raised explicitly because the setters above skip unchanged values. For example, if
            // the previous model and the new document both have IsDefault false, the setter raises
            // nothing, yet the model instance behind the binding has changed.
            RaisePropertyChanged(() => DocumentNotes);
            RaisePropertyChanged(() => DocumentTitle);
            RaisePropertyChanged(() => IsDefault);
            RaisePropertyChanged(() => IsChecklist);
            RaisePropertyChanged(() => PrintWithChecklist);
            RaisePropertyChanged(() => DocumentType);
            // Cleared after the setters, which had each marked the model dirty while it was being
            // filled.
            _isDirty = false;
            CheckButtonSettings();
        }

        private void ResetDirtyFlag()
        {
            // Sets the flag to true, then refreshes every command and browse state.
            if (!_isDirty)
            {
                _isDirty = true;
            }

            CheckButtonSettings();
        }

        private void CheckButtonSettings()
        {
            _assignDocumentCommand.RaiseCanExecuteChanged();
            _removeDocumentCommand.RaiseCanExecuteChanged();
            _updateDocumentCommand.RaiseCanExecuteChanged();
            _viewDocumentCommand.RaiseCanExecuteChanged();
            BrowseCommandCanExecuteChanged();
        }

        protected override bool CanBrowse()
        {
            // When editing, browsing replaces the selected document's file, so it is blocked until
            // one is selected.
            if (IsEditing
                && SelectedDocument == null)
            {
                return false;
            }

            return base.CanBrowse();
        }

        protected override void CreateDefaultModel()
        {
            Model = new DocumentSaveDTO();
        }

        /// <summary>
        /// Resets per-navigation state, since the base initialisation runs again for each use of
        /// the view.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            _isDirty = false;
            _isViewOnly = false;
            _selectedDocument = null;
            _documentName = string.Empty;

            // All three entries share the same key.
            this.DocumentTypes = new ObservableCollection<KeyValuePair<int, DocumentTypeEnum>>();
            this.DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Pallet));
            this.DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Item));
            this.DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Unsterile));
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Commands are re-queried once navigation has set IsEditing, the ids and permissions
            // that their predicates read.
            CheckButtonSettings();
        }

        protected override void DispatchSaveRequest(Action<DocumentSaveDTO> onSaved)
        {
            // Every navigated id is sent, so an insert attaches the document to all of them.
            Model.TrayIDList = _idList.ToList();

            DataService.DispatchRequest<SaveDocumentToTrayRequest, SaveDocumentResponse>(new SaveDocumentToTrayRequest
            {
                Entity = Model,
                Action = _actionType
            }, response =>
            {
                if (response.IsSuccess)
                {
                    // An insert leaves the screen. An update or remove stays, notifies and reloads
                    // the list, which reselects by id and clears the dirty flag.
                    if (_actionType == ActionTypeEnum.Insert)
                    {
                        GoBack();
                    }
                    else
                    {
                        switch (_actionType)
                        {
                            case ActionTypeEnum.Update:
                                RaiseNotificationRequest("Saved", "Changes saved successfully.");
                                break;
                            case ActionTypeEnum.Remove:
                                RaiseNotificationRequest("Deleted", "Document deleted successfully.");
                                break;
                        }
                        GetPackDocuments();
                    }
                    // Every successful action publishes this event with a null payload.
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                }
                else
                {
                    // On failure the model and dirty flag are left as they were, so the user can
                    // retry.
                    RaiseNotificationRequest("Error", response.FailureReason);
                }
            });
        }

        protected override PermissionEnum GetSavePermission()
        {
            return _requiredPermisssion;
        }

        protected override void OnNavigateToViewForAdding(IList<Guid> idList, Action callback)
        {
            // View-only is forced off, and Assign permission applies to the save that follows.
            IsEditing = false;
            _isViewOnly = false;
            _idList = idList;
            Title = "Add Item Document";
            _requiredPermisssion = PermissionEnum.AssignDocument;

            // The callback runs before the filter is set, so anything it triggers sees the
            // previous ImageDocFilter.
            callback();

            this.ImageDocFilter = _documentFilter;
        }

        protected override void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
        {
            Title = "Item Document Management";
            IsEditing = true;
            _idList = idList;
            _requiredPermisssion = PermissionEnum.UpdadteDocument;

            // The search is dispatched before the callback and before the view-only flag is read
            // from the context.
            GetPackDocuments();

            callback();

            this.ImageDocFilter = _documentFilter;

            string viewOnlyKey = GetValueFromContext("IsViewOnly");
            if (!string.IsNullOrEmpty(viewOnlyKey))
            {
                // Boolean.Parse accepts only "true" or "false", in any case, and throws
                // FormatException for any other value.
                _isViewOnly = Boolean.Parse(viewOnlyKey);
            }

            if (_isViewOnly)
            {
                Title = "View Item Document";
            }
        }

        protected override void Uploader(string filename, Stream data, bool invalidfile = false)
        {
            // Reads the whole stream into memory. The length is cast to int, so the stream must
            // report its length and be under 2 GB.
            byte[] buffer = new BinaryReader(data).ReadBytes((int)data.Length);
            Model.DocumentStream = buffer;
            DocumentName = filename;
            // The DocumentName setter marks the model dirty only when the name changes, so
            // re-uploading a file with the same name while editing still needs this to allow
            // Update.
            if (IsEditing)
            {
                _isDirty = true;
            }
            RaisePropertyChanged(() => DocumentName);

            // A new extension can enable or disable the checklist option and clear IsChecklist.
            CheckIfChecklistAllowed();

            CheckButtonSettings();
            return;
        }
    }
}
