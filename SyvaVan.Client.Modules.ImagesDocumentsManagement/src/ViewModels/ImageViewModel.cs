/*
 * Wraps either a pack image or a stock image so that both can be bound through one set of
 * properties. The constructor that is used sets _isPack and stores the matching DTO, leaving the
 * other null. Every property then reads straight from that DTO on each access instead of caching,
 * so no change notifications are needed or raised here.
 */
namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    using Microsoft.Practices.Prism.ViewModel;

    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.TransferObjects.Stock;

    /// <summary>
    /// ViewModel that wraps an image of either a pack or a stock item.
    /// </summary>
    public class ImageViewModel : NotificationObject
    {
        #region Member Variables

        private PackImageDTO _image;
        private StockImageDTO _stockImage;
        /// <summary>
        /// True selects _image and false selects _stockImage. Each getter below branches on this
        /// flag and dereferences only that field.
        /// </summary>
        private bool _isPack;

        #endregion

        #region Constructors

        /// <summary>
        /// A null argument is not checked here; the first property read then throws
        /// NullReferenceException.
        /// </summary>
        public ImageViewModel(PackImageDTO image)
        {
            _image = image;
            _isPack = true;
            _stockImage = null;
        }

        public ImageViewModel(StockImageDTO image)
        {
            _stockImage = image;
            _isPack = false;
            _image = null;
        }
        #endregion

        #region Public Properties

        public bool IsPack
        {
            get { return _isPack; }
        }

        public PackImageDTO Image
        {
            get { return _image; }
        }

        public StockImageDTO StockImage
        {
            get { return _stockImage; }
        }

        public string ImageName
        {
            get 
            {
                if (_isPack)
                    return _image.ImageName;
                else return _stockImage.ImageName;
            }
        }

        public byte[] ImageStream
        {
            get 
            {
                if (_isPack)
                    return _image.ImageStream;
                else return _stockImage.ImageStream;
            }
        }

        public bool IsDefault
        {
            get
            {
                if (_isPack)
                    return _image.IsDefault;
                else return _stockImage.IsDefault;
            }
        }

        /// <summary>
        /// Only pack images carry checklist flags. A stock image always reports false here and in
        /// PrintWithChecklist.
        /// </summary>
        public bool IsChecklist
        {
            get
            {
                if (_isPack)
                    return _image.IsChecklist;
                else return false;
            }
        }

        public bool PrintWithChecklist
        {
            get
            {
                if (_isPack)
                    return _image.PrintWithChecklist;
                else return false;
            }
        }

        /// <summary>
        /// Resized state comes from whichever DTO _isPack selects, since both image kinds carry it.
        /// </summary>
        public bool IsResized
        {
            get { 
                if (_isPack)
                    return _image.IsResized;
                else return _stockImage.IsResized; 
            }
        }

        public string Notes
        {
            get
            {
                if (_isPack)
                    return _image.ImageNote;
                else return _stockImage.ImageNote;
            }
        }
        #endregion
    }
}
