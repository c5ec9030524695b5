/*
 * Shows the images of one pack, taken from the region context on navigation, and lets the user
 * view one at full size or print it. OnNavigatedToView copies the pack's description and code,
 * collects ids from the navigation context and calls GetPackImages. Its response handler sorts the
 * images newest first and chooses the selection. Setting SelectedImage decodes its bytes into
 * OldImage, re-raises the properties that read through the selection and refreshes both commands.
 * Two checkboxes drive a single ImageStretchState flag.
 */
namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;

    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.Util;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.ImagesDocumentsManagement.Services;
    using SyvaVan.Common;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Requests.Inventory;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.Responses.Inventory;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Exported to MEF as IImageViewViewModel. KeepAlive = false lets Prism drop this instance from
    /// the region when it is navigated away from, so state does not persist between visits.
    /// </summary>
    [Export(typeof(IImageViewViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ImageViewViewModel : NavigationAwareViewModel, IImageViewViewModel
    {
        #region Member Variables

        private List<PackImageDTO> _packImages;
        private PackImageDTO _selectedImage;
        private bool _isStretchChecked;
        private bool _isProportionalChecked;
        private bool _imageStretchState;
        private ImageSource _oldImage;
        private InventoryGridDTO _selectedPack;
        private string _uniqueCode;
        private string _description;

        /// <summary>
        /// Ids taken from the navigation context; only the first one filters the image search.
        /// </summary>
        private IList<Guid> IdList { get; set; }

        private readonly ILookupsDataService _dataService;
        private readonly DelegateCommand _viewImageCommand;
        private readonly DelegateCommand _printImageCommand;
        #endregion

        #region Constructor

        [ImportingConstructor]
        public ImageViewViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            // Both commands are enabled only while an image is selected. They re-query that state
            // through the RaiseCanExecuteChanged calls in SelectedImage and GetPackImages.
            _viewImageCommand = new DelegateCommand(ViewImage, CanView);
            _printImageCommand = new DelegateCommand(PrintImage, CanPrint);
        }

        #endregion 

        #region Public Properties

        [Import]
        public IImageDocumentsPrintService PrintService { get; set; }

        public ICommand ViewImageCommand { get { return _viewImageCommand; } }

        public ICommand PrintImageCommand { get { return _printImageCommand; } }

        /// <summary>
        /// Only checking a box changes ImageStretchState; unchecking leaves it alone, so the mode
        /// chosen last stays in effect.
        /// </summary>
        public bool IsStretchChecked
        {
            get { return _isStretchChecked; }
            set
            {
                _isStretchChecked = value;
                if (value)
                    ImageStretchState = true;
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
                    ImageStretchState = false;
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

        public string Title
        {
            get { return "View Image"; }
        }
        /// <summary>
        /// Reads through SelectedImage, so it requires a selection. The SelectedImage setter
        /// re-raises this property along with IsDefault, IsChecklist and PrintWithChecklist.
        /// </summary>
        public string ImageNotes 
        {
            get { return SelectedImage.ImageNote; }
        }

        public bool IsDefault 
        { 
            get { return SelectedImage.IsDefault; }
        }

        public bool IsChecklist
        {
            get { return SelectedImage.IsChecklist; }
        }

        public bool PrintWithChecklist
        {
            get { return SelectedImage.PrintWithChecklist; }
        }

        public ImageSource OldImage
        {
            get { return _oldImage; }
            set
            {
                _oldImage = value;
                RaisePropertyChanged(() => OldImage);
            }
        }

        public PackImageDTO SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                // This is a reference comparison, so assigning the same instance does nothing: no
                // decode and no command refresh.
                if (_selectedImage != value)
                {
                    _selectedImage = value;
                    RaisePropertyChanged(() => SelectedImage);
                    // Decodes the bytes immediately; a null selection clears OldImage.
                    ResetImage();
                    RaisePropertyChanged(() => ImageNotes);
                    RaisePropertyChanged(() => IsDefault);
                    RaisePropertyChanged(() => IsChecklist);
                    RaisePropertyChanged(() => PrintWithChecklist);
                    _viewImageCommand.RaiseCanExecuteChanged();
                    _printImageCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public List<PackImageDTO> PackImages
        {
            get { return _packImages; }
            set
            {
                if (_packImages != value)
                {
                    _packImages = value;
                    RaisePropertyChanged(() => PackImages);
                }
            }
        }

        public InventoryGridDTO SelectedPack
        {
            get { return _selectedPack; }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public string UniqueCode
        {
            get { return _uniqueCode; }
            set
            {
                if (_uniqueCode != value)
                {
                    _uniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }
        #endregion

        #region Private Methods

        private void ResetImage()
        {
            // Decodes the raw bytes into a bindable ImageSource once per selection, so ViewImage
            // can pass the decoded image instead of the bytes.
            OldImage = SelectedImage == null ? null : ImageDocumentHelper.GetBitmapImage(SelectedImage.ImageStream);
            RaisePropertyChanged(() => OldImage);
        }

        private bool CanView()
        {
            return SelectedImage != null;
        }
        
        private void ViewImage()
        {
          
            if (!CanView())
                throw new InvalidOperationException();

            // Opens the full view in PopupRegion and passes the already decoded OldImage rather
            // than the DTO.
            NavigateToView("PopupRegion", "FullImageView", null, this.OldImage);
        }

        private bool CanPrint()
        {
            return SelectedImage != null;
        }

        private void PrintImage()
        {
            if (!CanPrint())
                throw new InvalidOperationException();

            // Printing sends the raw ImageStream bytes, not the decoded OldImage.
            var model = new PackImagePrintDTO() { PackImage = SelectedImage.ImageStream };
            PrintService.PrintPackImage(model);
        }

        private void GetPackImages()
        {
            // The handler replaces PackImages with the response sorted by LastUpdateDate
            // descending, so the first entry is the most recently edited image.
            DataService.DispatchRequest<SearchPackImageRequest, PackImageSearchResponse>(
                new SearchPackImageRequest { EntityFilter = new PackImageFilterDTO() { PackId = IdList.FirstOrDefault() } }, r =>
                {
                    PackImages = r.Entities.OrderByDescending(x => x.LastUpdateDate).ToList();
                    // Keeps the prior selection if an image with its Id is still present; with no
                    // prior selection it picks the default image. Example: the sorted list is [A
                    // newest, B default]. With no prior selection, B is chosen. If the prior
                    // selection C has gone, the lookup yields null and the fallback picks A, not
                    // B.
                    if (SelectedImage != null)
                        SelectedImage = PackImages.FirstOrDefault(x => x.Id == SelectedImage.Id);
                    else SelectedImage = PackImages.FirstOrDefault(x => x.IsDefault);

                    if (SelectedImage == null) //if not found the default then get the latest edit
                        SelectedImage = PackImages.FirstOrDefault();
                    // Raised explicitly because the setter stays silent when the value is
                    // unchanged. For example, an empty response keeps the selection null, yet the
                    // commands still need a refresh.
                    RaisePropertyChanged(() => SelectedImage);
                    _printImageCommand.RaiseCanExecuteChanged();
                    _viewImageCommand.RaiseCanExecuteChanged();
                });
        }

        protected override void InitViewData()
        {
            // Resets the backing fields directly, so no change notifications fire. Proportional
            // mode becomes the initial choice before base.InitViewData is called.
            _selectedImage = null;
            _packImages = null;
            _oldImage = null;
            _isProportionalChecked = true;
            base.InitViewData();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The region context must be an InventoryGridDTO. Otherwise the as cast gives null and
            // the next line throws NullReferenceException.
            _selectedPack = navigationContext.NavigationService.Region.Context as InventoryGridDTO;
            Description = _selectedPack.Description;
            UniqueCode = _selectedPack.UniqueCode;
            IdList = GetMultipleIdsFromContext(navigationContext);
            GetPackImages();
            // Invoked right after the request is dispatched. Whether the images are loaded by then
            // depends on when DispatchRequest runs its handler.
            callback.Invoke();
        }

        #endregion
    }
}
