/*
 * Lets the user apply one new image, notes and default flag to a batch of pack images at once,
 * then send them to the server in a single request. Navigation supplies the pack image ids, and
 * the view's upload hands the chosen file to Uploader. Uploader stores the bytes on Model, shows a
 * preview and checks the size against system settings. That check may shrink the image
 * automatically or show a popup preview of a resized version. The Update command sends the model
 * only while CanUpdate allows it; on success it publishes a pack change and navigates back.
 */
namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Windows.Media;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.Util;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.TransferObjects.Inventory;

    [Export(typeof(IBulkUpdatePackImageViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class BulkUpdatePackImageViewModel : EditRecordListViewModel<BulkUpdatePackImageDTO>, IBulkUpdatePackImageViewModel
    {
        #region Private fields

        /// <summary>
        /// Created once in the constructor; the ImageNotes, IsDefault and FileName setters call
        /// RaiseCanExecuteChanged on it because CanUpdate reads those values.
        /// </summary>
        private DelegateCommand _updateCommand;
        private ImageSource _newImage;
        private string _fileName;
        /// <summary>
        /// Given to ImageDocFilter on each navigation, so the browse dialog offers only these image
        /// extensions.
        /// </summary>
        private string _documentFilter = "Document Files(*.Jpg;*.Jpeg;*.Png;*.Bmp;*.Emf;*.Wmf)|*.Jpg;*.Jpeg;*.Png;*.Bmp;*.Emf;*.Wmf";

        #endregion //Private fields

        #region Constructor

        [ImportingConstructor]
        public BulkUpdatePackImageViewModel(ILookupsDataService dataService)
        {
            _updateCommand = new DelegateCommand(Update, CanUpdate);
        }

        #endregion //Constructor

        #region IBulkUpdatePackImageViewModel Members
        /// <summary>
        /// Gets the Update command for the view
        /// </summary>
        public System.Windows.Input.ICommand UpdateCommand
        {
            get { return _updateCommand; }
        }

        /// <summary>
        /// Sets and gets ImageNotes property
        /// </summary>
        public string ImageNotes
        {
            get { return Model.ImageNotes; }
            set
            {
                if (Model.ImageNotes != value)
                {
                    Model.ImageNotes = value;
                    RaisePropertyChanged(() => ImageNotes);
                    // CanUpdate depends on ImageNotes, so the Update button's enabled state is
                    // re-checked after every change.
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Sets and gets image property
        /// </summary>
        public ImageSource NewImage
        {
            get { return _newImage; }
            set
            {
                _newImage = value;
                RaisePropertyChanged(() => NewImage);
                // NewImageVisible is computed from NewImage and has no setter, so its change
                // notice has to be raised here.
                RaisePropertyChanged(() => NewImageVisible);
            }
        }

        /// <summary>
        /// Gets the whether the pack image is visible
        /// </summary>
        public bool NewImageVisible
        {
            get { return NewImage != null; }
        }

        /// <summary>
        /// Sets and gets FileName property
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                // Keeps Model.ImageName in step with the selected file name, because CanUpdate
                // tests Model.ImageName rather than _fileName.
                Model.ImageName = value;
                RaisePropertyChanged(() => FileName);
                _updateCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Sets and gets IsDefault property
        /// </summary>
        public bool? IsDefault
        {
            get { return Model.IsDefault; }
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

        public string BrowserBtnText
        {
            get { return "Replace"; }
        }

        /// <summary>
        /// Refuses only one combination: no image name, non-empty notes and IsDefault still null.
        /// Example: notes "front view" with no file and IsDefault null gives false; setting
        /// IsDefault to false makes it true. Every other combination, including all fields empty,
        /// returns true.
        /// </summary>
        public bool CanUpdate()
        {
            if (string.IsNullOrEmpty(Model.ImageName) && !string.IsNullOrEmpty(Model.ImageNotes))
            {
                return Model.IsDefault != null;
            }
            return true;
        }

        #endregion //IBulkUpdatePackImageViewModel Members

        #region Private Methods

        private void CheckImageSizeOnUpload()
        {
            // Setting values other than the two handled cases leave the uploaded image unchanged.
            switch (SettingService.GetSystemSettingInteger(SystemSettingEnum.OnLargeImageUpload))
            {
                case (int)OnLargeImageUploadEnum.AutoResize:
                    {
                        AutoResizeImage();
                        break;
                    }
                case (int)OnLargeImageUploadEnum.PromptUserResizeSelection:
                    {
                        PromptResizeImage();
                        break;
                    }
            }
        }

        private void AutoResizeImage()
        {
            // Acts only when the stored bytes exceed the limit computed by IsOverResizeLimit.
            if (Model != null && Model.PictureStream != null && IsOverResizeLimit(Model.PictureStream.Length))
            {
                var imageLength = Model.PictureStream.Length;
                // Scales the image to the percentage the configured maximum is of the actual size,
                // using integer division. Example: MaxImageSize 500 and 2,000,000 bytes give
                // 500*1000*100/2,000,000 = 25 percent.
                var resizePerc = SettingService.GetSystemSettingInteger(SystemSettingEnum.MaxImageSize) * 1000 * 100 / imageLength;
                // Limits the percentage to the range 10 to 100. Example: 8,000,000 bytes give 6,
                // which is raised to 10.
                if (resizePerc < 10)
                {
                    resizePerc = 10;
                }
                else if (resizePerc > 100)
                {
                    resizePerc = 100;
                }

                ResizeImageCompleted(ImageDocumentHelper.ResizeImage(Model.PictureStream, resizePerc));
            }
        }

        private void PromptResizeImage()
        {
            if (Model != null && Model.PictureStream != null && IsOverResizeLimit(Model.PictureStream.Length))
            {
                string message = "The image file size is larger than the recommended maximum size." + Environment.NewLine + Environment.NewLine +
                    "You will now be shown the potential resized image to make sure it still is clear enough for your purposes.";

                // The resize preview opens only after the user dismisses the notice, and the
                // current bytes are passed as the popup's context.
                RaiseNotificationRequest("Image File Size", message, () =>
                {
                    NavigateToView(RegionNames.PopupRegion, ViewNames.ImageResizeView, null, Model.PictureStream);
                }
                );

            }
        }

        /// <summary>
        /// A null result leaves both the stored bytes and the preview as they were.
        /// </summary>
        private void ResizeImageCompleted(byte[] newImage)
        {
            if (newImage != null)
            {
                Model.PictureStream = newImage;
                NewImage = ImageDocumentHelper.GetBitmapImage(newImage);
            }
        }

        private bool IsOverResizeLimit(int imageLength)
        {
            // The limit is in KB and adds the buffer setting to the maximum. Example: 500 + 100
            // gives a threshold of 600,000 bytes, so a 650,000-byte file counts as over the limit.
            var resizeLimitKB = SettingService.GetSystemSettingInteger(SystemSettingEnum.MaxImageSize) + SettingService.GetSystemSettingInteger(SystemSettingEnum.MaxImageSizeBuffer);

            if (imageLength > (resizeLimitKB * 1000))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region ViewModelBase overrides
        /// <summary>
        /// Saves data to the server
        /// </summary>
        private void Update()
        {
            // Guards against the command being run while CanUpdate is false; the inherited Save
            // does the actual work.
            if (!CanUpdate())
            {
                throw new InvalidOperationException();
            }

            Save();
        }
        /// <summary>
        /// When be overridden in derived classes, this creates a new default model when creating new data.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new BulkUpdatePackImageDTO();
        }
        /// <summary>
        /// Provides the save permission for the specific view model.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.PackDocumentManagement_Update;
        }
        /// <summary>
        /// When overridden in a derived class this will be called when the view is navigated to with the id of the entity
        /// Derived classes need to retrieve the data for editing when this is invoked.
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="callback"></param>
        protected override void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
        {
            Title = "Item Image Bulk Update";
            IsEditing = true;

            // Every id passed in through navigation becomes a target of the single bulk request.
            Model.PackImageIds = idList.ToList();
            NewImage = null;
            // Clears any earlier file; through the FileName setter this also empties
            // Model.ImageName.
            FileName = string.Empty;
            ImageDocFilter = _documentFilter;

            // Invoked only after the model and filter are prepared, so the view sees the reset
            // state.
            callback.Invoke();
        }
        /// <summary>
        /// When overriden in a derived class should dispatch a save request 
        /// </summary>
        /// <param name="onSaved">To be called as the result of the save action</param>
        protected override void DispatchSaveRequest(Action<BulkUpdatePackImageDTO> onSaved)
        {
            // Sends the whole model, including its ids, image bytes, notes and default flag, as
            // one request.
            DataService.DispatchRequest<BulkUpdatePackImageRequest, Common.Responses.EmptyResponse>(new BulkUpdatePackImageRequest()
            {
                Entity = Model
            }, response =>
            {
                if (response.IsSuccess)
                {
                    // Publishes an empty PackFullDTO so that listeners for pack changes can
                    // refresh. Nothing is done here when the response reports failure.
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(new PackFullDTO());
                    GoBack();
                }
            });
        }

        protected override string ImageDocFilter
        {
            get { return base.ImageDocFilter; }
            set { base.ImageDocFilter = value; }
        }

        protected override void Uploader(string filename, Stream data, bool invalidfile = false)
        {
            // Reads the whole stream into memory; the length is cast to int to size the buffer.
            var contents = new BinaryReader(data).ReadBytes((int)data.Length);
            Model.PictureStream = contents;
            FileName = filename;
            NewImage = ImageDocumentHelper.GetBitmapImage(contents);
            // Runs after the preview is set, so an automatic resize replaces both the stored bytes
            // and the preview.
            CheckImageSizeOnUpload();
        }
        #endregion //ViewModelBase overrides
    }
}
