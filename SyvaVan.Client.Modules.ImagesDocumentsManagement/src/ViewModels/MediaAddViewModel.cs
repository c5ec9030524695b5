/*
 * Lets a user pick an image or document file, preview and optionally shrink images, and then
 * either save it to the server against a reference id or, in floor-plan mode, hand it back to the
 * caller through an event without saving. Navigation sets the allowed file filters, the media
 * source and the mode. The type selector drives the file filter and drops any chosen file. The
 * uploader callback loads the bytes into the model and runs the image size checks. Upload stays
 * disabled until a file location is set, and the preview image is released when the view is
 * deactivated.
 */
namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows.Input;
    using System.Windows.Media;
    using Microsoft.Practices.Prism.Commands;
    using SyvaVan.Client.Infrastructure.Util;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.TransferObjects.Admin;

    using System.ComponentModel.Composition;
    using Microsoft.Practices.Prism.Events;

    [Export(typeof(IMediaAddViewModel)), Microsoft.Practices.Prism.Regions.RegionMemberLifetime(KeepAlive = false)]
    public sealed class MediaAddViewModel : AddEditRecordViewModel<MediaFileDTO>, IMediaAddViewModel
    {
        /// <summary>
        /// Filter strings in description|pattern form. The document one is replaced when navigation
        /// supplies "AllowedDocumentTypes"; the image one is used as is.
        /// </summary>
        private const string _defaultDocumentTypes = "Document Files(*.Doc;*.Docx;*.PDF;*.txt;*.Html;*.xls;*.xlsx;*.ppt;*.pptx)|*.Doc;*.Docx;*.PDF;*.txt;*.Html;*.xls;*.xlsx;*.ppt;*.pptx";
        private const string _defaultImageTypes = "Image Files(*.Jpg;*.Jpeg;*.Png;*.Bmp;*.Emf;*.Wmf)|*.Jpg;*.Jpeg;*.Png;*.Bmp;*.Emf;*.Wmf";

        private string _documentTypes;
        private string _imageTypes;
        private ObservableCollection<ImageAndDocumentTypeEnum> _fileTypes;
        private readonly DelegateCommand _uploadFileCommand;
        private string _fileLocation;
        private MediaSourceEnum _mediaSource;
        private Guid _referenceId;
        /// <summary>
        /// True only for the floor-plan source: uploading then publishes the model on the event
        /// aggregator instead of saving, and cancelling publishes null.
        /// </summary>
        private bool _dontSaveJustThrowMediaEvent = false;
        private bool _allowFileTypeSelection;
        private ImageSource _image;

        [ImportingConstructor]
        public MediaAddViewModel()
        {
            // Upload's can-execute reads _fileLocation, so CheckButtonSettings has to be called
            // whenever the location changes for the button state to follow.
            _uploadFileCommand = new DelegateCommand(UploadFile, CanUploadFile);
        }

        public ICommand UploadFileCommand
        {
            get { return _uploadFileCommand; }
        }

        public string FileTitle
        {
            get { return Model.FileTitle; }
            set
            {
                if (Model.FileTitle != value)
                {
                    Model.FileTitle = value;
                    RaisePropertyChanged(() => FileTitle);
                }
            }
        }

        /// <summary>
        /// Writing the location also overwrites Model.FileName, so clearing it, as the FileType
        /// setter does, clears the model's file name too.
        /// </summary>
        public string FileLocation
        {
            get { return _fileLocation; }
            set
            {
                if (_fileLocation != value)
                {
                    _fileLocation = value;
                    Model.FileName = value;
                    RaisePropertyChanged(() => FileLocation);
                }
            }
        }

        public ImageAndDocumentTypeEnum FileType
        {
            get { return Model.FileType; }
            set
            {
                if (Model.FileType != value)
                {
                    Model.FileType = value;
                    // The filter is switched and the previously chosen file is dropped, so a file
                    // picked under the other type is not carried over to the new one.
                    SetFileTypeFilter();
                    FileLocation = null;
                    RaisePropertyChanged(() => FileType);
                }
            }
        }

        public ObservableCollection<ImageAndDocumentTypeEnum> FileTypes
        {
            get { return _fileTypes; }
            set
            {
                if (_fileTypes != value)
                {
                    _fileTypes = value;
                    RaisePropertyChanged(() => FileTypes);
                }
            }
        }

        public bool AllowFileTypeSelection
        {
            get { return _allowFileTypeSelection; }
            set
            {
                if (_allowFileTypeSelection != value)
                {
                    _allowFileTypeSelection = value;
                    RaisePropertyChanged(() => AllowFileTypeSelection);
                }
            }
        }

        public string Note
        {
            get { return Model.Note; }
            set
            {
                if (Model.Note != value)
                {
                    Model.Note = value;
                    RaisePropertyChanged(() => Note);
                }
            }
        }

        public ImageSource Image
        {
            get
            {
                return _image;
            }
            set
            {
                if (_image != value)
                {
                    _image = value;
                    RaisePropertyChanged(() => Image);
                }
            }
        }      

        private bool CanUploadFile()
        {
            return !string.IsNullOrEmpty(_fileLocation);
        }

        private void UploadFile()
        {
            // Guards direct calls with no chosen file, matching the command's can-execute.
            if (!CanUploadFile())
            {
                throw new InvalidOperationException();
            }

            // In floor-plan mode the view navigates back and the listener receives the unsaved
            // DTO. Otherwise the reference id captured in OnNavigateToViewForEditing is stamped on
            // the model and the base save flow runs.
            if ((_dontSaveJustThrowMediaEvent))
            {
                this.GoBack();
                EventAggregator.GetEvent<CompositePresentationEvent<MediaFileDTO>>().Publish(Model);
            }
            else
            {
                Model.ReferenceId = _referenceId;
                Save();
            }
        }

        private void CheckButtonSettings()
        {
            // Both buttons are refreshed because their can-execute results depend on the file
            // location and on ImageDocFilter.
            _uploadFileCommand.RaiseCanExecuteChanged();
            this.BrowseCommandCanExecuteChanged();
        }

        private void SetFileTypeFilter()
        {
            // Any type other than Image or Document leaves ImageDocFilter unchanged. Buttons are
            // re-evaluated afterwards so Browse follows the filter, since CanBrowse rejects a
            // blank filter.
            switch (Model.FileType)
            {
                case ImageAndDocumentTypeEnum.Image:
                    ImageDocFilter = _imageTypes;
                    break;
                case ImageAndDocumentTypeEnum.Document:
                    ImageDocFilter = _documentTypes;
                    break;
            }

            this.CheckButtonSettings();
        }

        private void CheckImageOnUpload()
        {
            if (Model.FileType == ImageAndDocumentTypeEnum.Image)
            {
                this.Image = ImageDocumentHelper.GetBitmapImage(Model.FileStream);
                // The resize mode setting selects the behaviour: 1 shrinks automatically, 2 asks
                // the user first, and any other value keeps the image as loaded.
                switch (SettingService.GetSystemSettingInteger(SystemSettingEnum.AttachmentsResizeImageMode))
                {
                    case 1: AutoResizeImage(); break;
                    case 2: PromptResizeImage(); break;
                    default:
                        break;
                }
            }
            else
            {
                // Documents get no preview, so an earlier image preview is cleared.
                this.Image = null;
            }
        }

        private void AutoResizeImage()
        {
            if (Model != null && Model.FileStream != null && this.IsOverResizeLimit(Model.FileStream.Length))
            {
                int len = Model.FileStream.Length;
                // The scale percent is the limit in bytes (setting times 1000) divided by the
                // actual size, times 100. For example, a limit of 500 and a 1,000,000-byte file
                // give 500*1000*100/1,000,000 = 50, so the image is resized to 50 percent. The
                // result is then clamped to 10–100.
                int pcnt = (SettingService.GetSystemSettingInteger(SystemSettingEnum.AttachmentsResizeLimit) * 1000*100) / len;
                if (pcnt < 10) { pcnt = 10; } else if (pcnt > 100) { pcnt = 100; }
                this.ResizeImageCompleted(ImageDocumentHelper.ResizeImage(Model.FileStream, pcnt));
            }            
        }

        private void PromptResizeImage()
        {
            if (Model != null && Model.FileStream != null && this.IsOverResizeLimit(Model.FileStream.Length))
            {
                string nfld = "The image file size is larger than the recommended maximum size." + Environment.NewLine +Environment.NewLine+
                    "You will now be shown the potential resized image to make sure it still is clear enough for your purposes.";
                // The resize popup opens only after the user dismisses the notice, and it receives
                // the current image bytes as its context.
                RaiseNotificationRequest("Image File Size", nfld, ()=> NavigateToView("PopupRegion", "ImageResizeView", null, Model.FileStream));
            }
        }

        private void ResizeImageCompleted(byte[] newImage)
        {
            // A null result from the resizer leaves the original bytes and preview in place.
            if(newImage != null)
            {
                Model.FileStream = newImage;
                this.Image = ImageDocumentHelper.GetBitmapImage(newImage);
            }
        }

        private bool IsOverResizeLimit(int imageLength)
        {
            // The threshold is the limit plus the allowance, read as thousands of bytes. For
            // example, a limit of 500 and an allowance of 100 give 600,000, so a 600,001-byte
            // image counts as over and a 600,000-byte one does not.
            int maxSize = this.SettingService.GetSystemSettingInteger(SystemSettingEnum.AttachmentsResizeLimit) + 
                this.SettingService.GetSystemSettingInteger(SystemSettingEnum.AttachmentsResizeAllowance);
            if (imageLength > (maxSize*1000))
                return true;
            else
                return false;
        }

        protected override bool CanBrowse()
        {
            // Browsing is blocked until a file type filter exists, in addition to whatever the
            // base requires.
            if (string.IsNullOrWhiteSpace(ImageDocFilter))
            {
                return false;
            }
            
            return base.CanBrowse();
        }
        
        protected override void CreateDefaultModel()
        {
            Model = new MediaFileDTO();
        }        

        protected override void InitViewData()
        {
            FileLocation = null;
            FileTitle = null;
            ImageDocFilter = null;
            // The type list is built only once per instance and assigned to the field directly, so
            // no change notification is raised for it.
            if (_fileTypes == null)
            {
                _fileTypes = new ObservableCollection<ImageAndDocumentTypeEnum>() { ImageAndDocumentTypeEnum.Document, ImageAndDocumentTypeEnum.Image };
            }
            FileType = ImageAndDocumentTypeEnum.Image;
            // Called explicitly because the FileType setter does nothing when the type is already
            // Image, which would otherwise leave ImageDocFilter null after the reset above.
            SetFileTypeFilter();

            base.InitViewData();
        }

        public override void OnNavigatedToView(Microsoft.Practices.Prism.Regions.NavigationContext navigationContext, Action callback)
        {
            string from = GetValueFromContext("FromFunction");
            if (!string.IsNullOrEmpty(from))
            {
                // Enum.Parse throws for a name that is not a MediaSourceEnum member. When the
                // parameter is absent, the value already in _mediaSource is kept.
                _mediaSource = (MediaSourceEnum)Enum.Parse(typeof(MediaSourceEnum), from);
            }

            // Callers may narrow the document filter by passing a full filter string; an empty or
            // missing value falls back to the default list.
            string includedTypes = GetValueFromContext("AllowedDocumentTypes");
            if (!string.IsNullOrEmpty(includedTypes))
            {
                _documentTypes = includedTypes;
            }
            else
            {
                _documentTypes = _defaultDocumentTypes;
            }
            _imageTypes = _defaultImageTypes;         

            Title = "Add Media File";
            base.OnNavigatedToView(navigationContext, callback);

            // FloorPlan locks the type to Image and switches to event-only mode. Every other
            // source enables type selection and normal saving.
            if (_mediaSource == MediaSourceEnum.FloorPlan)
            {
                _dontSaveJustThrowMediaEvent = true;
                FileType = ImageAndDocumentTypeEnum.Image;
                AllowFileTypeSelection = false;
            }
            else
            {
                _dontSaveJustThrowMediaEvent = false;
                AllowFileTypeSelection = true;
            }

            CheckButtonSettings();
        }

        protected override void DispatchSaveRequest(Action<MediaFileDTO> onSaved)
        {
            // The media source is stamped on the model only at save time.
            Model.MediaSource = _mediaSource;

            DataService.DispatchRequest(new SaveMediaFileRequest { Entity = Model }, (MediaFileResponse response) =>
            {
                // onSaved runs only on success; a failed response invokes nothing here.
                if (response.IsSuccess)
                {
                    onSaved(response.Entity);
                }
            });
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.CanCreateMedia;
        }        

        protected override void OnNavigateToViewForEditing(Guid id, System.Action callback)
        {
            // The id passed for editing is kept as the reference the new media belongs to. It is
            // copied to the model when the upload command saves.
            _referenceId = id;            

            callback();
        }                        

        protected override void Uploader(string fileName, Stream data, bool invalidfile = false)
        {
            // Reads the whole stream into memory. The length is cast to int, so the stream must
            // report its length.
            byte[] bytes = new BinaryReader(data).ReadBytes((int)data.Length);
            //Set the datastream to the model and filename 
            Model.FileStream = bytes;
            Model.FileName = fileName;
            FileLocation = fileName;
            CheckButtonSettings();
            // Runs after the bytes are stored, because it builds the preview and any resize from
            // Model.FileStream.
            CheckImageOnUpload();            
        }            

        protected override void OnCancelButtonSelected()
        {
            if (this._dontSaveJustThrowMediaEvent)
            {
                // Publishes null on the same event the upload uses, so the listener learns that no
                // file was chosen.
                EventAggregator.GetEvent<CompositePresentationEvent<MediaFileDTO>>().Publish(null);
            }
 	         base.OnCancelButtonSelected();
        }

        protected override void OnViewDeactivated()
        {
            // Drops the preview bitmap when the view leaves.
            Image = null;
            base.OnViewDeactivated();
        }
    }
}
