/*
 * Edits several pack documents in one request: the selected IDs, a replacement file and the title,
 * note, type and default flag typed into the view are all written straight into one
 * BulkUpdatePackDocumentDTO. Each field setter re-evaluates the Update command, so the button
 * tracks the current input. Navigation first stores a preselected document type, then
 * OnNavigateToViewForEditing records the selected IDs, resets the file name and sets the
 * file-dialog filter. Update runs the base Save, and DispatchSaveRequest sends the whole model,
 * publishing a refresh event and going back only on success.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Inventory;
using System;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// With KeepAlive set to false, Prism drops this view from the region when it is navigated away
	/// from, so its state does not carry over to a later visit.
	/// </summary>
	[Export(typeof(IBulkUpdatePackDocumentViewModel)), RegionMemberLifetime(KeepAlive = false)]
	public sealed class BulkUpdatePackDocumentViewModel : EditRecordListViewModel<BulkUpdatePackDocumentDTO>, IBulkUpdatePackDocumentViewModel
	{
		string _documentFilter = "Document Files(*.Doc;*.Docx;*.PDF;*.txt;*.Html;*.xls;*.xlsx;*.ppt;*.pptx))|*.Doc;*.Docx;*.PDF;*.txt;*.Html;*.xls;*.xlsx;*.ppt;*.pptx";

		ObservableCollection<KeyValuePair<int, DocumentTypeEnum>> _documentTypes;
        /// <summary>
        /// Holds the type parsed from navigation until OnNavigateToViewForEditing copies it into
        /// the model.
        /// </summary>
        DocumentTypeEnum? _documentType { get; set; }
		readonly DelegateCommand _updateCommand;

        [ImportingConstructor]
        public BulkUpdatePackDocumentViewModel(ILookupsDataService dataService)
        {
            // Update runs only while CanUpdate returns true, and each field setter calls
            // RaiseCanExecuteChanged so that the check runs again.
            _updateCommand = new DelegateCommand(Update, CanUpdate);
        }

        public ICommand UpdateCommand
        {
            get { return _updateCommand; }
        }

        public string Notes
        {
            get { return base.Model.DocumentNote; }
            set 
			{
				// The equality check skips redundant change notifications and command refreshes
				// when a binding writes back the same value.
				if (base.Model.DocumentNote != value)
				{
        			base.Model.DocumentNote = value;
        			RaisePropertyChanged(() => Notes);
            		_updateCommand.RaiseCanExecuteChanged();
				}
            }
        }

        public DocumentTypeEnum? DocumentType
        {
            get { return base.Model.DocumentType; }
            set
            {
                if (base.Model.DocumentType != value)
                {
                    base.Model.DocumentType = value;
                    RaisePropertyChanged(() => DocumentType);
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string DocumentTitle
        {
            get { return base.Model.Title; }
            set 
			{
				if (base.Model.Title != value)
				{
        			base.Model.Title = value;
        			RaisePropertyChanged(() => DocumentTitle);
            		_updateCommand.RaiseCanExecuteChanged();
				}
            }
        }

        public bool? IsDefault
        {
            get { return base.Model.IsDefault; }
            set 
			{
                if (base.Model.IsDefault != value)
				{
                    base.Model.IsDefault = value;
        			RaisePropertyChanged(() => IsDefault);
            		_updateCommand.RaiseCanExecuteChanged();
        		}
            }
        }

        public string DocumentName
        {
            get { return base.Model.DocumentName; }
            set
            {
                if (base.Model.DocumentName != value)
                {
                    base.Model.DocumentName = value;
                    RaisePropertyChanged(() => DocumentName);
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string BrowserBtnText
        {
            get
            {
                return "Replace";
            }
        }

        /// <summary>
        /// Filled in InitViewData; the view binds its type choices to this list.
        /// </summary>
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

        /// <summary>
        /// Example: with every text field empty and IsDefault null this returns false; setting
        /// IsDefault to false makes it true, because HasValue is checked rather than the flag
        /// itself.
        /// </summary>
        public bool CanUpdate()
        {
            // With file name, note and title all empty, the update is allowed only once the
            // default flag has been chosen; any one text field is enough otherwise.
            if (string.IsNullOrEmpty(Model.DocumentName) && string.IsNullOrEmpty(Model.DocumentNote) && string.IsNullOrEmpty(Model.Title))
                return Model.IsDefault.HasValue;
            else
                return true;
        }

        void Update()
        {
            // Guards direct calls that bypass the command's CanExecute check.
            if (!CanUpdate()) throw new InvalidOperationException();

            Save();
        }

        protected override void InitViewData() 
        {
			base.InitViewData();
		
			//setup a list of document types
			DocumentTypes = new ObservableCollection<KeyValuePair<int, DocumentTypeEnum>>();

            // Every entry uses the key 1, so the key cannot tell the types apart; only the enum
            // value identifies the choice.
            DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Documentation));
            DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Reference));
            DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Video));
		}

        /// <summary>
        /// Gives each view a fresh DTO, so no field values are carried over from an earlier use.
        /// </summary>
        protected override void CreateDefaultModel()
		{
            Model = new BulkUpdatePackDocumentDTO();
        }

		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The navigation parameter preselects a document type; a missing or unparsable value
            // leaves the previous _documentType in place.
            string documentType = GetValueFromContext("DocumentOperationDocumentType");

            DocumentTypeEnum outputVal;

            if (!string.IsNullOrEmpty(documentType) && Enum.TryParse(documentType, out outputVal))
                _documentType = outputVal;

			// _documentType is parsed before the base call, so it is already set for anything the
			// base navigation runs.
			base.OnNavigatedToView(navigationContext, callback);
		}

		protected override PermissionEnum GetSavePermission()
		{
            return PermissionEnum.ItemDocumentBulkUpdate;
		}

        protected override void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
        {
            Title = "Item Document Bulk Update";

            IsEditing = true;

            // ToList copies the IDs, so later changes to the caller's list do not alter the
            // request.
            Model.PackDocumentIds = idList.ToList();

            // Going through the property raises the change and refreshes the command; a value
            // already empty triggers neither.
            this.DocumentName = string.Empty;

            this.ImageDocFilter = _documentFilter;

            // The type is applied after the callback so the base setup it triggers does not
            // overwrite the preselected value.
            callback.Invoke();
            
            // Writing to the model bypasses the DocumentType setter, so the change is raised by
            // hand on the next line, and the command is not refreshed here.
            Model.DocumentType = _documentType;
            RaisePropertyChanged(() => DocumentType);
        }

		protected override void DispatchSaveRequest(Action<BulkUpdatePackDocumentDTO> onSaved)
        {
		    // On failure the view stays open and no refresh event is published.
		    DataService.DispatchRequest<BulkUpdatePackDocumentRequest, EmptyResponse>(new BulkUpdatePackDocumentRequest { Entity = Model }, response =>
            {
                // The callback receives the result of the dispatched request; the failure branch
                // does nothing.
                if (response.IsSuccess)
                {
                    // An empty PackFullDTO is published only as a refresh signal to listeners.
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(new PackFullDTO());

                    // Returns to the previous view only after the refresh event has gone out.
                    GoBack();
                }
            });
		}

        /// <summary>
        /// Only forwards to the base property.
        /// </summary>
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
            // Reads until the whole file has arrived; the cast assumes the file is under 2 GB.
            byte[] bytes = new System.IO.BinaryReader(data).ReadBytes((int)data.Length);

            // The whole file is held in memory on the model and is sent with the save request.
            base.Model.DocumentStream = bytes;
            // The setter also refreshes the command: choosing a file called a.pdf with all other
            // fields empty gives a non-empty DocumentName, so CanUpdate returns true.
            this.DocumentName = filename;
        }
    }
}
