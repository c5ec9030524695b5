/*
 * Drives a media viewer for a tray set (a pack) and its items. It loads a pack with its items,
 * lets the user pick either the pack or one item, and fetches that selection's images, documents
 * and videos from the data service. Selecting an image decodes it into OldImage, which gates the
 * full-screen, zoom and print-image commands; selecting a document or video opens it, plays it or
 * prints it. Pack and item selection are mutually exclusive, and each new selection swaps in fresh
 * Images and DocumentList collections. Loading starts either from navigation with an id, or from
 * Open, which listens for tray-selection events and runs the shared locate command.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Stock;

#endregion

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    /// <summary>
    ///     ViewModel for the MediaLibraryViewPage
    /// </summary>
    [Export(typeof(IImageDocumentAssistViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ImageDocumentAssistViewModel : SearchResultsViewModel<PackFilterDTO, PackHeaderDTO>, IImageDocumentAssistViewModel
    {
        #region Fields

        /// <summary>
        /// The eight commands are created once in the constructor and exposed read-only through
        /// ICommand properties. Those built with a can-execute predicate are re-evaluated only
        /// where a setter or GetSelectedImage calls RaiseCanExecuteChanged on them.
        /// </summary>
        private readonly DelegateCommand _openCommand;
        private readonly DelegateCommand _fullScreenCommand;
        private readonly DelegateCommand _zoomImageCommand;
        private readonly DelegateCommand _getOriginalImageCommand;
        private readonly DelegateCommand _viewDocumentCommand;
        private readonly DelegateCommand _checkListCommand;
        private readonly DelegateCommand _printImageCommand;
        private readonly DelegateCommand _printDocumentCommand;
        
        /// <summary>
        /// Backing flags for the stretch/proportional choice. _imageStretchState holds the
        /// effective mode, true meaning stretch, and is written by the two checkbox setters.
        /// </summary>
        private bool _isStretchChecked;
        private bool _isProportionalChecked;
        private bool _imageStretchState;
        
        /// <summary>
        /// Display strings for the view. TraysetIdDisplay is written with a "Tray Set Id:" prefix
        /// on tray selection, and as the bare unique code when a pack load reply is handled.
        /// </summary>
        private string _traysetid;
        private string _traysetDescription;
        private string _selectedPackItemCode;
        private string _selectedPackItemDescription;

        /// <summary>
        /// Replaced with new collections rather than cleared whenever the pack is reloaded or the
        /// view is reset.
        /// </summary>
        private ObservableCollection<PackItemHeaderDTO> _packItemList;
        private PackItemHeaderDTO _selectedPackItem;
        /// <summary>
        /// Bitmap decoded from SelectedImage's stream by GetSelectedImage. It is null when no image
        /// is selected, and the full-screen, zoom and print-image predicates all test it.
        /// </summary>
        private ImageSource oldImage;
        /// <summary>
        /// Pack header used when the pack itself is the media source. It and _selectedPackItem are
        /// kept mutually exclusive by their setters.
        /// </summary>
        private PackHeaderDTO _selectedpack;
        private ObservableCollection<PackHeaderDTO> _packList;

        //Images
        private ObservableCollection<ImageViewModel> _images;
        /// <summary>
        /// Reset to null by CheckForImageOrDocument, then set from the image search reply: the
        /// default image, otherwise the first one.
        /// </summary>
        private ImageViewModel _selectedImage;

        //Documents and Videos
        private DocumentVideoViewModel _selectedDocument;
        /// <summary>
        /// Holds documents and videos together. Each CheckForImageOrDocument call gives it a new
        /// collection, and replies for a selection add to the collection that was current when that
        /// selection's requests were sent.
        /// </summary>
        private ObservableCollection<DocumentVideoViewModel> _documentList;
        #endregion

        #region Properties

        /// <summary>
        /// Pack id taken from navigation or from a tray-selection event. PrintPackItem does nothing
        /// while it is null, and otherwise passes it to PrintChecklist as the fallback.
        /// </summary>
        private Guid? Id { get; set; }

        /// <summary>
        /// MEF assigns property imports after the importing constructor has run, so neither import
        /// is usable from the constructor.
        /// </summary>
        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        [Import]
        public IImageDocumentsPrintService PrintService { get; set; }

        #endregion Properties

        /// <summary>
        /// MEF builds the instance through this parameterless constructor. Export publishes it
        /// under IImageDocumentAssistViewModel, and KeepAlive = false lets the Prism region remove
        /// it once it is deactivated.
        /// </summary>
        [ImportingConstructor]
        public ImageDocumentAssistViewModel()
        {
            _openCommand = new DelegateCommand(Open);
            // Full-screen and zoom have identical predicates: an image is selected and decoded.
            // Open, GetOriginalImage and CheckList have no predicate, so they are always enabled.
            _fullScreenCommand = new DelegateCommand(FullScreen, CanViewImage);
            _zoomImageCommand = new DelegateCommand(ZoomImageScreen, CanZoomImage);
            _getOriginalImageCommand = new DelegateCommand(GetOriginalImage);
            _viewDocumentCommand = new DelegateCommand(ViewVideoDocument, CanViewDocument);
            _checkListCommand = new DelegateCommand(CheckList);
           
            // Print image only needs a decoded bitmap. Print document needs a selected pack
            // document, so stock documents and all videos leave it disabled.
            _printImageCommand = new DelegateCommand(PrintImage, CanPrintImage);
            _printDocumentCommand = new DelegateCommand(PrintDocument, CanPrintDocument);
        }

        #region ICommands

        public ICommand OpenCommand
        {
            get { return _openCommand; }
        }

        public ICommand FullScreenCommand
        {
            get { return _fullScreenCommand; }
        }

        public ICommand ZoomImageCommand
        {
            get { return _zoomImageCommand; }
        }

        public ICommand GetOriginalImageCommand
        {
            get { return _getOriginalImageCommand; }
        }


        public ICommand ViewDocumentCommand
        {
            get { return _viewDocumentCommand; }
        }

        public ICommand CheckListCommand
        {
            get { return _checkListCommand; }
        }


        public ICommand PrintImageCommand
        {
            get { return _printImageCommand; }
        }

        public ICommand PrintDocumentCommand
        {
            get { return _printDocumentCommand; }
        }


        #endregion

        #region ViewModel Properties

        public override string Title
        {
            get { return "Media Library"; }
        }

       
        /// <summary>
        /// Only a true value writes ImageStretchState. Clearing this flag leaves the mode unchanged
        /// until IsProportionalChecked is set to true.
        /// </summary>
        public bool IsStretchChecked
        {
            get { return _isStretchChecked; }
            set
            {
                _isStretchChecked = value;
                if (value)
                {
                    ImageStretchState = true;
                }
                RaisePropertyChanged(() => IsStretchChecked);
            }
        }

        /// <summary>
        /// Mirror of IsStretchChecked. OnNavigatedToView sets this to true, so each navigation
        /// starts in proportional mode with ImageStretchState false.
        /// </summary>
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
       
        /// <summary>
        /// Raised on every assignment, even when the value is unchanged.
        /// </summary>
        public bool ImageStretchState
        {
            get { return _imageStretchState; }
            set
            {
                _imageStretchState = value;
                RaisePropertyChanged(() => ImageStretchState);
            }
        }

        /// <summary>
        /// Set only through GetSelectedImage in this class; its own notification is what the view
        /// binds the displayed picture to.
        /// </summary>
        public ImageSource OldImage
        {
            get { return oldImage; }
            set
            {
                oldImage = value;
                RaisePropertyChanged(() => OldImage);
            }
        }
        

        public string TraysetIdDisplay
        {
            get { return _traysetid; }
            set
            {
                _traysetid = value;
                RaisePropertyChanged(() => TraysetIdDisplay);
            }
        }

        public string TraysetDescription
        {
            get { return _traysetDescription; }
            set
            {
                _traysetDescription = value;
                RaisePropertyChanged(() => TraysetDescription);
            }
        }

        public string SelectedPackItemCode
        {
            get { return _selectedPackItemCode; }
            set
            {
                _selectedPackItemCode = value;
                RaisePropertyChanged(()=>SelectedPackItemCode);
            }
        }

        public string SelectedPackItemDescription
        {
            get { return _selectedPackItemDescription; }
            set
            {
                _selectedPackItemDescription = value;
                RaisePropertyChanged(() => SelectedPackItemDescription);
            }
        }

        /// <summary>
        /// The checklist role takes precedence. An image flagged both IsChecklist and
        /// PrintWithChecklist shows only "This is used as the checklist". With no selected image
        /// both flags read false and the text is empty.
        /// </summary>
        public string ChecklistText
        {
            get 
            {
                if (IsChecklistImage)
                    return "This is used as the checklist";
                if (IsPrintWithChecklistImage)
                    return "This is printed with the checklist";
                return string.Empty;
            }
        }

        /// <summary>
        /// These flag properties read SelectedImage on each get and have no backing field. The
        /// SelectedImage setter raises all of them so the view re-reads them.
        /// </summary>
        public bool IsDefaultImage
        {
            get { return SelectedImage != null && SelectedImage.IsDefault; }
        }

        public bool IsChecklistImage
        {
            get { return SelectedImage != null && SelectedImage.IsChecklist; }
        }

        public bool IsPrintWithChecklistImage
        {
            get { return SelectedImage != null && SelectedImage.PrintWithChecklist; }
        }

        public bool IsImageSelected
        {
            get { return SelectedImage != null; }
        }

        /// <summary>
        /// Reports true when no image is selected. Otherwise it mirrors the selected image's
        /// IsResized, which a GetOriginalImage reply can change without SelectedImage changing.
        /// </summary>
        public bool IsImageResized
        {
            get { return SelectedImage == null || SelectedImage.IsResized; }
        }

        /// <summary>
        /// Only a real change raises notifications. Both document commands are re-queried because
        /// their predicates read SelectedDocument.
        /// </summary>
        public DocumentVideoViewModel SelectedDocument
        {
            get { return _selectedDocument; }
            set
            {
                if (_selectedDocument != value)
                {
                    _selectedDocument = value;
                    RaisePropertyChanged(() => SelectedDocument);
                    _viewDocumentCommand.RaiseCanExecuteChanged();
                    _printDocumentCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// A non-null pack clears the item selection first and then reloads media for the pack.
        /// Null only clears the field and leaves Images and DocumentList as they were.
        /// SelectedPackItem is raised here because the nested setter may have changed it.
        /// </summary>
        public PackHeaderDTO SelectedPack
        {
            get { return _selectedpack; }
            set
            {
                if (_selectedpack != value)
                {
                    _selectedpack = value;
                    if (_selectedpack != null)
                    {
                        SelectedPackItem = null;
                        CheckForImageOrDocument();
                    }
                    RaisePropertyChanged(() => SelectedPack);
                    RaisePropertyChanged(()=>SelectedPackItem);                    
                }
            }
        }

        public PackItemHeaderDTO SelectedPackItem
        {
            get { return _selectedPackItem; }
            set
            {
                if (_selectedPackItem != value)
                {
                    _selectedPackItem = value;
                    if (_selectedPackItem != null)
                    {
                        SelectedPackItemCode = _selectedPackItem.StockCode;
                        SelectedPackItemDescription = _selectedPackItem.StockDescription;
                        SelectedPack = null;
                        RaisePropertyChanged(() => SelectedPack);
                        CheckForImageOrDocument();
                    }
                    else
                        SelectedPackItemCode = SelectedPackItemDescription = string.Empty;
                    RaisePropertyChanged(() => SelectedPackItem);
                }
            }
        }

        /// <summary>
        /// GetSelectedImage runs first, so OldImage is ready before the full-screen and zoom
        /// commands re-query their predicates. Every derived flag is raised because each one reads
        /// SelectedImage.
        /// </summary>
        public ImageViewModel SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                if (_selectedImage != value)
                {
                    _selectedImage = value;
                    GetSelectedImage();
                    RaisePropertyChanged(() => SelectedImage);
                    RaisePropertyChanged(() => IsDefaultImage);
                    RaisePropertyChanged(() => IsChecklistImage);
                    RaisePropertyChanged(() => IsPrintWithChecklistImage);
                    RaisePropertyChanged(() => ChecklistText);
                    RaisePropertyChanged(() => IsImageSelected);
                    RaisePropertyChanged(() => IsImageResized);
                    _fullScreenCommand.RaiseCanExecuteChanged();
                    _zoomImageCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// No equality check here, so assigning the same collection again still raises a
        /// notification.
        /// </summary>
        public ObservableCollection<PackHeaderDTO> PackList
        {
            get { return _packList; }
            set
            {
                _packList = value;
                RaisePropertyChanged(() => PackList);
            }
        }

        public ObservableCollection<PackItemHeaderDTO> PackItemList
        {
            get { return _packItemList; }
            set
            {
                _packItemList = value;
                RaisePropertyChanged(() => PackItemList);
            }
        }

        /// <summary>
        /// Compares references only: a new collection always notifies, while adds inside the same
        /// collection are reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<ImageViewModel> Images
        {
            get { return _images; }
            set
            {
                if (_images != value)
                {
                    _images = value;
                    RaisePropertyChanged(() => Images);
                }
            }
        }

        public ObservableCollection<DocumentVideoViewModel> DocumentList
        {
            get { return _documentList; }
            set
            {
                if (_documentList != value)
                {
                    _documentList = value;
                    RaisePropertyChanged(() => DocumentList);
                }
            }
        }

        #endregion ViewModel Properties

        /// <summary>
        /// Subscribes to NewTraySelectedEvent each time Open runs, dropping any earlier subscription
        /// first, so OnNewTraySelected runs once per tray selection.
        /// </summary>
        private void Open()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<NewTraySelectedEvent>>().Unsubscribe(OnNewTraySelected);
            EventAggregator.GetEvent<CompositePresentationEvent<NewTraySelectedEvent>>().Subscribe(OnNewTraySelected);
            // Marks the shared CommonViewModel for this function, then runs its locate command
            // with this view model as the parameter.
            CommonViewModel.ImageDocAssistFunction = true;
            CommonViewModel.LocateCommand.Execute(this);
        }

        private void OnNewTraySelected(NewTraySelectedEvent obj)
        {
            // A null event or a null tray is ignored without any message.
            if(obj == null || obj.SelectedTray == null)
                return;
            var newTraySelected = obj.SelectedTray;
            if (newTraySelected == null)
            {
                RaiseNotificationRequest("Unable to retrieve selected Trayset", "Unable to retrieve selected trayset");
                return;
            }

            // Only a tray with a pack loads anything. ViewItemDetails starts before Id and the
            // labels are set. Its success reply rewrites TraysetIdDisplay as the bare unique code
            // and TraysetDescription from the loaded entity, so whichever assignment runs last is
            // what the view shows.
            if (newTraySelected.pack != null) 
            {
                ViewItemDetails(newTraySelected.pack.Id);
                Id = newTraySelected.pack.Id;
                TraysetIdDisplay = "Tray Set Id:" + newTraySelected.pack.UniqueCode;
                TraysetDescription = newTraySelected.pack.Description;
            }
        }

        private void GetOriginalImage()
        {
            // Only resized images are fetched again. With no selection, or an image already at
            // full size, the command does nothing.
            if (SelectedImage != null && SelectedImage.IsResized)
            {
                // requestedImage pins the image being fetched, so the reply updates that image
                // even if the selection has moved on. The display is refreshed only when it is
                // still the selected image.
                var requestedImage = SelectedImage;
                // Pack and stock images use different requests and keep their data on different
                // DTOs (Image versus StockImage). Both requests set IgnoreResizeOption to true.
                if (SelectedImage.IsPack)
                {
                    DataService.DispatchRequest<GetPackImageRequest, GetPackImageResponse>(
                        new GetPackImageRequest { EntityId = SelectedImage.Image.Id, IgnoreResizeOption = true },
                        response =>
                        {
                            // The reply's stream and IsResized overwrite the cached ones. A
                            // missing entity shows the service's FailureReason instead.
                            if (response.Entity != null)
                            {
                                requestedImage.Image.ImageStream = response.Entity.ImageStream;
                                requestedImage.Image.IsResized = response.Entity.IsResized;
                                if (requestedImage == SelectedImage)
                                    GetSelectedImage();
                            }
                            else
                                RaiseNotificationRequest("Image not found", response.FailureReason);
                        });
                }
                else
                {
                    DataService.DispatchRequest<GetStockImageRequest, GetStockImageResponse>(
                        new GetStockImageRequest { EntityId = SelectedImage.StockImage.Id, IgnoreResizeOption = true },
                        response =>
                        {
                            if (response.Entity != null)
                            {
                                requestedImage.StockImage.ImageStream = response.Entity.ImageStream;
                                requestedImage.StockImage.IsResized = response.Entity.IsResized;
                                if (requestedImage == SelectedImage)
                                    GetSelectedImage();
                            }
                            else
                                RaiseNotificationRequest("Image not found", response.FailureReason);
                        });
                }
            }
        }

        /// <summary>
        /// Needs both a selection and its decoded bitmap. A selected image whose stream did not
        /// decode keeps full screen disabled.
        /// </summary>
        private bool CanViewImage()
        {
            return SelectedImage != null && OldImage != null;
        }
        private void FullScreen()
        {
            // The predicate normally blocks this, but Execute can still be called directly. The
            // guard then throws InvalidOperationException instead of opening an empty popup.
            if (!CanViewImage())
                throw new InvalidOperationException();

            // Opens FullImageView in PopupRegion and passes the decoded bitmap, not the raw
            // stream.
            NavigateToView("PopupRegion", "FullImageView", null, OldImage);
        }

        private bool CanZoomImage()
        {
            return SelectedImage != null && OldImage != null;
        }

        private void ZoomImageScreen()
        {
            // Uses CanViewImage, whose body is the same as CanZoomImage.
            if (!CanViewImage())
                throw new InvalidOperationException();

            // Same as FullScreen, but opens the zoomable view in the same popup region.
            NavigateToView("PopupRegion", "FullImageWithZoomView", null, OldImage);
        }

        //Print the check list
        private void CheckList()
        {
            PrintPackItem();
        }

        private void PrintPackItem()
        {
            // Nothing is printed while no pack id is known. Otherwise the order is: checklist
            // image, then checklist document, then the standard checklist.
            if (Id.HasValue)
            {
                //Determine if any images and documents are associated to this item or tray
                bool found = false;
                //Check if any image to be printed
                if (_images != null)
                {
                    // The first checklist image in list order wins, and the list is sorted newest
                    // LastUpdateDate first. It is printed from the stream already held, without a
                    // new request.
                    var result = _images.FirstOrDefault(X => X.IsChecklist);
                    // group 1:images
                    if (result != null)
                    {
                        found = true;
                        //1. Assign the file stream
                        //2. Set the image type
                        var img = new MediaFileDTO
                        {
                            FileStream = result.ImageStream,
                            FileType = ImageAndDocumentTypeEnum.Image
                        };
                        PrintService.PrintAlternativeChecklist(img);
                    }
                }

                //If no images print documents
                if (!found && _documentList != null)
                {
                    // Searched only when no checklist image was found. found is set before the
                    // document is fetched, so a failed fetch shows a notification and does not
                    // fall back to PrintChecklist.
                    var result = _documentList.FirstOrDefault(x => x.IsChecklist);
                    if (result != null)
                    {
                        found = true;
                        //document
                        DataService.DispatchRequest<GetPackDocumentRequest, GetDocumentResponse>(
                            new GetPackDocumentRequest { EntityId = result.Document.Id },
                            response =>
                            {
                                // The fetched MediaFileDTO goes to the same
                                // PrintAlternativeChecklist call used for images. The service's
                                // FailureReason replaces the default message when it is not empty.
                                if (response.IsSuccess && response.Entity != null)
                                {
                                    PrintService.PrintAlternativeChecklist(response.Entity);
                                }
                                else
                                {
                                    var reason = "Checklist Document not found";
                                    if (!string.IsNullOrEmpty(response.FailureReason))
                                    {
                                        reason = response.FailureReason;
                                    }
                                    RaiseNotificationRequest("No Checklist Document found", reason);
                                }
                            });
                    }

                }

                // The standard checklist for the pack id is used when neither list has a checklist
                // entry, including when both lists are null.
                if (!found)
                {
                    PrintService.PrintChecklist(Id.Value);
                }
            }
        }

        /// <summary>
        /// Only the decoded bitmap is tested. GetSelectedImage re-queries this command every time
        /// OldImage is rebuilt.
        /// </summary>
        private bool CanPrintImage()
        {
            return OldImage != null;
        }

        private void PrintImage()
        {
            if (!CanPrintImage())
                throw new InvalidOperationException();

            // Prints the selected image's raw stream, not the decoded OldImage.
            var packImage = new PackImagePrintDTO
            {
                PackImage = SelectedImage.ImageStream
            };
            PrintService.PrintPackImage(packImage);
        }

        /// <summary>
        /// Rebuilds OldImage from the selected image's stream, and GetOriginalImage replies also
        /// call it after replacing that stream. OldImage is nulled first, so a null selection
        /// leaves it empty and disables PrintImage.
        /// </summary>
        public void GetSelectedImage()
        {
            OldImage = null;
            if (SelectedImage != null)
            {
                OldImage = ImageDocumentHelper.GetBitmapImage(SelectedImage.ImageStream);
                RaisePropertyChanged(() => OldImage);
                // Raised here because a full-size fetch changes IsResized without changing
                // SelectedImage.
                RaisePropertyChanged(() => IsImageResized);
            }
            _printImageCommand.RaiseCanExecuteChanged();
        }

        private bool ShowPrintDocument()
        {
            return AuthorizationService.HasCaldaLiaAdminRights;
        }
        /// <summary>
        /// Only pack documents qualify; a stock document or any video returns false.
        /// </summary>
        private bool CanPrintDocument()
        {
            return SelectedDocument != null && SelectedDocument.IsDocument && SelectedDocument.IsPack;
        }

        /// <summary>
        /// Unlike the view path, this uses the DispatchRequest overload that returns the response
        /// directly. It prints to PrinterService.DefaultLaserPrinter. A null response gets the same
        /// "Document not found" message as an unsuccessful one.
        /// </summary>
        private void PrintDocument()
        {
            //Check if a pack document is selected
            if (SelectedDocument.Document != null)
            {
                var response = DataService.DispatchRequest<GetPackDocumentRequest, GetDocumentResponse>(
                    new GetPackDocumentRequest { EntityId = SelectedDocument.Document.Id });

                if (response != null)
                {
                    if (response.IsSuccess && response.Entity != null)
                    {
                        DocumentHelper.PrintDocument(response.Entity.FileStream, response.Entity.FileName, PrinterService.DefaultLaserPrinter);
                    }
                    else
                    {
                        var reason = "Document not found";
                        if (!string.IsNullOrEmpty(response.FailureReason))
                        {
                            reason = response.FailureReason;
                        }
                        RaiseNotificationRequest("No Associated Document", reason);
                    }
                }
                else
                {
                    RaiseNotificationRequest("No Associated Document", "Document not found");
                }
            }
        }

        /// <summary>
        /// Any selected entry can be viewed, whether document or video, pack or stock.
        /// </summary>
        private bool CanViewDocument()
        {
            return SelectedDocument != null;
        }

        private void ViewVideoDocument()
        {
            // Same guard pattern as FullScreen: a direct Execute without a selection throws
            // InvalidOperationException.
            if (!CanViewDocument())
                throw new InvalidOperationException();

            ViewDocument();
        }

        /// <summary>
        /// Routes on two flags: pack or stock source first, then document or video. For example,
        /// IsPack false with IsDocument false goes to GetStockVideo.
        /// </summary>
        private void ViewDocument()
        {
            if (SelectedDocument.IsPack)
            {
                //Document
                if (SelectedDocument.IsDocument)
                {
                    GetPackDocument();
                }
                else
                {
                    GetPackVideo();
                }
            }
            else
            {
                if (SelectedDocument.IsDocument)
                {
                    GetStockDocument();
                }
                else
                {
                    GetStockVideo();
                }
            }
        }

        private void GetPackDocument()
        {
            // Exceptions raised while dispatching are reported with their message under "No
            // Associated Document", so the command does not throw.
            try
            {
                // A pack entry without a Document DTO is skipped without a message.
                if (SelectedDocument.Document != null)
                {
                    DataService.DispatchRequest<GetPackDocumentRequest, GetDocumentResponse>(
                        new GetPackDocumentRequest { EntityId = SelectedDocument.Document.Id }, response =>
                        {
                            if (response.IsSuccess && response.Entity != null)
                            {
                                // Opens the fetched file by its stream and file name. A failed
                                // reply shows FailureReason when the service gives one, otherwise
                                // "Document not found".
                                DocumentHelper.OpenDocument(response.Entity.FileStream, response.Entity.FileName);
                            }
                            else
                            {
                                var reason = "Document not found";
                                if (!string.IsNullOrEmpty(response.FailureReason))
                                {
                                    reason = response.FailureReason;
                                }
                                RaiseNotificationRequest("No Associated Document", reason);
                            }
                        });
                }
            }
            catch (Exception ex)
            {
                RaiseNotificationRequest("No Associated Document", ex.Message);
            }
        }

        private void GetPackVideo()
        {
            try
            {
                var selectedVideo = SelectedDocument.Video;
                if (selectedVideo != null)
                {
                    // External videos are refused unless the EnableExternalMedia setting is true.
                    // Internal videos open without checking it.
                    if (selectedVideo.IsExternal)
                    {
                        if (!SettingService.GetBooleanSetting(SettingEnum.EnableExternalMedia))
                        {
                            RaiseNotificationRequest("External Media", " External media source is not allowed.");
                            return;
                        }
                    }
                    // The source is ExternalUrl when it is not empty, otherwise VideoName. For
                    // example, with ExternalUrl null and VideoName "a.mp4", "a.mp4" is opened.
                    DocumentHelper.OpenVideo(
                        (string.IsNullOrEmpty(selectedVideo.ExternalUrl) ? selectedVideo.VideoName : selectedVideo.ExternalUrl),
                        selectedVideo.IsExternal, selectedVideo.Title, selectedVideo.VideoType);
                }

            }
            catch (Exception ex)
            {
                RaiseNotificationRequest("No Associated Video", ex.Message);
            }
        }

        private void GetStockDocument()
        {
            try
            {
                // Same flow as GetPackDocument, but it reads StockDocument and sends a stock
                // document request.
                if (SelectedDocument.StockDocument != null)
                {
                    DataService.DispatchRequest<GetStockDocumentRequest, GetDocumentResponse>(
                        new GetStockDocumentRequest { EntityId = SelectedDocument.StockDocument.Id }, response =>
                        {
                            if (response.IsSuccess && response.Entity != null)
                            {
                                DocumentHelper.OpenDocument(response.Entity.FileStream, response.Entity.FileName);
                            }
                            else
                            {
                                var reason = "Document not found";
                                if (!string.IsNullOrEmpty(response.FailureReason))
                                {
                                    reason = response.FailureReason;
                                }
                                RaiseNotificationRequest("No Associated Document", reason);
                            }
                        });
                }
            }
            catch (Exception ex)
            {
                RaiseNotificationRequest("No Associated Document", ex.Message);
            }
        }

        private void GetStockVideo()
        {
            try
            {
                // Same flow as GetPackVideo, including the external-media check, but it reads the
                // stock video DTO.
                var selectedVideo = SelectedDocument.StockVideo;
                if (selectedVideo != null)
                {
                    if (selectedVideo.IsExternal)
                    {
                        if (!SettingService.GetBooleanSetting(SettingEnum.EnableExternalMedia))
                        {
                            RaiseNotificationRequest("External Media", " External media source is not allowed.");
                            return;
                        }
                    }
                    DocumentHelper.OpenVideo(
                        (string.IsNullOrEmpty(selectedVideo.ExternalUrl)
                             ? selectedVideo.VideoName
                             : selectedVideo.ExternalUrl), selectedVideo.IsExternal, selectedVideo.Title, selectedVideo.VideoType);
                }

            }
            catch (Exception ex)
            {
                RaiseNotificationRequest("No Associated Video", ex.Message);
            }
        }

        private void InformNoDocument(DocumentTypeEnum type, string documentName, string reason = "")
        {
            // Each optional part adds a new line only when it is not null or whitespace. With both
            // empty, the notification is the single opening sentence.
            var message = "Unable to locate the " + type + "document associated with this item";
            if (!string.IsNullOrWhiteSpace(documentName))
            {
                message += Environment.NewLine;
                message += "Document name: " + documentName;
            }
            if (!string.IsNullOrWhiteSpace(reason))
            {
                message += Environment.NewLine;
                message += "Reason: " + reason;
            }

            RaiseNotificationRequest("No Associated Document", message);
        }

        private void ViewItemDetails(Guid? id)
        {
            // id.Value throws InvalidOperationException for a null id before any request is sent.
            // A reply with IsSuccess false is dropped without a message.
            DataService.DispatchRequest<GetPackHeaderWithContentsRequest, PackHeaderWithContentsResponse>(
                new GetPackHeaderWithContentsRequest { EntityId = id.Value },
                response => 
                {
                    if (response.IsSuccess)
                    {
                        // Old lists and selections are cleared only after a successful reply, so a
                        // failed load keeps what was shown before.
                        ClearExistingObjects();

                        if (response.PackItems != null && response.PackItems.Any())
                        {
                            // Items are listed by SortOrder. With no items, PackItemList stays the
                            // empty collection from ClearExistingObjects.
                            PackItemList = new ObservableCollection<PackItemHeaderDTO>((response.PackItems).AsEnumerable().OrderBy(x => x.SortOrder));
                        }

                        // When the header is missing, the items stay loaded but no pack is listed
                        // or selected.
                        if (response.Entity == null)
                        {
                            RaiseNotificationRequest("Trayset retrieval failure", "Unable to retrieve trayset");
                            return;
                        }

                        PackList = new ObservableCollection<PackHeaderDTO>();
                        PackList.Add(response.Entity);
                        // Selecting the pack runs CheckForImageOrDocument, which starts its media
                        // requests. The tray labels are then rewritten from the loaded header.
                        SelectedPack = response.Entity;
                        TraysetDescription = SelectedPack.Description;
                        TraysetIdDisplay = SelectedPack.UniqueCode;
                    }
                });
        }

        /// <summary>
        /// Gives Images and DocumentList new collections, so replies for an earlier selection fill
        /// lists that are no longer shown.
        /// </summary>
        private void CheckForImageOrDocument()
        {
            Images = new ObservableCollection<ImageViewModel>();
            DocumentList = new ObservableCollection<DocumentVideoViewModel>();
            SelectedImage = null;
            SelectedDocument = null;
            // The notification text is built in parts. For example, a pack with none of its three
            // assigned flags set gives a notification titled with the pack description that reads
            // "Please note there is no image, document or video associated with this Item".
            bool isMediaHolder = false;
            var media = "Please note there ";

            // The item is checked before the pack, though the setters keep at most one of them
            // set. With neither set, the method returns after the collections and selections are
            // reset.
            if (SelectedPackItem != null)
            {
                if (!(SelectedPackItem.IsStockImageAssigned || SelectedPackItem.IsStockDocAssigned || SelectedPackItem.IsStockVideoAssigned))
                {
                    isMediaHolder = true;
                    media += "is no image, document or video ";
                }
            }
            else if (SelectedPack != null)
            {
                if (!(SelectedPack.IsImageAssigned || SelectedPack.IsDocumentAssigned || SelectedPack.IsVideoAssigned))
                {
                    isMediaHolder = true;
                    media += "is no image, document or video ";
                }
            }
            else return;
           
            // Requests are sent only when at least one assigned flag is true. Otherwise the user
            // just gets the notice.
            if (isMediaHolder)
            {
                media += "associated with this Item";
                RaiseNotificationRequest(SelectedPackItem != null ? SelectedPackItem.StockDescription : SelectedPack.Description, media);
            }
            else
            {
                GetDocImageVideoDetails();
            }
        }

        /// <summary>
        /// Dispatches on the same item-before-pack order as CheckForImageOrDocument.
        /// </summary>
        private void GetDocImageVideoDetails()
        {
            if (SelectedPackItem != null)
            {
                GetStockMediaDetails();
            }
            else if (SelectedPack != null)
            {
                GetPackMediaDetails();
            }
        }

        private void GetStockMediaDetails()
        {
            if (SelectedPackItem != null)
            {
                // Captures the collections current at request time, so every reply adds to the
                // lists of this selection. For images, the selection step is skipped once Images
                // has been replaced.
                var images = Images;
                var documents = DocumentList;
                // Each assigned flag sends its own request, filtered by the item's StockId. A
                // false flag sends nothing for that media type.
                if (SelectedPackItem.IsStockImageAssigned) 
                {
                    DataService.DispatchRequest<SearchStockImageRequest, StockImageSearchResponse>(
                        new SearchStockImageRequest
                        {
                            EntityFilter = new StockImageFilterDTO
                            {
                                StockId = SelectedPackItem.StockId
                            }
                        }, response =>
                        {
                            // Each reply is sorted newest LastUpdateDate first before it is
                            // appended. For example, images updated at times 1, 3 and 2 are added
                            // as 3, 2, 1.
                            foreach (var img in response.Entities.OrderByDescending(x => x.LastUpdateDate).ToList())
                            {
                                images.Add(new ImageViewModel(img));
                            }
                            if (images != Images)
                                return;
                            // The default image is preferred, otherwise the first (newest). An
                            // empty reply leaves SelectedImage null. Assigning it decodes the
                            // bitmap through GetSelectedImage.
                            SelectedImage = Images.FirstOrDefault(x => x.IsDefault);
                            if(SelectedImage == null)
                                SelectedImage = Images.FirstOrDefault();
                            RaisePropertyChanged(() => SelectedImage);
                        });      
                }
                if (SelectedPackItem.IsStockDocAssigned)
                {
                    DataService.DispatchRequest<SearchStockDocumentRequest, StockDocumentSearchResponse>(
                        new SearchStockDocumentRequest
                        {
                            EntityFilter = new StockDocumentFilterDTO()
                            {
                                StockId = SelectedPackItem.StockId
                            }
                        }, response =>
                        {
                            // Documents and videos share the captured documents collection. Each
                            // batch is sorted on its own and the combined list is not re-sorted,
                            // so the order between documents and videos follows the order in which
                            // the replies are handled.
                            foreach (var doc in response.Entities.OrderByDescending(x => x.LastUpdateDate).ToList())
                            {
                                documents.Add(new DocumentVideoViewModel(doc));
                            }
                        });
                }
                if (SelectedPackItem.IsStockVideoAssigned)
                {
                    DataService.DispatchRequest<SearchStockVideoRequest, StockVideoSearchResponse>(
                        new SearchStockVideoRequest
                        {
                            EntityFilter = new StockVideoFilterDTO()
                            {
                                StockId = SelectedPackItem.StockId
                            }
                        }, response =>
                        {
                            foreach (var doc in response.Entities.OrderByDescending(x => x.LastUpdateDate).ToList())
                            {
                                documents.Add(new DocumentVideoViewModel(doc));
                            }
                        });
                }
            }
        }

        /// <summary>
        /// Same pattern as GetStockMediaDetails, but it filters by the pack's Id and uses the
        /// pack-level search requests.
        /// </summary>
        private void GetPackMediaDetails()
        {
            if (SelectedPack != null)
            {
                var images = Images;
                var documents = DocumentList;
                if (SelectedPack.IsImageAssigned)
                {
                    DataService.DispatchRequest<SearchPackImageRequest, PackImageSearchResponse>(
                        new SearchPackImageRequest
                        {
                            EntityFilter = new PackImageFilterDTO
                            {
                                PackId = SelectedPack.Id
                            }
                        }, response =>
                        {
                            foreach (var img in response.Entities.OrderByDescending(x => x.LastUpdateDate).ToList())
                            {
                                images.Add(new ImageViewModel(img));
                            }
                            // Images have been replaced by a newer selection, so this reply only
                            // filled its own detached list and must not change the current
                            // selection.
                            if (images != Images)
                                return;
                            SelectedImage = Images.FirstOrDefault(x => x.IsDefault);
                            if (SelectedImage == null)
                                SelectedImage = Images.FirstOrDefault();
                            RaisePropertyChanged(() => SelectedImage);
                        });
                }
                if(SelectedPack.IsDocumentAssigned)
                {
                    DataService.DispatchRequest<SearchPackDocumentRequest, PackDocumentSearchResponse>(
                        new SearchPackDocumentRequest
                        {
                            EntityFilter = new PackDocumentFilterDTO()
                            {
                                PackId = SelectedPack.Id
                            }
                        }, response =>
                        {
                            foreach (var doc in response.Entities.OrderByDescending(x => x.LastUpdateDate).ToList())
                            {
                                documents.Add(new DocumentVideoViewModel(doc));
                            }
                        });
                }
                if(SelectedPack.IsVideoAssigned)
                {
                    DataService.DispatchRequest<SearchPackVideoRequest, PackVideoSearchResponse>(
                        new SearchPackVideoRequest
                        {
                            EntityFilter = new PackVideoFilterDTO()
                            {
                                PackId = SelectedPack.Id
                            }
                        }, response =>
                        {
                            foreach (var doc in response.Entities.OrderByDescending(x => x.LastUpdateDate).ToList())
                            {
                                documents.Add(new DocumentVideoViewModel(doc));
                            }
                        });
                }
            }
        }

        /// <summary>
        /// Collections are replaced, not emptied. Setting SelectedPack and SelectedPackItem to null
        /// sends no media requests, because both setters reload only for non-null values.
        /// SelectedPackItem = null also empties the item code and description.
        /// </summary>
        private void ClearExistingObjects()
        {
            PackList = new ObservableCollection<PackHeaderDTO>();
            PackItemList = new ObservableCollection<PackItemHeaderDTO>();
            Images = new ObservableCollection<ImageViewModel>();
            DocumentList = new ObservableCollection<DocumentVideoViewModel>();
            SelectedPack = null;
            SelectedPackItem = null;
            SelectedDocument = null;
            SelectedImage = null;
        }
        
        protected override void InitViewData()
        {
            // Resets lists and selections before the base initialisation runs.
            ClearExistingObjects();
            base.InitViewData();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Clears everything and blanks the labels before loading, so nothing from a previous
            // navigation shows while the new pack loads. The id from the navigation context is
            // kept in Id for checklist printing.
            ClearExistingObjects();
            TraysetIdDisplay = string.Empty;
            TraysetDescription = string.Empty;
            SelectedPackItemCode = string.Empty;
            SelectedPackItemDescription = string.Empty;
            base.OnNavigatedToView(navigationContext, callback);
            var id = GetIdFromContext(navigationContext);
            Id = id;
            ViewItemDetails(id);
            // Set last, so every navigation starts in proportional mode whatever was checked
            // before.
            IsProportionalChecked = true;
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Publishes OPEN on SessionUserControlEvent each time the view becomes active.
            // Deactivation publishes the matching CLOSE.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.OPEN);
        }

        protected override void OnViewDeactivated()
        {
            // Lists and selections are cleared before CLOSE is published and before the base
            // deactivation runs.
            ClearExistingObjects();
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.CLOSE);
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Empty override: no search request is sent, and the given callback is never invoked by
        /// this class.
        /// </summary>
        protected override void DispatchSearchRequest(System.Action<SearchEntityResponse<PackHeaderDTO>> callback)
        {
        }

        protected override void OnGoBack(bool canContinue)
        {
            // Adds nothing to the base behaviour; the continue flag is passed through unchanged.
            base.OnGoBack(canContinue);
        }
    }
}
