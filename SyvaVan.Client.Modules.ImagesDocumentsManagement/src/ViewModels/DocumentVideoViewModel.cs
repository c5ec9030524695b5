/*
 * Wraps one pack document, pack video, stock document or stock video so that a list can show them
 * together through one bindable shape. Each constructor stores exactly one DTO and leaves the
 * other three null. It records which one through the _isPack and _isDocument flags. Title, Type
 * and Notes read live from the stored DTO by branching on those two flags. IsDefault, IsChecklist
 * and PrintWithChecklist are copied once at construction; after that they live only in this object
 * and raise change notifications when set.
 */
namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    using Microsoft.Practices.Prism.ViewModel;

    using SyvaVan.Common.TransferObjects.Inventory;

    /// <summary>
    /// ViewModel that wraps a document or video of either a pack or a stock item.
    /// </summary>
    public class DocumentVideoViewModel : NotificationObject
    {
        #region Member Variables

        private PackDocumentDTO _document;
        private PackVideoDTO _video;
        private Common.TransferObjects.Inventory.StockDocumentDTO _stockDocument;
        private Common.TransferObjects.Inventory.StockVideoDTO _stockVideo;
        /// <summary>
        /// _isPack and _isDocument together pick the one non-null DTO field: true/true is
        /// _document, true/false is _video, false/true is _stockDocument and false/false is
        /// _stockVideo.
        /// </summary>
        private bool _isPack;
        private bool _isDocument;
        /// <summary>
        /// These are copies of the DTO flags. The setters below change only these fields and never
        /// write back to the wrapped DTO.
        /// </summary>
        private bool _isDefault;
        private bool _isChecklist;
        private bool _printWithChecklist;

        #endregion

        #region Constructors

        /// <summary>
        /// A null argument throws NullReferenceException when IsDefault is read; the same holds for
        /// each constructor.
        /// </summary>
        public DocumentVideoViewModel(PackDocumentDTO document)
        {
            _document = document;
            _isPack = true;
            _isDocument = true;
            _isDefault = document.IsDefault;
            // Only pack documents take checklist flags from their DTO; the other three
            // constructors force both flags to false.
            _isChecklist = document.IsChecklist;
            _printWithChecklist = document.PrintWithChecklist;
            _stockDocument = null;
            _stockVideo = null;
            _video = null;
        }

        public DocumentVideoViewModel(PackVideoDTO video)
        {
            _video = video;
            _isPack = true;
            _isDocument = false;
            _isDefault = video.IsDefault;
            _isChecklist = false;
            _printWithChecklist = false;
            _document = null;
            _stockDocument = null;
            _stockVideo = null;
        }

        public DocumentVideoViewModel(Common.TransferObjects.Inventory.StockDocumentDTO document)
        {
            _stockDocument = document;
            _isPack = false;
            _isDocument = true;
            _isDefault = document.IsDefault;
            _isChecklist = false;
            _printWithChecklist = false;
            _stockVideo = null;
            _video = null;
            _document = null;
        }
        public DocumentVideoViewModel(Common.TransferObjects.Inventory.StockVideoDTO video)
        {
            _stockVideo = video;
            _isPack = false;
            _isDocument = false;
            _isDefault = video.IsDefault;
            _isChecklist = false;
            _printWithChecklist = false;
            _stockDocument = null;
            _video = null;
            _document = null;
        }
        #endregion

        #region Public Properties

        public bool IsPack
        {
            get { return _isPack; }
        }

        public bool IsDocument
        {
            get { return _isDocument; }
        }

        public PackDocumentDTO Document
        {
            get { return _document; }
        }

        public PackVideoDTO Video
        {
            get { return _video; }
        }
        public Common.TransferObjects.Inventory.StockDocumentDTO StockDocument
        {
            get { return _stockDocument; }
        }

        public Common.TransferObjects.Inventory.StockVideoDTO StockVideo
        {
            get { return _stockVideo; }
        }
        /// <summary>
        /// Branches on _isPack and then _isDocument to reach the non-null DTO. For example, a stock
        /// video (false, false) returns StockVideo.Title.
        /// </summary>
        public string Title
        {
            get
            {
                if (_isPack)
                {
                    if (_isDocument)
                        return Document.Title;
                    else return Video.Title;
                }
                else
                {
                    if (_isDocument)
                        return StockDocument.Title;
                    else return StockVideo.Title;
                }

            }
        }

        /// <summary>
        /// Documents report the ToString() name of their DocumentType. Both video kinds return the
        /// fixed text "Video" whatever the DTO holds.
        /// </summary>
        public string Type
        {
            get
            {
                if (_isPack)
                {
                    if (_isDocument)
                        return Document.DocumentType.ToString();
                    else return "Video";
                }
                else
                {
                    if (_isDocument)
                        return StockDocument.DocumentType.ToString();
                    else return "Video";
                }
            }

        }

        /// <summary>
        /// Setting this updates only the view model's copy, so the DTO's IsDefault keeps its
        /// construction-time value unless something copies this back.
        /// </summary>
        public bool IsDefault
        {
            get { return _isDefault; }
            set 
            { 
                _isDefault = value;
                RaisePropertyChanged(() => IsDefault);
            }
        }

        public bool IsChecklist
        {
            get { return _isChecklist; }
            set
            {
                _isChecklist = value;
                RaisePropertyChanged(() => IsChecklist);
            }
        }

        public bool PrintWithChecklist
        {
            get { return _printWithChecklist; }
            set
            {
                _printWithChecklist = value;
                RaisePropertyChanged(() => PrintWithChecklist);
            }
        }

        /// <summary>
        /// Pack and stock documents expose DocumentNote and both video kinds expose VideoNote, so
        /// the same two-flag branch as Title picks the field.
        /// </summary>
        public string Notes
        {
            get
            {
                if (_isPack)
                {
                    if (_isDocument)
                        return Document.DocumentNote;
                    else return Video.VideoNote;
                }
                else
                {
                    if (_isDocument)
                        return StockDocument.DocumentNote;
                    else return StockVideo.VideoNote;
                }
            }
        }
        #endregion
    }
}
