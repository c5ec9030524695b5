/*
 * Lets the user apply one set of document fields (an uploaded file, a note, a title, a type and a
 * default flag) to many stock documents in a single request. OnNavigatedToView parses a document
 * type from the navigation context into _documentType. OnNavigateToViewForEditing then stores the
 * target ids, clears the name and copies that type into the model. Uploader fills the model's
 * bytes and name, and each model-backed setter re-queries UpdateCommand. Update saves through
 * DispatchSaveRequest, which sends one BulkUpdateStockDocumentRequest and, on success, publishes a
 * StockFullDTO and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    /// <summary>
    /// MEF exports the class under the interface contract. KeepAlive=false lets Prism drop the
    /// instance from its region once it is deactivated, so each visit starts from a fresh view
    /// model.
    /// </summary>
    [Export(typeof(IBulkUpdateStockDocumentViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class BulkUpdateStockDocumentViewModel : EditRecordListViewModel<BulkUpdateStockDocumentDTO>, IBulkUpdateStockDocumentViewModel
    {
        private ObservableCollection<KeyValuePair<int, DocumentTypeEnum>> _documentTypes;
        private readonly DelegateCommand _updateCommand;
        /// <summary>
        /// Nullable, so an empty or unparseable navigation value leaves the type unset; it is
        /// filled in OnNavigatedToView and copied to the model only in OnNavigateToViewForEditing.
        /// </summary>
        private DocumentTypeEnum? _documentType { get; set; }
        /// <summary>
        /// Open-file dialog filter in "label|patterns" form, handed to ImageDocFilter when editing
        /// starts.
        /// </summary>
        private string _documentFilter = "Document Files(*.Doc;*.Docx;*.PDF;*.txt;*.Html;*.xls;*.xlsx;*.ppt;*.pptx))|*.Doc;*.Docx;*.PDF;*.txt;*.Html;*.xls;*.xlsx;*.ppt;*.pptx";

        [ImportingConstructor]
        public BulkUpdateStockDocumentViewModel(ILookupsDataService dataService)
        {
            // Update is the action and CanUpdate the guard; every model-backed setter below calls
            // RaiseCanExecuteChanged so bound buttons re-query the guard after each edit.
            _updateCommand = new DelegateCommand(Update, CanUpdate);
        }

        public ICommand UpdateCommand
        {
            get
            {
                return _updateCommand;
            }
        }

        public string Notes
        {
            get
            {
                return Model.DocumentNote;
            }

            set
            {
                if (Model.DocumentNote != value)
                {
                    Model.DocumentNote = value;
                    RaisePropertyChanged(() => Notes);
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public DocumentTypeEnum? DocumentType
        {
            get
            {
                return Model.DocumentType;
            }

            set
            {
                if (Model.DocumentType != value)
                {
                    Model.DocumentType = value;
                    RaisePropertyChanged(() => DocumentType);
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string DocumentTitle
        {
            get
            {
                return Model.Title;
            }

            set
            {
                if (Model.Title != value)
                {
                    Model.Title = value;
                    RaisePropertyChanged(() => DocumentTitle);
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool? IsDefault
        {
            get
            {
                return Model.IsDefault;
            }

            set
            {
                if (Model.IsDefault != value)
                {
                    Model.IsDefault = value;
                    RaisePropertyChanged(() => IsDefault);
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Set by Uploader to the picked file name and cleared to empty when editing starts.
        /// </summary>
        public string DocumentName
        {
            get
            {
                return Model.DocumentName;
            }

            set
            {
                if (Model.DocumentName != value)
                {
                    Model.DocumentName = value;
                    RaisePropertyChanged(() => DocumentName);
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string BrowserBtnText
        {
            get { return "Replace"; }
        }

        public ObservableCollection<KeyValuePair<int, DocumentTypeEnum>> DocumentTypes
        {
            get
            {
                return _documentTypes;
            }

            set
            {
                if (_documentTypes != value)
                {
                    _documentTypes = value;
                    RaisePropertyChanged(() => DocumentTypes);
                }
            }
        }

        /// <summary>
        /// Blocks the update only when there is nothing to apply: name, note and title all empty
        /// and IsDefault null. Example: all three empty with IsDefault false gives true, and a
        /// title alone also gives true. DocumentType is not checked.
        /// </summary>
        public bool CanUpdate()
        {
            if (string.IsNullOrEmpty(Model.DocumentName) && string.IsNullOrEmpty(Model.DocumentNote) && string.IsNullOrEmpty(Model.Title))
                return Model.IsDefault != null;

            return true;
        }

        private void Update()
        {
            // Re-checks the guard, so a call made while CanUpdate is false throws instead of
            // saving.
            if (!CanUpdate())
            {
                throw new InvalidOperationException();
            }
            Save();
        }


        protected override void InitViewData()
        {
            base.InitViewData();
            // Each entry pairs the same category value with a different DocumentTypeEnum, so the
            // enum half is what tells the picker entries apart.
            DocumentTypes = new ObservableCollection<KeyValuePair<int, DocumentTypeEnum>>();
            DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>((int)ImageAndDocumentTypeEnum.Document, DocumentTypeEnum.Document));
            DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>((int)ImageAndDocumentTypeEnum.Document, DocumentTypeEnum.Manual));
            DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>((int)ImageAndDocumentTypeEnum.Document, DocumentTypeEnum.Procedure));
        }

        protected override void CreateDefaultModel()
        {
            Model = new BulkUpdateStockDocumentDTO();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Read before the base call. Empty or unparseable text leaves _documentType at its
            // previous value, which is null on a fresh instance.
            string operatingDepartmentString = GetValueFromContext("DocumentOperationDocumentType"); 

            DocumentTypeEnum documentType;

            if(!string.IsNullOrEmpty(operatingDepartmentString))
                if (Enum.TryParse(operatingDepartmentString, out documentType))
                    _documentType = documentType;

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.AdminEditStockItem;
        }

        protected override void OnNavigateToViewForEditing(IList<System.Guid> idList, Action callback)
        {
            Title = "Stock Document Bulk Update";
            IsEditing = true;
            // Copies the ids, so later changes to the caller's list don't alter which documents
            // are updated.
            Model.StockDocumentIds = new List<Guid>(idList);
            DocumentName = string.Empty;
            ImageDocFilter = _documentFilter;
            callback();
            // Written straight to the model after callback returns, so only the property
            // notification fires and UpdateCommand is not re-queried here.
            Model.DocumentType = _documentType;
            RaisePropertyChanged(() => DocumentType);

        }

        protected override void DispatchSaveRequest(Action<BulkUpdateStockDocumentDTO> onSaved)
        {
            // One request carries the shared values and all ids. On success an empty StockFullDTO
            // is published as a signal to subscribers and the view navigates back. On failure
            // nothing here changes, so the form stays open.
            DataService.DispatchRequest<BulkUpdateStockDocumentRequest, EmptyResponse>(new BulkUpdateStockDocumentRequest { Entity = Model }, response =>
            {
                if (response.IsSuccess)
                {
                    EventAggregator.GetEvent<CompositePresentationEvent<StockFullDTO>>().Publish(new StockFullDTO());
                    GoBack(); // return back to previous screen.
                }
            });
        }

                protected override string ImageDocFilter
		{
			get
			{
				return base.ImageDocFilter;
			}
			set
			{
				base.ImageDocFilter = value;
			}
		}

		protected override void Uploader(string filename, System.IO.Stream data, bool invalidfile = false)
        {
            // The buffer is sized from data.Length, so the stream must report its length; if the
            // stream ends early, the remaining bytes stay zero.
            var documentBytes = new byte[data.Length];
            // Reads repeatedly until the whole stream has been copied.
            int offset = 0;
            while (offset < documentBytes.Length)
            {
                int read = data.Read(documentBytes, offset, documentBytes.Length - offset);
                if (read <= 0)
                    break;
                offset += read;
            }
            // Bytes are stored first, then the DocumentName setter raises the change and refreshes
            // UpdateCommand.
            Model.DocumentStream = documentBytes;
            DocumentName = filename;
        }
    }
}
