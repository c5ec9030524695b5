/*
 * Adds a document to stock items, or manages the documents already attached to one stock item. In
 * add mode, the user picks a file through Uploader, which fills the model's name and bytes and
 * enables the assign command. In edit mode, GetStockDocuments loads the stock's documents and
 * chooses a selection, and ResetModel copies that selection into a fresh DocumentSaveDTO. Setters
 * mark the model dirty, which enables update and blocks remove, view and silent reselection. Each
 * command sets _actionType and _requiredPermisssion before calling the inherited Save, and the
 * GetSavePermission and DispatchSaveRequest overrides read those fields back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	[Export(typeof(IStockDocumentAddEditViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public sealed class StockDocumentAddEditViewModel : AddEditRecordListViewModel<DocumentSaveDTO>, IStockDocumentAddEditViewModel
	{
		/// <summary>
		/// Ids passed in by navigation. In edit mode only the first is used, as the StockId filter;
		/// on save the whole list is copied into TrayIDList.
		/// </summary>
		private IList<Guid> _idList;
		private ObservableCollection<KeyValuePair<int, DocumentTypeEnum>> _documentTypes;

		/// <summary>
		/// Assigned to ImageDocFilter by both navigation handlers; the text before the bar is the
		/// label and the text after it is the list of patterns.
		/// </summary>
		private const string _documentFilter =
			"Document Files(*.Doc;*.Docx;*.PDF;*.txt;*.Html;*.xls;*.xlsx;*.ppt;*.pptx))|*.Doc;*.Docx;*.PDF;*.txt;*.Html;*.xls;*.xlsx;*.ppt;*.pptx";

		private readonly ILookupsDataService _dataService;

		private readonly DelegateCommand _assignDocumentCommand;
		private readonly DelegateCommand _updateDocumentCommand;
		private readonly DelegateCommand _removeDocumentCommand;
		private readonly DelegateCommand _viewDocumentCommand;

		/// <summary>
		/// Set by each command just before Save and returned unchanged by GetSavePermission.
		/// </summary>
		private PermissionEnum _requiredPermisssion;
		private ActionTypeEnum _actionType;
		private List<StockDocumentDTO> _stockDocuments;

		private StockDocumentDTO _selectedDocument;

		/// <summary>
		/// Set true by ResetDirtyFlag and by Uploader in edit mode; cleared by ResetModel,
		/// GetStockDocuments and InitViewData. It enables update, blocks remove and view, and makes
		/// a selection change ask for confirmation.
		/// </summary>
		private bool _isDirty;
		private bool _isViewOnly;
		/// <summary>
		/// Name of the file picked through Uploader; cleared on every selection change, so the
		/// field shows empty until a replacement is picked.
		/// </summary>
		private string _documentName;

		#region Properies

		private DocumentTypeEnum _documentType { get; set; }

		#endregion

		#region Ctor

		[ImportingConstructor]
		public StockDocumentAddEditViewModel(ILookupsDataService dataService)
		{
			_dataService = dataService;
			_assignDocumentCommand = new DelegateCommand(AssignDocument, CanAssign);
			_updateDocumentCommand = new DelegateCommand(UpdateDocument, CanUpdate);
			_removeDocumentCommand = new DelegateCommand(RemoveDocument, CanRemove);
			_viewDocumentCommand = new DelegateCommand(ViewDocument, CanView);
		}

		#endregion

		#region Commands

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

		#endregion

		#region Public Properties

		public DocumentTypeEnum DocumentType
		{
			get { return Model.NewDocumentType; }
			set
			{
				// Returning early on an equal value keeps a reassignment from marking the model
				// dirty.
				if (Model.NewDocumentType == value)
					return;

				Model.NewDocumentType = value;
				ResetDirtyFlag();
				RaisePropertyChanged(() => DocumentType);
			}
		}

		public bool IsDefault
		{
			get { return Model.IsDefault; }
			set
			{
				if (Model.IsDefault == value)
					return;

				Model.IsDefault = value;
				ResetDirtyFlag();
				RaisePropertyChanged(() => IsDefault);
			}
		}

		public string DocumentTitle
		{
			get { return Model.DocumentTitle; }
			set
			{
				if (Model.DocumentTitle == value)
					return;

				Model.DocumentTitle = value;
				ResetDirtyFlag();
				RaisePropertyChanged(() => DocumentTitle);
			}
		}

		

		public string DocumentName
		{
			get { return _documentName; }
			set
			{
				if (_documentName == value)
					return;

				_documentName = value;
				// Kept in step with the field because CanAssign reads Model.DocumentName. If the
				// field is already empty, the early return leaves a new model's name null, which
				// CanAssign treats the same as empty.
				Model.DocumentName = value;
				ResetDirtyFlag();
				RaisePropertyChanged(() => DocumentName);
			}
		}


		public string DocumentNotes
		{
			get { return Model.DocumentNotes; }
			set
			{
				if (Model.DocumentNotes == value)
					return;

				Model.DocumentNotes = value;
				ResetDirtyFlag();
				RaisePropertyChanged(() => DocumentNotes);
			}
		}

		public StockDocumentDTO SelectedDocument
		{
			get { return _selectedDocument; }
			set
			{
				if (_selectedDocument == value)
					return;

				// The field is not set here; if the user declines the confirmation, the previous
				// selection stays.
				OnDocumentSelectionChange(value);
			}
		}

		public bool IsViewOnly
		{
			// Because && binds tighter than ||, this is true when the flag is set, or when editing
			// and the user has neither delete nor update permission; for example, an editor
			// holding only update permission is not view-only.
			get { return _isViewOnly || IsEditing && !AuthorizationService.HasPermission(PermissionEnum.DeleteStockDocument) && !AuthorizationService.HasPermission(PermissionEnum.UpdateStockDocument); }
		}

		public bool IsNotReplaceDocument
		{
			get { return IsViewOnly || IsEditing; }
		}

		public string BrowserBtnText
		{
			get
			{
				return IsEditing ? "Replace" : "Select";
			}
		}

		#endregion

		private void OnDocumentSelectionChange(StockDocumentDTO newSelectedDoc)
		{
			// With unsaved edits, the switch runs only inside the confirmation callback, and only
			// if confirmed.
			if (_isDirty == true)
			{
				RaiseConfirmInteractionRequest("Save",
					"Changes to the document have not been updated." + Environment.NewLine + "Do you wish to continue and lose the changes made?",
					confirmed =>
					{
						if (confirmed)
						{
							DocumentSelectionChangeConfirmed(newSelectedDoc);
						}
					});
				return;
			}

			DocumentSelectionChangeConfirmed(newSelectedDoc);
		}

		private void DocumentSelectionChangeConfirmed(StockDocumentDTO newSelectedDoc)
		{
			_selectedDocument = newSelectedDoc;
			// Cleared without the setter, so neither Model.DocumentName nor the dirty flag changes
			// here.
			_documentName = string.Empty;
			RaisePropertyChanged(() => SelectedDocument);

			// A null selection keeps the current model.
			if (newSelectedDoc != null)
			{
				ResetModel();
			}
		}

		private void ResetModel()
		{
			// The new model carries only the id and timestamp; the remaining values come from the
			// selection through the setters. A title of "" with an original name of "spec.pdf"
			// shows "spec.pdf".
			Model = new DocumentSaveDTO
			{
				DocumentID = SelectedDocument.Id,
				LastUpdateDate = SelectedDocument.LastUpdateDate
			};

			DocumentNotes = SelectedDocument.DocumentNote;
			DocumentTitle = string.IsNullOrEmpty(SelectedDocument.Title) ? SelectedDocument.OriginalDocumentName : SelectedDocument.Title;
			IsDefault = SelectedDocument.IsDefault;
			DocumentType = SelectedDocument.DocumentType;
			DocumentName = string.Empty;

			RaisePropertyChanged(() => DocumentName);
			RaisePropertyChanged(() => DocumentNotes);
			RaisePropertyChanged(() => DocumentTitle);
			RaisePropertyChanged(() => IsDefault);
			RaisePropertyChanged(() => DocumentType);

			// The setters above have marked the model dirty, so the flag is cleared to make a
			// freshly loaded document count as unchanged.
			_isDirty = false;

			_updateDocumentCommand.RaiseCanExecuteChanged();
			_viewDocumentCommand.RaiseCanExecuteChanged();
			_removeDocumentCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Sets the flag to true rather than clearing it, then refreshes the three commands whose
		/// availability depends on it. Assign does not read the flag and is not refreshed here.
		/// </summary>
		private void ResetDirtyFlag()
		{
			if (_isDirty == false)
			{
				_isDirty = true;
			}

			_updateDocumentCommand.RaiseCanExecuteChanged();
			_removeDocumentCommand.RaiseCanExecuteChanged();
			_viewDocumentCommand.RaiseCanExecuteChanged();
		}

		#region Lookups

		public ObservableCollection<KeyValuePair<int, DocumentTypeEnum>> DocumentTypes
		{
			get { return _documentTypes; }
			set
			{
				if (_documentTypes == value)
					return;

				_documentTypes = value;
				RaisePropertyChanged(() => DocumentTypes);
			}
		}

		#endregion

		#region Stock Related Documents

		public List<StockDocumentDTO> StockDocuments
		{
			get { return _stockDocuments; }
			set
			{
				if (_stockDocuments == value)
					return;

				_stockDocuments = value;
				RaisePropertyChanged(() => StockDocuments);
			}
		}

		#endregion

		#region Can/Do action Callbacks

		private bool CanAssign()
		{
			// Enabled once a file has been picked; a null or empty name disables it.
			return !string.IsNullOrEmpty(Model.DocumentName);
		}

		private void AssignDocument()
		{
			// Guards direct calls that bypass the command's CanExecute check.
			if (!CanAssign()) throw new InvalidOperationException();

			_actionType = ActionTypeEnum.CreateNew;
			_requiredPermisssion = PermissionEnum.CreateStockDocument;
			Save();
		}

		private bool CanUpdate()
		{
			// Requires pending edits, update permission and a selected document.
			return _isDirty && AuthorizationService.HasPermission(PermissionEnum.UpdateStockDocument) && SelectedDocument != null;
		}

		private void UpdateDocument()
		{
			if (!CanUpdate()) throw new InvalidOperationException();

			_actionType = ActionTypeEnum.Update;
			_requiredPermisssion = PermissionEnum.UpdateStockDocument;
			Save();
		}

		private bool CanRemove()
		{
			// Removal is allowed only when there are no pending edits, so unsaved changes cannot
			// be lost by a delete.
			return AuthorizationService.HasPermission(PermissionEnum.DeleteStockDocument) && SelectedDocument != null && _isDirty == false;
		}

		private void RemoveDocument()
		{
			if (!CanRemove()) throw new InvalidOperationException();

			// Action and permission are set only inside the callback, so declining leaves both at
			// their previous values.
			RaiseConfirmInteractionRequest("Remove", "Are you sure you wish to remove the selected document?", confirmed =>
			{ if (confirmed) { _actionType = ActionTypeEnum.Delete; _requiredPermisssion = PermissionEnum.DeleteStockDocument; this.Save(); } });
		}

		private bool CanView()
		{
			return SelectedDocument != null && !_isDirty;
		}

		private void ViewDocument()
		{
			if (!CanView()) throw new InvalidOperationException();

			try
			{
				// Fetches the stored file by id; on success it is opened by DocumentHelper with
				// its stream and file name.
				DataService.DispatchRequest<GetStockDocumentRequest, GetDocumentResponse>(new GetStockDocumentRequest { EntityId = SelectedDocument.Id },
					response =>
					{
						if (response.IsSuccess && response.Entity != null)
						{
							DocumentHelper.OpenDocument(response.Entity.FileStream, response.Entity.FileName);
							return;
						}
						// The failure reason from the response replaces the default message when
						// one is given.
						var message = "Document not found";
						if (!string.IsNullOrEmpty(response.FailureReason))
						{
							message = response.FailureReason;
						}
						RaiseNotificationRequest("No Associated Document", message);
					});
			}
			catch (Exception ex)
			{
				// Exceptions raised while dispatching are shown with the same title as a failed
				// response.
				RaiseNotificationRequest("No Associated Document", ex.Message);
			}
		}

		#endregion

		#region Data Collection

		private void GetStockDocuments()
		{
			// Only edit mode has an existing list to load.
			if (IsEditing)
			{
				DataService.DispatchRequest<SearchStockDocumentRequest,
					StockDocumentSearchResponse>(new SearchStockDocumentRequest {EntityFilter = new StockDocumentFilterDTO{ StockId = _idList.FirstOrDefault()}}, response =>
						{
							// A null list is treated as a failure and leaves the current selection
							// and model as they are.
							if (response.Entities == null)
							{
								RaiseNotificationRequest("Error", response.FailureReason);
								return;
							}

							// Cleared first so the reselection below does not raise the
							// unsaved-changes prompt.
							_isDirty = false;
							StockDocuments = response.Entities.OrderByDescending(x => x.LastUpdateDate).ToList();

							// The order of preference is the same id as before, then the default
							// document, then the newest. For example, after an update the edited
							// document stays selected; after a delete the default is picked, or
							// else the newest.
							if (SelectedDocument != null)
							{
								// The reloaded object is a different instance, so the setter
								// passes it on even when the id matches.
								SelectedDocument = StockDocuments.FirstOrDefault(x => x.Id == SelectedDocument.Id);
							}
		
							if (SelectedDocument == null)
							{
								SelectedDocument = StockDocuments.FirstOrDefault(x => x.IsDefault);
								if (SelectedDocument == null)
								{
									SelectedDocument = StockDocuments.FirstOrDefault();
								}
							}

							// An empty list falls back to a blank model.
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

		#endregion

		#region Overriden methods

		protected override void CreateDefaultModel()
		{
			Model = new DocumentSaveDTO();
		}

		protected override void InitViewData()
		{
			base.InitViewData();

			// Fields are reset directly rather than through the setters, so no dirty flag or
			// confirmation prompt is triggered.
			this._isDirty = false;
			this._isViewOnly = false;
			this._selectedDocument = null;
			this._documentName = string.Empty;

			DocumentTypes = new ObservableCollection<KeyValuePair<int, DocumentTypeEnum>>();
			// The lookup offers three document types.
			DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Regulation));
			DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Procedure));
			DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Other));
		}

		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			base.OnNavigatedToView(navigationContext, callback);
		}


		protected override void DispatchSaveRequest(Action<DocumentSaveDTO> onSaved)
		{
			// Every save, whether create, update or delete, sends the full id list.
			this.Model.TrayIDList = _idList.ToList();

			DataService.DispatchRequest<SaveDocumentToStockRequest, SaveDocumentResponse>(new SaveDocumentToStockRequest { Entity = this.Model, Action = this._actionType }, response =>
			{
				if (response.IsSuccess)
				{
					// After a create the view is left; after an update or delete the view stays
					// and the list is reloaded.
					if (_actionType == ActionTypeEnum.CreateNew)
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
							case ActionTypeEnum.Delete:
								RaiseNotificationRequest("Deleted", "Document deleted successfully.");
								break;
						}

						GetStockDocuments();
					}

					// Publishes the StockFullDTO event with a null payload after any successful
					// save.
					EventAggregator.GetEvent<CompositePresentationEvent<StockFullDTO>>().Publish(null);
					return;
				}

				// On failure the list is not reloaded and the model keeps the user's values.
				RaiseNotificationRequest("Error", response.FailureReason);
			});
		}

		protected override PermissionEnum GetSavePermission()
		{
			return _requiredPermisssion;
		}

		#endregion

		#region Overrided event handlers

		protected override void OnNavigateToViewForAdding(IList<Guid> idList, Action callback)
		{
			IsEditing = false;
			_isViewOnly = false;
			_idList = idList;

			Title = "Add Stock Document";

			_requiredPermisssion = PermissionEnum.CreateStockDocument;

			// The callback runs before the file filter is assigned.
			callback.Invoke();

			ImageDocFilter = _documentFilter;

		}

		protected override void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
		{
			Title = "Stock Document Management";
			IsEditing = true;
			_idList = idList;
			_requiredPermisssion = PermissionEnum.UpdateStockDocument;

			GetStockDocuments();

			callback.Invoke();

			ImageDocFilter = _documentFilter;

			// Read from the navigation context; bool.Parse accepts "true" or "false" in any case
			// and throws FormatException for other text.
			var isViewOnly = GetValueFromContext("IsViewOnly");
			if (!string.IsNullOrEmpty(isViewOnly))
			{
				_isViewOnly = bool.Parse(isViewOnly);
			}

			if (_isViewOnly)
			{
				Title = "View Stock Document";
			}
		}

		/// <summary>
		/// Reads the whole stream into memory, reading until every byte has arrived; the cast to
		/// int limits files to int.MaxValue bytes.
		/// </summary>
		protected override void Uploader(string filename, Stream data, bool invalidfile = false)
		{
			var bytes = new BinaryReader(data).ReadBytes((int)data.Length);
			Model.DocumentStream = bytes;
			DocumentName = filename;

			// In add mode, assign depends only on the file name. In edit mode, a picked file
			// counts as a change, which enables update and blocks remove and view.
			if (IsEditing)
			{
				_isDirty = true;
			}

			RaisePropertyChanged(() => DocumentName);
			// All four commands are refreshed because the name, the bytes and the dirty flag may
			// have changed together.
			_assignDocumentCommand.RaiseCanExecuteChanged();
			_removeDocumentCommand.RaiseCanExecuteChanged();
			_updateDocumentCommand.RaiseCanExecuteChanged();
			_viewDocumentCommand.RaiseCanExecuteChanged();
		}
		#endregion
	}
}
