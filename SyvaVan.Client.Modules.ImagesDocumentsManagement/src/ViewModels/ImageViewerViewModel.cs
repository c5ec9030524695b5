/*
 * Shows the images attached to an entity, using an id and a media source taken from the navigation
 * context. The user can pick an image, open it full screen or zoomed, print it, or fetch it again
 * without the resize option. Selecting an image drives everything else: the SelectedImage setter
 * decodes the image's stream into Image and refreshes the command states, which depend on Image.
 * Data-service responses arrive through callbacks that fill ImageList and select its first entry.
 * Deactivation clears the selection, the image and the list.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Input;
using System.Linq.Expressions;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Common.Requests;
using System.IO;
using Microsoft.Win32;
using SyvaVan.Client.Infrastructure.Services;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Common;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses.Admin;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    [Export(typeof(IImageViewerViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ImageViewerViewModel : ViewModelWithModel<MediaFileListDTO>, IImageViewerViewModel
    {
        private ObservableCollection<MediaFileDTO> _imageList;
        private MediaFileDTO _selectedImage;

        private  bool _isStretchChecked;

        private  bool _isProportionalChecked;

        /// <summary>
        /// True means stretch and false means proportional. It changes only when one of the two
        /// check flags is set to true.
        /// </summary>
        private  bool _imageStretchState;

        readonly DelegateCommand _fullScreenCommand;
        readonly DelegateCommand _zoomImageCommand;
        readonly DelegateCommand _printImageCommand;
        readonly DelegateCommand _getOriginalImageCommand;

        /// <summary>
        /// Filled by MEF property import after construction, so the constructor cannot use it.
        /// </summary>
        [Import]
        public IImageDocumentsPrintService PrintService { get; set; }
        
        [ImportingConstructor]
        public ImageViewerViewModel()
        {
            _fullScreenCommand = new DelegateCommand(FullScreen, CanViewImage);
            _zoomImageCommand = new DelegateCommand(ZoomImageScreen, CanZoomImage);
            _printImageCommand = new DelegateCommand(PrintImage, CanPrintImage);
            _getOriginalImageCommand = new DelegateCommand(GetOriginalImage);
        }

        public ICommand FullScreenCommand
        {
            get { return _fullScreenCommand; }
        }

        public ICommand ZoomImageCommand
        {
            get { return _zoomImageCommand; }
        }

        public ICommand PrintImageCommand
        {
            get { return _printImageCommand; }
        }

        public ICommand GetOriginalImageCommand
        {
            get { return _getOriginalImageCommand; }
        }

        public string Title
        {
            get
            {
                return "Image Viewer";
            }
        }

        public bool IsStretchChecked
        {
            get { return _isStretchChecked; }
            set
            {
                _isStretchChecked = value;
                // Setting the flag to false leaves ImageStretchState as it is; only a flag set to
                // true decides the state.
                if (value)
                {
                    ImageStretchState = true;
                }
                RaisePropertyChanged(() => IsStretchChecked);
            }
        }

        public bool IsProportionalChecked
        {
            get { return _isProportionalChecked; }
            set
            {
                _isProportionalChecked = value;
                if (value)
                {
                    ImageStretchState = false;
                }
                RaisePropertyChanged(() => IsProportionalChecked);
            }
        }

        public bool ImageStretchState
        {
            get { return _imageStretchState; }
            set
            {
                _imageStretchState = value;
                RaisePropertyChanged(() => ImageStretchState);
            }
        }

        private ImageSource _image;
        public ImageSource Image
        {
            get { return _image; }
            set
            {
                _image = value;
                RaisePropertyChanged(() => Image);
            }
        }

        public string ImageFileName
        {
            get { return SelectedImage == null ? String.Empty : SelectedImage.FileName; }
        }

        public bool IsImageResized
        {
            get
            {
                // Returns true when nothing is selected, as well as when the selected image is
                // resized. Change notice for it is raised from GetSelectedImage.
                return SelectedImage == null || SelectedImage.IsImageResized;
            }
        }

        private bool _showNotes;
        public bool ShowNotes
        {
            get { return _showNotes; }
            set
            {
                _showNotes = value;
                RaisePropertyChanged(() => ShowNotes);
            }
        }

        public ObservableCollection<MediaFileDTO> ImageList
        {
            get
            {
                return _imageList;
            }
        }

        public MediaFileDTO SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                // Only a real change rebuilds the image and refreshes command states. Assigning
                // the same instance does nothing, which is why GetOriginalImage calls
                // GetSelectedImage directly.
                if (_selectedImage != value)
                {
                    _selectedImage = value;
                    GetSelectedImage();
                    RaisePropertyChanged(() => SelectedImage);
                    RaisePropertyChanged(() => ImageFileName);
                    _fullScreenCommand.RaiseCanExecuteChanged();
                    _zoomImageCommand.RaiseCanExecuteChanged();
                    _printImageCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Parsed from the "FromFunction" navigation value. If that value is missing, the field
        /// keeps its previous value or the enum default. It is also sent with GetOriginalImage
        /// requests.
        /// </summary>
        MediaSourceEnum _mediaSource;

        public void GetSelectedImage()
        {
            //clear current image
            Image = null;

            if (SelectedImage != null)
            {               
                Image = ImageDocumentHelper.GetBitmapImage(SelectedImage.FileStream);
                RaisePropertyChanged(() => Image);
                RaisePropertyChanged(() => IsImageResized);
            }
            _printImageCommand.RaiseCanExecuteChanged();
        }

        bool CanViewImage()
        {
            // Both viewing commands require a selection and a decoded image.
            return SelectedImage != null && Image != null;
        }

        private void FullScreen()
        {
            // Guards against execution while CanExecute is false, for example when the command is
            // invoked from code.
            if (!CanViewImage())
            {
                throw new InvalidOperationException();
            }

            // Passes the decoded ImageSource as navigation data to the view shown in PopupRegion.
            NavigateToView("PopupRegion", "FullImageView", null, Image);
        }

        bool CanZoomImage()
        {
            return SelectedImage != null && Image != null;
        }

        private void ZoomImageScreen()
        {
            if (!CanViewImage())
            {
                throw new InvalidOperationException();
            }

            NavigateToView("PopupRegion", "FullImageWithZoomView", null, Image);
        }

        bool CanPrintImage()
        {
            // Printing needs only a decoded image. PrintImage then sends the selected image's raw
            // stream, not the decoded ImageSource.
            return Image != null;
        }

        private void PrintImage()
        {
            if (!CanPrintImage())
            {
                throw new InvalidOperationException();
            }

            PackImagePrintDTO imageToPrint = new PackImagePrintDTO() { PackImage = SelectedImage.FileStream };

            PrintService.PrintPackImage(imageToPrint);
        }

        private void GetOriginalImage()
        {
            // The command has no predicate; with no selection, or an image that is not resized, it
            // does nothing.
            if (SelectedImage != null && SelectedImage.IsImageResized)
            {
                // The selection is captured so that a response arriving after the user picks
                // another image still updates the DTO it was requested for. The display is rebuilt
                // only if that DTO is still selected.
                MediaFileDTO requestedImage = SelectedImage;
                // Asks for the same file by id with IgnoreResizeOption set. The stream and resized
                // flag are then copied back, so IsImageResized reflects what the server returned.
                DataService.DispatchRequest<GetMediaFileForEntityRequest, MediaFileResponse>(new GetMediaFileForEntityRequest()
                                                                                            {
                                                                                                EntityId = requestedImage.Id,
                                                                                                MediaType = _mediaSource,
                                                                                                IgnoreResizeOption = true
                                                                                            }, (response) =>
                {
                    if (response.Entity != null)
                    {
                        requestedImage.FileStream = response.Entity.FileStream;
                        requestedImage.IsImageResized = response.Entity.IsImageResized;
                        if (SelectedImage == requestedImage)
                        {
                            GetSelectedImage();
                        }
                    }
                    else
                    {
                        // A failure is reported only when the entity is null, using the response's
                        // failure reason.
                        RaiseNotificationRequest("Image not found", response.FailureReason);
                    }
                });
            }
        }

        private void GetImages(Guid id, MediaSourceEnum imageType)
        {
            DataService.DispatchRequest<GetMediaFilesForEntityRequest, MediaFileListResponse>(new GetMediaFilesForEntityRequest()
            {
                EntityId = id,
                MediaType = imageType
            }, (response) =>
            {
                // On failure nothing is shown and the list stays empty.
                if (response.IsSuccess)
                {
                    Model = response.Entity;
                    foreach (MediaFileDTO image in response.Entity.MediaFiles)
                    {
                        // Items are appended to the collection created in OnNavigatedToView.
                        _imageList.Add(image);
                    }
                    RaisePropertyChanged(() => ImageList);
                    // FirstOrDefault yields null for an empty list, which leaves the viewing and
                    // print commands disabled.
                    SelectedImage = ImageList.FirstOrDefault();
                    RaisePropertyChanged(() => SelectedImage);
                }
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Guid? id = GetIdFromContext(navigationContext);
            string fromFunction = GetValueFromContext("FromFunction");

            if (!String.IsNullOrEmpty(fromFunction))
            {
                // Enum.Parse throws ArgumentException for a value that names no MediaSourceEnum
                // member, and the match is case-sensitive.
                _mediaSource = (MediaSourceEnum)Enum.Parse(typeof(MediaSourceEnum), fromFunction);
            }

            // A new collection is created for each navigation before the request is sent, so
            // earlier contents are not carried over.
            _imageList = new ObservableCollection<MediaFileDTO>();

            switch (_mediaSource)
            {
                // Notes are shown only for cycle exception images.
                case MediaSourceEnum.CycleExceptionImages:
                    ShowNotes = true;
                    break;
                default:
                    ShowNotes = false;
                    break;
            }

            base.OnNavigatedToView(navigationContext, callback);
            // id.Value throws InvalidOperationException if the context held no id. The images
            // arrive later through the callback.
            GetImages(id.Value, _mediaSource);

            // Defaults the display to proportional, which sets ImageStretchState to false.
            IsProportionalChecked = true;
        }

        protected override void OnViewDeactivated()
        {
            // Setting SelectedImage to null runs GetSelectedImage, which clears Image and
            // refreshes command states before the list is emptied.
            SelectedImage = null;
            Image = null;
            _imageList.Clear();
            base.OnViewDeactivated();
        }
    }
}
