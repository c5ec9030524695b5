/*
 * Backs a viewer for the images and documents attached to one non-conformance record, whose id is
 * read from the Prism navigation context. On navigation the view model empties its collections,
 * requests the media list, fills ImageList and DocumentList from the reply and selects the first
 * image; deactivation empties them again. Choosing an image decodes its stream into Image, and the
 * full-screen, zoom and print commands are enabled from that selection and Image. A resized image
 * can be swapped for the file returned by a second request, and a selected document is fetched on
 * demand and opened with DocumentHelper. Pack and non-conformance header fields read through Model
 * and fall back to empty text or zero until it is set.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows.Media;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using System.Collections.ObjectModel;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.Services;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    /// <summary>
    /// Because KeepAlive is false, Prism removes this view from its region once it is deactivated.
    /// </summary>
    [Export(typeof(INonConformanceMediaViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class NonConformanceMediaViewModel : ViewModelWithModel<NonConformanceMediaFilesDTO>, INonConformanceMediaViewModel
    {
        readonly ILookupsDataService _dataService;

        /// <summary>
        /// Id of the non-conformance whose media is shown; when the navigation context gives none,
        /// no media request is made.
        /// </summary>
        Guid? _ncId;

        /// <summary>
        /// Both lists are replaced with new instances by ClearExistingObjects rather than cleared,
        /// and GetNonConformanceFiles appends the reply into whichever instances are current.
        /// </summary>
        ObservableCollection<NonConformanceMediaWithStreamDTO> _imageList;
        ObservableCollection<NonConformanceMediaDTO> _documentList;

        NonConformanceMediaWithStreamDTO _selectedImage;

        NonConformanceMediaDTO _selectedDocument;

        /// <summary>
        /// The two check flags feed ImageStretchState: setting either to true overwrites it, and
        /// setting either to false leaves it as it was.
        /// </summary>
        bool _isStretchChecked;

        bool _isProportionalChecked;

        bool _imageStretchState;

        /// <summary>
        /// Decoded preview of SelectedImage; it is null when nothing is selected, and the image
        /// commands test it.
        /// </summary>
        ImageSource _image;

        [Import]
        public IImageDocumentsPrintService PrintService { get; set; }

        readonly DelegateCommand _fullScreenCommand;

        readonly DelegateCommand _zoomImageCommand;

        readonly DelegateCommand _printImageCommand;

        readonly DelegateCommand _getOriginalImageCommand;

        readonly DelegateCommand _viewDocumentCommand;

        /// <summary>
        /// Initializes a new instance of the NonConformanceMediaViewModel class.
        /// </summary>
        [ImportingConstructor]
        public NonConformanceMediaViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _fullScreenCommand = new DelegateCommand(FullScreen, CanViewImage);

            _zoomImageCommand = new DelegateCommand(ZoomImageScreen, CanZoomImage);

            _printImageCommand = new DelegateCommand(PrintImage, CanPrintImage);

            // No can-execute predicate, so the command is always enabled; GetOriginalImage itself
            // does nothing unless a resized image is selected.
            _getOriginalImageCommand = new DelegateCommand(GetOriginalImage);

            _viewDocumentCommand = new DelegateCommand(ViewDocument, CanViewDocument);
        }
        #region Commands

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

        public ICommand ViewDocumentCommand
        {
            get { return _viewDocumentCommand; }
        }

        #endregion

        #region Properties

        public string Title
        {
            get { return "Non Conformance Media Viewer"; }
        }

        public string PackDescription
        {
            // Header fields return empty text, or zero for LotNumber, until a successful media
            // reply sets Model.
            get { return Model == null ? string.Empty : Model.PackDescription; }
        }

        public string PackUniqueCode
        {
            get { return Model == null ? string.Empty : Model.PackUniqueCode; }
        }

        public string PackUserCode
        {
            get { return Model == null ? string.Empty : Model.PackUserCode; }
        }

        public string PackGIAI
        {
            get { return Model == null ? string.Empty : Model.PackGIAI; }
        }

        public int LotNumber
        {
            get { return Model == null ? 0 : Model.LotNumber; }
        }

        public string NonConformanceReasonDescription
        {
            get { return Model == null ? string.Empty : Model.NonConformanceReasonDescription; }
        }

        public string NCReferenceCode
        {
            get { return Model == null ? string.Empty : Model.NCReferenceCode; }
        }

        public bool IsStretchChecked
        {
            get
            {
                return _isStretchChecked;
            }
            set
            {
                _isStretchChecked = value;
                // Only a true value changes ImageStretchState, to true here and to false in
                // IsProportionalChecked; for example, checking Stretch and then Proportional
                // leaves ImageStretchState false.
                if (value)
                {
                    ImageStretchState = true;
                }
                RaisePropertyChanged(() => IsStretchChecked);
            }
        }

        public bool IsProportionalChecked
        {
            get
            {
                return _isProportionalChecked;
            }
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
            get
            {
                return _imageStretchState;
            }
            set
            {
                _imageStretchState = value;
                RaisePropertyChanged(() => ImageStretchState);
            }
        }

        #endregion
     
        #region Image-Document Properties

        /// <summary>
        /// Gets and sets the image
        /// </summary>
        public ImageSource Image
        {
            get { return _image; }
            set
            {
                _image = value;
                RaisePropertyChanged(() => Image);
            }
        }

        /// <summary>
        /// Gets the image name
        /// </summary>
        public string ImageFileName
        {
            get { return SelectedImage == null ? string.Empty : SelectedImage.FileName; }
        }

        /// <summary>
        /// Get if Image is Resized according resizing factor
        /// </summary>
        public bool IsImageResized
        {
            // With no selection this reports true, the same as for a resized image.
            get { return SelectedImage == null ? true : SelectedImage.IsImageResized; }
        }

        /// <summary>
        /// Gets the non conformance images
        /// </summary>
        public ObservableCollection<NonConformanceMediaWithStreamDTO> ImageList
        {
            get { return _imageList; }
        }

        /// <summary>
        /// Gets the non conformance documents
        /// </summary>
        public ObservableCollection<NonConformanceMediaDTO> DocumentList
        {
            get { return _documentList; }
        }

        /// <summary>
        /// Gets and sets the Selected image
        /// </summary>
        public NonConformanceMediaWithStreamDTO SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                // Work happens only on a real change, and the preview is decoded first so that
                // Image is already set when the commands re-query CanViewImage, CanZoomImage and
                // CanPrintImage.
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
        /// Get Selected Image for Image Preview
        /// </summary>
        public void GetSelectedImage()
        {
            // Image is cleared before decoding so that a null selection leaves no preview from the
            // previous image.
            Image = null;
            if (SelectedImage != null)
            {
                Image = ImageDocumentHelper.GetBitmapImage(SelectedImage.FileStream);
                RaisePropertyChanged(() => Image);
                RaisePropertyChanged(() => IsImageResized);
            }
            // Raised on every call, because print availability depends only on Image, which may
            // just have become null or non-null.
            _printImageCommand.RaiseCanExecuteChanged();
        }

        bool CanViewImage()
        {
            // Same test as CanZoomImage; FullScreen and ZoomImageScreen both check this before
            // navigating.
            return SelectedImage != null && Image != null;
        }

        void FullScreen()
        {
            if (!CanViewImage())
            {
                // Reached only if the command is executed while its can-execute result is false.
                throw new InvalidOperationException();
            }
            // Opens the full-image view in the popup region, passing the current decoded Image.
            NavigateToView("PopupRegion", "FullImageView", null, Image);
        }

        bool CanZoomImage()
        {
            return SelectedImage != null && Image != null;
        }

        void ZoomImageScreen()
        {
            if (!CanViewImage())
            {
                throw new InvalidOperationException();
            }
            NavigateToView("PopupRegion", "FullImageWithZoomView", null, Image);
        }

        bool CanPrintImage()
        {
            return Image != null;
        }

        void PrintImage()
        {
            if (!CanPrintImage())
            {
                throw new InvalidOperationException();
            }

            // The print request carries the raw stream of the selected image, not the decoded
            // Image.
            var eventDTO = new PackImagePrintDTO
                { 
                    PackImage = SelectedImage.FileStream
                };
            PrintService.PrintPackImage(eventDTO);
        }

        void GetOriginalImage()
        {
            // Only images flagged as resized are requested again; the request sets
            // IgnoreResizeOption, and the reply's stream and IsImageResized flag are copied back
            // into the item.
            if (SelectedImage != null && SelectedImage.IsImageResized)
            {
                // The item is captured so the reply updates the image it was requested for, even
                // if the selection has changed by the time the callback runs.
                var requestedImage = SelectedImage;
                DataService.DispatchRequest<GetNonConformanceMediaFileRequest, GetNonConformanceMediaFileResponse>(new GetNonConformanceMediaFileRequest
                {
                    EntityId = SelectedImage.Id,
                    IgnoreResizeOption = true
                },
                  (response) =>
                  {
                      if (response.Entity != null)
                      {
                          requestedImage.FileStream = response.Entity.FileStream;
                          requestedImage.IsImageResized = response.Entity.IsImageResized;
                          // The preview is rebuilt only if that item is still selected; otherwise
                          // the new stream stays in the item and is decoded by the SelectedImage
                          // setter when it is chosen again.
                          if (requestedImage == SelectedImage)
                          {
                              GetSelectedImage();
                          }
                      }
                      else
                      {
                          // A reply without an entity shows the server's failure reason and leaves
                          // the item's existing stream in place.
                          RaiseNotificationRequest("Image not found", response.FailureReason);
                      }
                  });
            }
        }

        /// <summary>
        /// Get the Selected Document
        /// </summary>
        public NonConformanceMediaDTO SelectedDocument
        {
            get { return _selectedDocument; }
            set
            {
                if (_selectedDocument != value)
                {
                    _selectedDocument = value;

                    RaisePropertyChanged(() => SelectedDocument);

                    _viewDocumentCommand.RaiseCanExecuteChanged();
                }
            }
        }

        bool CanViewDocument()
        {
            return SelectedDocument != null;
        }

        void ViewDocument()
        {
            try
            {
                if (SelectedDocument != null)
                {
                    // Document items are fetched by id each time one is viewed, and the reply's
                    // stream is what gets opened.
                    DataService.DispatchRequest<GetNonConformanceMediaFileRequest, GetNonConformanceMediaFileResponse>(new GetNonConformanceMediaFileRequest
                    {
                        EntityId = SelectedDocument.Id
                    },
                     (response) =>
                     {
                         // All three conditions must hold to open the file; the extension comes
                         // from FileName while Title names the opened document.
                         if (response.IsSuccess && response.Entity != null && response.Entity.FileStream != null)
                         {
                             DocumentHelper.OpenDocument(response.Entity.FileStream, response.Entity.Title, Path.GetExtension(response.Entity.FileName));
                         }
                         else
                         {
                             // Default message, replaced by the reply's failure reason when that
                             // is non-empty.
                             string errorMessage = "Document not found";
                             if (!string.IsNullOrEmpty(response.FailureReason))
                             {
                                 errorMessage = response.FailureReason;
                             }
                             RaiseNotificationRequest("No Associated Document", errorMessage);
                         }
                     });
                }
            }
            catch (Exception exp)
            {
                // Exceptions raised while dispatching the request are reported under the same
                // heading as a missing document.
                RaiseNotificationRequest("No Associated Document", exp.Message);
            }
        }
        #endregion

        #region Private Implementation

        void GetNonConformanceFiles()
        {
            // Without an id nothing is requested and the lists stay empty.
            if (!_ncId.HasValue)
            {
                return;
            }
            DataService.DispatchRequest<GetNonConformanceMediaRequest, NonConformanceMediaResponse>(new GetNonConformanceMediaRequest
                { 
                    EntityId = _ncId.Value 
                },
                (response) =>
            {
                // A failed reply is ignored, leaving the empty lists from ClearExistingObjects and
                // Model as it was.
                if (response.IsSuccess)
                {
                    Model = response.Entity;

                    foreach (NonConformanceMediaWithStreamDTO image in response.Entity.ImageList)
                    {
                        _imageList.Add(image);
                    }

                    foreach (NonConformanceMediaDTO image in response.Entity.DocumentList)
                    {
                        _documentList.Add(image);
                    }

                    RaisePropertyChanged(() => DocumentList);
                    RaisePropertyChanged(() => ImageList);
                    // Selecting the first image decodes it through the SelectedImage setter; an
                    // empty image list gives null and no preview.
                    SelectedImage = ImageList.FirstOrDefault();
                    RaisePropertyChanged(() => SelectedImage);
                }
            });
        }

        void ClearExistingObjects()
        {
            // Fresh collections replace the old ones, so bindings depend on the ImageList and
            // DocumentList notifications raised below.
            _imageList = new ObservableCollection<NonConformanceMediaWithStreamDTO>();
            _documentList = new ObservableCollection<NonConformanceMediaDTO>();
            Image = null;
            SelectedDocument = null;
            // If an image was selected, setting null runs GetSelectedImage and refreshes the image
            // commands so they become disabled.
            SelectedImage = null;
            RaisePropertyChanged(() => ImageList);
            RaisePropertyChanged(() => DocumentList);
        }

        #endregion
        #region Prism Implementation

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The id is stored before clearing so that GetNonConformanceFiles, which runs after
            // the base navigation handling, requests the right record.
            _ncId = GetIdFromContext(navigationContext);

            ClearExistingObjects();

            base.OnNavigatedToView(navigationContext, callback);

            GetNonConformanceFiles();

            // Each navigation starts in proportional mode, which sets ImageStretchState to false.
            IsProportionalChecked = true;
        }

        protected override void OnViewDeactivated()
        {
            // Emptying on deactivation drops the lists, selections and decoded image held by this
            // instance.
            ClearExistingObjects();
            base.OnViewDeactivated();
        }
        #endregion
    }
}
