using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    #region Interfaces

    public interface IStockImageViewViewModel
    {

    }

    #endregion Interfaces

    /// <summary>
    /// A new instance is used per navigation because the region does not keep this view alive, so
    /// state is rebuilt in InitViewData and OnNavigatedToView.
    /// </summary>
    [Export(typeof (IStockImageViewViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockImageViewViewModel : NavigationAwareViewModel, IStockImageViewViewModel
    {
        #region Properties

        #region Public

        /// <summary>
        /// gets or sets the ID  list
        /// </summary>
        IList<Guid> IdList { get; set; }

        /// <summary>
        /// gets or sets the print service
        /// </summary>
        [Import]
        public IImageDocumentsPrintService PrintService { get; set; }

        /// <summary>
        /// gets the view image command
        /// </summary>
        public ICommand ViewImageCommand { get { return _viewImageCommand; } }

        /// <summary>
        /// gets the print image command
        /// </summary>
        public ICommand PrintImageCommand { get { return _printImageCommand; } }

        /// <summary>
        /// gets or sets whether the stretch image check box is checked
        /// </summary>
        public bool IsStretchChecked
        {
            get { return _isStretchChecked; }
            set
            {
                _isStretchChecked = value;
                // Only a checked value drives ImageStretchState. Unchecking leaves the display
                // mode unchanged, which relies on the paired radio button being checked at the
                // same time.
                if (value)
                {
                    ImageStretchState = true;
                }
                RaisePropertyChanged(() => IsStretchChecked);
            }
        }

        /// <summary>
        /// gets or sets whether the proportional image check box is checked
        /// </summary>
        public bool IsProportionalChecked
        {
            get { return _isProportionalChecked; }
            set
            {
                _isProportionalChecked = value;
                // Checking proportional sets ImageStretchState to false. Together with
                // IsStretchChecked, the last checked option determines the display mode.
                if (value)
                {
                    ImageStretchState = false;
                }
                RaisePropertyChanged(() => IsProportionalChecked);
            }
        }

        /// <summary>
        /// gets or sets the state of the radio image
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
        /// gets the title
        /// </summary>
        public string Title { get {return "View Image";} }

        /// <summary>
        /// gets the image notes
        /// </summary>
        public string ImageNotes { get {return SelectedImage.ImageNote;} }

        /// <summary>
        /// gets whether the image is the default image
        /// </summary>
        public bool IsDefault { get {return SelectedImage.IsDefault;} }

        public ImageSource OldImage
        {
            get { return _oldImage; }
            set
            {
                _oldImage = value;
                RaisePropertyChanged(() => OldImage);
            }
        }

        /// <summary>
        /// gets or sets the selected image
        /// </summary>
        public StockImageDTO SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                // Notifications, the bitmap rebuild and the CanExecute refresh only run when a
                // different reference is assigned, so re-assigning the same object does nothing.
                if (_selectedImage!=value)
                {
                    _selectedImage = value;
                    RaisePropertyChanged(()=>SelectedImage);
                    // ResetImage reads SelectedImage.ImageStream, or clears OldImage when null is
                    // assigned.
                    ResetImage();
                    RaisePropertyChanged(() => ImageNotes);
                    RaisePropertyChanged(() => IsDefault);
                    _viewImageCommand.RaiseCanExecuteChanged();
                    _printImageCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// gets or sets the list of stock images
        /// </summary>
        public List<StockImageDTO> StockImages
        {
            get { return _stockImages; }
            set
            {
                if (_stockImages != value)
                {
                    _stockImages = value;
                    RaisePropertyChanged(() => StockImages);
                }
            }
        }

        /// <summary>
        /// gets or sets the description
        /// </summary>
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

        /// <summary>
        /// gets or sets the unique code
        /// </summary>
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

        /// <summary>
        /// gets the selected stock
        /// </summary>
        public StockHeaderDTO SelectedStock { get { return _selectedStock; } }

        #endregion Public

        #region Private

        private List<StockImageDTO> _stockImages;
        private StockImageDTO _selectedImage;
        private bool _isStretchChecked;
        private bool _isProportionalChecked;
        private bool _imageStretchState;
        private StockHeaderDTO _selectedStock;

        private readonly ILookupsDataService _dataService;
        private readonly DelegateCommand _viewImageCommand;
        private readonly DelegateCommand _printImageCommand;
        private ImageSource _oldImage;

        private string _description;
        private string _uniqueCode;

        #endregion Private

        #endregion Properties

        #region Constructor

        /// <summary>
        /// initializes the view model
        /// </summary>
        /// <param name="dataService">An instance of a data service</param>
        [ImportingConstructor]
        public StockImageViewViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _viewImageCommand = new DelegateCommand(ViewDocument, CanView);
            _printImageCommand = new DelegateCommand(PrintImage, CanPrint);
        }
        
        #endregion Constructor

        /// <summary>
        /// refreshes the bitmap image
        /// </summary>
        private void ResetImage()
        {
            // OldImage holds the decoded bitmap of the current selection. It is what the full-size
            // popup receives, so it must be rebuilt on every selection change.
            OldImage = SelectedImage == null ? null : ImageDocumentHelper.GetBitmapImage(SelectedImage.ImageStream);
            RaisePropertyChanged(() => OldImage);
        }

        /// <summary>
        /// determines whether the command can execute or not
        /// </summary>
        /// <returns>True if command can execute, false otherwise</returns>
        private bool CanView()
        {
            return SelectedImage != null;
        }

        /// <summary>
        /// command execute method
        /// </summary>
        private void ViewDocument()
        {
            // Guards direct calls that bypass CanExecute. Executing with no selection throws
            // instead of navigating with an empty image.
            if (!CanView())
            {
                throw new InvalidOperationException();
            }
            // The popup is given the already decoded OldImage instead of the raw stream.
            NavigateToView("PopupRegion", "FullImageView", null, OldImage);
        }

        /// <summary>
        /// determines whether the command can execute or not
        /// </summary>
        /// <returns>True if command can execute, false otherwise</returns>
        private bool CanPrint()
        {
            return SelectedImage!=null;
        }

        /// <summary>
        /// command execute method
        /// </summary>
        private void PrintImage()
        {
            // Same guard as viewing: printing with no selected image throws.
            if (!CanPrint())
            {
                throw new InvalidOperationException();
            }
            // Printing sends the raw ImageStream of the selection, not the decoded OldImage.
            PrintService.PrintPackImage(new PackImagePrintDTO{PackImage = SelectedImage.ImageStream});
        }

        #region Service Requests

        /// <summary>
        /// gets the list of stock images
        /// </summary>
        private void GetStockImages()
        {
            // Images are fetched only for the first id in IdList. An empty list sends Guid.Empty
            // as the StockId.
            DataService.DispatchRequest<SearchStockImageRequest, StockImageSearchResponse>(new SearchStockImageRequest
            {
                EntityFilter = new StockImageFilterDTO
                {
                    StockId = IdList.FirstOrDefault()
                }
            },
            response =>
            {
                // Entities are ordered by LastUpdateDate descending, so the most recently updated
                // picture is first in the list and becomes the fallback selection below.
                StockImages =
                    response.Entities.OrderByDescending(x => x.LastUpdateDate).ToList();
                // On a reload the previous selection is kept by matching Id against the new list.
                // Because the list holds new objects, the setter sees a different reference and
                // raises its notifications again. If that Id is no longer present, the result is
                // null and the fallback below applies.
                if (SelectedImage != null)
                {
                    SelectedImage = StockImages.FirstOrDefault(x=>x.Id==SelectedImage.Id);
                }
                else
                {
                    // On first load the picture flagged IsDefault is pre-selected. If several are
                    // flagged, the most recently updated one wins because of the ordering above.
                    SelectedImage = StockImages.FirstOrDefault(x => x.IsDefault);
                }
                // Falls back to the newest picture when there is no default or the previous
                // selection disappeared. With an empty result SelectedImage stays null, and both
                // commands report they cannot execute.
                if (SelectedImage == null)
                {
                    SelectedImage = StockImages.FirstOrDefault();
                }
                RaisePropertyChanged(() => (SelectedImage));
                _printImageCommand.RaiseCanExecuteChanged();
                _viewImageCommand.RaiseCanExecuteChanged();
            });
        }

        #endregion Service Requests

        #region Base Class Overrides

        /// <summary>
        /// initializes view model properties
        /// </summary>
        protected override void InitViewData()
        {
            // Fields are cleared directly rather than through the setters. This avoids change
            // notifications and keeps ResetImage from running against a null selection.
            _selectedImage = null;
            _stockImages = null;
            _oldImage = null;
            // Proportional display is the initial mode. Only the backing field is set, so
            // ImageStretchState keeps its default of false, which matches proportional.
            _isProportionalChecked = true;
            base.InitViewData();
        }
        /// <summary>
        /// navigates to the view
        /// </summary>
        /// <param name="navigationContext">An instance of a <see cref="NavigationContext"/></param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The region context must be a StockHeaderDTO. Any other object or none gives null
            // here, and the next line then throws.
            _selectedStock = navigationContext.NavigationService.Region.Context as StockHeaderDTO;
            Description = _selectedStock.Description;
            UniqueCode = _selectedStock.UniqueCode;
            IdList = GetMultipleIdsFromContext(navigationContext);
            GetStockImages();
            // The callback runs right after the request is dispatched. The response handler may
            // fill StockImages and SelectedImage after navigation has completed.
            callback.Invoke();
        }

        #endregion Base Class Overrides
    }
}
