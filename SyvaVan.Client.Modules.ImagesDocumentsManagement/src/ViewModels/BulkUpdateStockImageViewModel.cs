/*
 * Lets the user apply one image, notes and a default flag to many stock images at once. Uploader
 * reads the picked file into Model.PictureStream, sets the file name (mirrored into
 * Model.ImageName) and a preview, then checks the size against system settings. Depending on a
 * setting, the image is shrunk automatically, the user is told before a resize popup opens, or
 * nothing happens. The setters re-query UpdateCommand. Update saves through DispatchSaveRequest,
 * which sends one BulkUpdateStockImageRequest and, on success, publishes a StockFullDTO and
 * navigates back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    [Export(typeof(IBulkUpdateStockImageViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class BulkUpdateStockImageViewModel : EditRecordListViewModel<BulkUpdateStockImageDTO>, IBulkUpdateStockImageViewModel
    {
        /// <summary>
        /// Preview only; the bytes that are sent live in Model.PictureStream.
        /// </summary>
        private System.Windows.Media.ImageSource _newImage;
        private string _fileName;
        private readonly DelegateCommand _updateCommand;
        /// <summary>
        /// Open-file dialog filter limited to image extensions, applied when editing starts.
        /// </summary>
        private string _documentFilter = "Document Files(*.Jpg;*.Jpeg;*.Png;*.Bmp;*.Emf;*.Wmf)|*.Jpg;*.Jpeg;*.Png;*.Bmp;*.Emf;*.Wmf";

        [ImportingConstructor]
        public BulkUpdateStockImageViewModel(ILookupsDataService dataService)
        {
            _updateCommand = new DelegateCommand(Update, CanUpdate);
        }

        public ICommand UpdateCommand
        {
            get
            {
                return _updateCommand;
            }
        }

        public string ImageNotes
        {
            get
            {
                return Model.ImageNotes;
            }

            set
            {
                if (Model.ImageNotes != value)
                {
                    Model.ImageNotes = value;
                    RaisePropertyChanged(() => ImageNotes);
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ImageSource NewImage
        {
            get
            {
                return _newImage;
            }

            // Raises on every set, even with the same value. It also raises NewImageVisible,
            // because that value is derived from NewImage.
            set
            {
                _newImage = value;
                RaisePropertyChanged(() => NewImage);
                RaisePropertyChanged(() => NewImageVisible);
            }
        }

        public bool NewImageVisible
        {
            get
            {
                return NewImage != null;
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
            // No equality check: each set, including one with the same text, mirrors the value
            // into Model.ImageName and re-queries UpdateCommand.
            set
            {
                _fileName = value;

                Model.ImageName = value;
                RaisePropertyChanged(() => FileName);
                _updateCommand.RaiseCanExecuteChanged();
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

        public string BrowserBtnText
        {
            get { return "Replace"; }
        }

        /// <summary>
        /// Returns false in just one case: no image name, notes entered and IsDefault null.
        /// Example: ImageName "", ImageNotes "x" and IsDefault null give false; setting IsDefault
        /// to false gives true. Any image name gives true.
        /// </summary>
        public bool CanUpdate()
        {
            if (string.IsNullOrEmpty(Model.ImageName) && !string.IsNullOrEmpty(Model.ImageNotes))
                return Model.IsDefault != null;

            return true;
        }

        private void CheckImageSizeOnUpload()
        {
            // Setting values other than AutoReduce and AskToReduce fall through, leaving the
            // uploaded image unchanged.
            switch (SettingService.GetSystemSettingInteger(SystemSettingEnum.ImageSizeExceedsMaxAction))
            {
                case (int)ImageSizeExceedMaxActionEnum.AutoReduce:
                    AutoResizeImage();
                    break;
                case (int)ImageSizeExceedMaxActionEnum.AskToReduce:
                    PromptResizeImage();
                    break;
            }
        }

        private void AutoResizeImage()
        {
            // Runs only above maximum plus reduction range (see IsOverResizeLimit); an image
            // between the maximum and that threshold is kept as is.
            if (Model != null && Model.PictureStream != null && IsOverResizeLimit(Model.PictureStream.Length))
            {
                int currentSize = Model.PictureStream.Length;
                // Percentage that would bring the image down to the maximum, using integer
                // division. Example: a 500 KB maximum and a 2,000,000-byte image give
                // 500*1000*100/2,000,000 = 25.
                int targetReductionPercentage =
                    (SettingService.GetSystemSettingInteger(SystemSettingEnum.StockImageMaximumSizeKB) * 1000 * 100) /
                    currentSize;

                // MinimumGraphicReductionPercentage - For now we will not use a system setting value but just a minimum of 10% size reduction.
                if (targetReductionPercentage < 10)
                    targetReductionPercentage = 10;
                else if (targetReductionPercentage > 100)
                    targetReductionPercentage = 100;

                // Resize the image
                var imageData = ImageDocumentHelper.ResizeImage(Model.PictureStream, targetReductionPercentage);
                // The percentage is first clamped to 10..100. Example: a 20,000,000-byte image
                // against 500 KB computes 2, which is raised to 10.
                ResizeImageCompleted(imageData);
            }
        }

        private void PromptResizeImage()
        {
            // Uses the same threshold as AutoResizeImage; below it no message appears.
            if (Model != null && Model.PictureStream != null && IsOverResizeLimit(Model.PictureStream.Length))
            {
                // The resize view opens in PopupRegion with the current bytes only when the
                // notification's callback runs.
                string message = "The image file size is larger than the recommended maximum size." +
                                    Environment.NewLine + Environment.NewLine +
                                    "You will now be shown the potential resized image to make sure it still is clear enough for your purposes.";

                // Prompt the user that image-resizing is about to happen.
                RaiseNotificationRequest("Image File Size", message, () => NavigateToView("PopupRegion", "ImageResizeView", data: Model.PictureStream));
            }
        }

        /// <summary>
        /// A null result is ignored, so the original bytes and preview stay; otherwise both are
        /// replaced together.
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
            // The threshold in bytes is (maximum KB + range KB) * 1000. Example: 500 + 100 gives
            // 600,000, so a 600,000-byte image passes and one of 600,001 bytes is over.
            int maximumSize = SettingService.GetSystemSettingInteger(SystemSettingEnum.StockImageMaximumSizeKB)
                            + SettingService.GetSystemSettingInteger(SystemSettingEnum.StockImageReductionRangeKB);

            if (imageLength > maximumSize * 1000)
                return true;

            return false;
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

        protected override void CreateDefaultModel()
        {
            Model = new BulkUpdateStockImageDTO();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.AdminEditStockItem;
        }

        protected override void OnNavigateToViewForEditing(IList<System.Guid> idList, Action callback)
        {
                Title = "Stock Image Bulk Update";
                IsEditing = true;
                // Copies the ids, then resets the preview and file name so nothing from an earlier
                // upload shows. Setting FileName also clears Model.ImageName.
                Model.StockImageIds = new List<Guid>(idList);
                NewImage = null;
                FileName = string.Empty;
                ImageDocFilter = _documentFilter;
                callback();
        }

        protected override void DispatchSaveRequest(Action<BulkUpdateStockImageDTO> onSaved)
        {
            // One request carries the shared values and all ids. On success an empty StockFullDTO
            // is published and the view navigates back; on failure the form stays open.
            DataService.DispatchRequest<BulkUpdateStockImageRequest, EmptyResponse>(new BulkUpdateStockImageRequest{ Entity = Model }, response =>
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
            // Reads until the whole stream has arrived; streams longer than int.MaxValue cannot be
            // handled.
            var imageBytes = new System.IO.BinaryReader(data).ReadBytes((int)data.Length);
            Model.PictureStream = imageBytes;
            FileName = filename;
            NewImage = ImageDocumentHelper.GetBitmapImage(imageBytes);

            // Runs last because both resize paths read Model.PictureStream and may replace the
            // preview set just above.
            CheckImageSizeOnUpload();
        }
    }
}
