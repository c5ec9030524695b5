/*
 * Drives the screen for attaching images to one or more packs and, when editing, for picking one
 * of a pack's existing images to update, remove, view full size or print. Navigation sets the
 * mode: adding stores the target ids and the resize mode, while editing also loads the pack's
 * images, sorts them newest first and selects one, which rebuilds the ImageSaveDTO model from it.
 * Changes to notes and flags, an uploaded file or a finished resize mark the view dirty, and that
 * flag decides which commands are enabled. Each command records an action and permission before
 * saving. Oversized images are resized automatically or offered for resizing in a popup whose
 * result returns through ImageResizedEvent, which is subscribed only while the view is active.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using System.IO;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects;
using log4net;


namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; KeepAlive = false lets Prism remove the view from
    /// its region once navigated away from, rather than keeping it alive.
    /// </summary>
    [Export(typeof(IImageAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ImageAddEditViewModel : AddEditRecordListViewModel<ImageSaveDTO>, IImageAddEditViewModel
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #region Fields
        private ImageSource _newImage;
        private ImageSource _oldImage;
        /// <summary>
        /// Ids passed on navigation; a save sends the whole list as TrayIDList, while loading
        /// images uses only its first id.
        /// </summary>
        private IList<Guid> IdList { get; set; }
        private string _fileName;
        /// <summary>
        /// Resize mode read from the ImageResizePack setting: 1 resizes oversized uploads
        /// automatically, 2 asks the user, and any other value (0 is forced in view-only mode)
        /// skips resizing.
        /// </summary>
        private int _applyResizeSetting;
        /// <summary>
        /// Permission and action chosen by the last command; GetSavePermission and
        /// DispatchSaveRequest read them, so they must be set before Save runs.
        /// </summary>
        private PermissionEnum _requiredPermisssion;
        private ActionTypeEnum _actionType;
        private List<PackImageDTO> _packImages;
        private PackImageDTO _selectedImage;
        /// <summary>
        /// True once notes, flags or image bytes change after the model was last rebuilt; it
        /// enables Update, disables Remove, View and Print, and makes a switch to another image ask
        /// for confirmation.
        /// </summary>
        private bool _isDirty;
        private bool _isViewOnly;
        private InventoryGridDTO _selectedPack;
        /// <summary>
        /// Upper-case extensions, without the dot, of files that may be marked as checklist images.
        /// </summary>
        private List<string> _allowedChecklistExtensions;
        private bool _enableChecklistOption;
        private readonly ILookupsDataService _dataService;
        private readonly DelegateCommand _assignImageCommand;
        private readonly DelegateCommand _updateImageCommand;
        private readonly DelegateCommand _removeImageCommand;
        private readonly DelegateCommand _viewImageCommand;
        private readonly DelegateCommand _printImageCommand;
        #endregion
        #region Properties
        [Import]
        public IImageDocumentsPrintService PrintService { get; set; }
        /// <summary>
        /// Open-file dialog filter, applied through ImageDocFilter in both adding and editing
        /// modes.
        /// </summary>
        private string _documentFilter = "Image Files(*.Jpg;*.Jpeg;*.Png;*.Bmp;*.Emf;*.Wmf)|*.Jpg;*.Jpeg;*.Png;*.Bmp;*.Emf;*.Wmf";

        #endregion

        #region Constructor
        [ImportingConstructor]
        public ImageAddEditViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            // Each command pairs a handler with its can-execute check; CheckButtonSettings
            // re-queries all five whenever the state they read changes.
            _assignImageCommand = new DelegateCommand(AssignImage, CanAssign);
            _updateImageCommand = new DelegateCommand(UpdateImage, CanUpdate);
            _removeImageCommand = new DelegateCommand(RemoveImage, CanRemove);
            _viewImageCommand = new DelegateCommand(ViewDocument, CanView);
            _printImageCommand = new DelegateCommand(PrintImage, CanPrint);
            _allowedChecklistExtensions = new List<string>() { "JPG", "JPEG", "PNG" };
        }
        #endregion
        #region Command Properties

        public ICommand AssignImageCommand { get { return _assignImageCommand; } }
        public ICommand UpdateImageCommand { get { return _updateImageCommand; } }
        public ICommand RemoveImageCommand { get { return _removeImageCommand; } }
        public ICommand ViewImageCommand { get { return _viewImageCommand; } }
        public ICommand PrintImageCommand { get { return _printImageCommand; } }
        #endregion

        #region View Properties
        /// <summary>
        /// Writes straight into the model and marks the view dirty only when the text really
        /// changes, so rebinding the same value doesn't enable Update.
        /// </summary>
        public string ImageNotes
        {
            get { return base.Model.ImageNotes; }
            set
            {
                if (base.Model.ImageNotes != value)
                {
                    base.Model.ImageNotes = value;
                    base.RaisePropertyChanged(() => ImageNotes);
                    ResetDirtyFlag();
                }
            }
        }

        /// <summary>
        /// Preview of the file just uploaded or resized; NewImageVisible depends on it, so both are
        /// announced.
        /// </summary>
        public ImageSource NewImage
        {
            get { return _newImage; }
            set
            {
                _newImage = value;
                if (_log.IsInfoEnabled)
                    _log.InfoFormat("{0}-{1}-{2}x{3}", "ImageAddEditViewModel", "NewImage", _newImage.Width, _newImage.Height);
                base.RaisePropertyChanged(() => NewImage);
                base.RaisePropertyChanged(() => NewImageVisible);
            }
        }

        public ImageSource OldImage
        {
            get { return _oldImage; }
            set
            {
                _oldImage = value;
                base.RaisePropertyChanged(() => OldImage);
                base.RaisePropertyChanged(() => OldImageVisible);
            }
        }

        public bool NewImageVisible
        {
            get { return NewImage != null; }

        }

        /// <summary>
        /// Tied to editing mode rather than to whether OldImage holds a picture.
        /// </summary>
        public bool OldImageVisible
        {
            get { return IsEditing; }

        }

        /// <summary>
        /// Mirrors the name into Model.ImageName, which CanAssign and CheckIfChecklistAllowed read;
        /// unlike the flag properties, this setter does not mark the view dirty.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                base.Model.ImageName = value;
                base.RaisePropertyChanged(() => FileName);
            }
        }

        public bool IsDefault
        {
            get { return base.Model.IsDefault; }
            set
            {
                if (base.Model.IsDefault != value)
                {
                    base.Model.IsDefault = value;
                    ResetDirtyFlag();
                    base.RaisePropertyChanged(() => IsDefault);
                }
            }
        }

        /// <summary>
        /// Turning checklist on clears PrintWithChecklist through its property, so this setter
        /// never leaves both flags set; that second change marks the view dirty as well.
        /// </summary>
        public bool IsChecklist
        {
            get { return base.Model.IsChecklist; }
            set
            {
                if (base.Model.IsChecklist != value)
                {
                    base.Model.IsChecklist = value;
                    ResetDirtyFlag();
                    base.RaisePropertyChanged(() => IsChecklist);
                    if (value)
                    {
                        PrintWithChecklist = false;
                    }
                }
            }
        }

        public bool PrintWithChecklist
        {
            get { return base.Model.PrintWithChecklist; }
            set
            {
                if (base.Model.PrintWithChecklist != value)
                {
                    base.Model.PrintWithChecklist = value;
                    ResetDirtyFlag();
                    base.RaisePropertyChanged(() => PrintWithChecklist);
                }
            }
        }

        /// <summary>
        /// A different image isn't stored directly: OnImageSelectionChange may first ask to discard
        /// unsaved changes, and only on confirmation is the field changed and the model rebuilt.
        /// Assigning the current reference does nothing.
        /// </summary>
        public PackImageDTO SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                if (_selectedImage != value)
                {
                    OnImageSelectionChange(value);
                }

            }
        }

        /// <summary>
        /// Read-only when navigation asked for it, or when editing without both the remove and the
        /// update permission; holding either one is enough to allow changes.
        /// </summary>
        public bool IsViewOnly
        {
            get { return (_isViewOnly || (this.IsEditing && (!base.AuthorizationService.HasPermission(PermissionEnum.ItemImage_Remove) && !base.AuthorizationService.HasPermission(PermissionEnum.ItemImage_Update)))); }
        }

        /// <summary>
        /// Both must hold: the view isn't read-only and the current file name passed the extension
        /// check.
        /// </summary>
        public bool EnableChecklistOption
        {
            get { return (!IsViewOnly && _enableChecklistOption); }
        }

        public List<PackImageDTO> PackImages
        {
            get { return _packImages; }
            set
            {
                if (_packImages != value)
                {
                    _packImages = value;
                    base.RaisePropertyChanged(() => PackImages);
                }
            }
        }


        /// <summary>
        /// Pack taken from the region context on navigation; null when that context is not an
        /// InventoryGridDTO.
        /// </summary>
        public InventoryGridDTO SelectedPack
        {
            get { return _selectedPack; }
        }

        /// <summary>
        /// Adding picks a new file, while editing replaces the selected image's file, hence the two
        /// captions.
        /// </summary>
        public string BrowserBtnText
        {
            get
            {
                if ((!base.IsEditing))
                {
                    return "Select";
                }
                else
                {

                    return "Replace";

                }
            }
        }

        #endregion

        #region Private Helpers
        /// <summary>
        /// Enables the checklist option only for listed extensions, compared by upper-casing:
        /// "photo.jpeg" gives "jpeg", then "JPEG", which is allowed, while "scan.bmp" gives "BMP",
        /// which isn't. An empty name disables it.
        /// </summary>
        private void CheckIfChecklistAllowed()
        {
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", "CheckIfChecklistAllowed", "Start");
            _enableChecklistOption = false;
            if (!string.IsNullOrEmpty(Model.ImageName))
            {
                string extension = Path.GetExtension(Model.ImageName).Replace(".", string.Empty);
                if (_allowedChecklistExtensions.Contains(extension.ToUpper()))
                {
                    _enableChecklistOption = true;
                }
            }
            if (!_enableChecklistOption)
            {
                // Written to the model directly, so the IsChecklist setter's dirty marking and
                // notification don't run here.
                Model.IsChecklist = false;
            }
            RaisePropertyChanged(() => EnableChecklistOption);
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", "CheckIfChecklistAllowed", "Completed");
        }

        /// <summary>
        /// With unsaved changes the switch waits for the user's answer in the callback; declining
        /// leaves the old image selected and the edits in place.
        /// </summary>
        private void OnImageSelectionChange(PackImageDTO newSelectedImage)
        {
            if (_isDirty)
            {
                base.RaiseConfirmInteractionRequest(
                    "Save",
                    "Changes to the image have not been updated." + Environment.NewLine +
                        "Do you wish to continue and lose the changes made?",
                    confirmed =>
                    {
                        if (confirmed)
                        {
                            ImageSelectionChangeConfirmed(newSelectedImage);
                        }
                    });
            }
            else
            {
                ImageSelectionChangeConfirmed(newSelectedImage);
            }
        }

        /// <summary>
        /// The field is set before ResetModel, which reads SelectedImage to build the model;
        /// _fileName is cleared so no old name survives a null selection.
        /// </summary>
        private void ImageSelectionChangeConfirmed(PackImageDTO newSelectedImage)
        {
            _selectedImage = newSelectedImage;
            _fileName = string.Empty;
            base.RaisePropertyChanged(() => SelectedImage);
            ResetModel();
            // Runs after the model is rebuilt and looks only at the newly selected image.
            CheckImageSizeOnSelection();
        }

        /// <summary>
        /// Rebuilds the model from the selected image: id, last update date and current name go
        /// into a new ImageSaveDTO, then notes, flags and file name are copied through their
        /// properties. Those setters mark the view dirty, so _isDirty is cleared only at the end;
        /// clearing it earlier would leave Update enabled on an untouched image.
        /// </summary>
        private void ResetModel()
        {
            if (SelectedImage != null)
            {
                base.Model = new ImageSaveDTO
                {
                    PackImageId = SelectedImage.Id,
                    LastUpdateDate = SelectedImage.LastUpdateDate,
                    OldPictureName = SelectedImage.ImageName
                };
                ImageNotes = SelectedImage.ImageNote;
                IsDefault = SelectedImage.IsDefault;
                IsChecklist = SelectedImage.IsChecklist;
                PrintWithChecklist = SelectedImage.PrintWithChecklist;
                FileName = SelectedImage.OriginalImageName;
                // Runs after FileName so the extension check sees the original name; a
                // non-checklist extension clears the flag just copied.
                CheckIfChecklistAllowed();
                OldImage = ImageDocumentHelper.GetBitmapImage(SelectedImage.ImageStream);
            }
            else
            {
                // With no selection the view falls back to an empty model and the stored preview
                // is cleared by field, then announced below.
                base.CreateDefaultModel();
                _oldImage = null;
            }
            // Any pending upload preview is dropped by field; the notifications that follow
            // refresh the bindings.
            _newImage = null;
            RaisePropertyChanged(() => NewImage);
            RaisePropertyChanged(() => ImageNotes);
            RaisePropertyChanged(() => IsDefault);
            RaisePropertyChanged(() => IsChecklist);

            RaisePropertyChanged(() => OldImage);
            _isDirty = false;
            // Commands are refreshed last, once the dirty flag and selection are final.
            CheckButtonSettings();
        }

        /// <summary>
        /// Marks the view dirty, then refreshes every command, because dirtiness turns Update on
        /// and Remove, View and Print off.
        /// </summary>
        private void ResetDirtyFlag()
        {
            if (!_isDirty)
            {
                _isDirty = true;
            }
            CheckButtonSettings();
        }
        #endregion

        #region Command handlers

        /// <summary>
        /// Adding needs only a chosen file name; no permission is checked here, and AssignImage
        /// records ItemImage_Add for GetSavePermission to return.
        /// </summary>
        private bool CanAssign()
        {
            return !string.IsNullOrEmpty(Model.ImageName);
        }

        /// <summary>
        /// Each handler re-checks its own condition and throws if it no longer holds, covering
        /// Execute calls made without CanExecute.
        /// </summary>
        private void AssignImage()
        {
            if (!CanAssign())
            {
                throw new InvalidOperationException();
            }
            _actionType = ActionTypeEnum.Add;
            _requiredPermisssion = PermissionEnum.ItemImage_Add;
            Save();
        }

        /// <summary>
        /// Update needs unsaved changes, the update permission and a selected image.
        /// </summary>
        private bool CanUpdate()
        {
            return _isDirty && base.AuthorizationService.HasPermission(PermissionEnum.ItemImage_Update) && (SelectedImage != null);
        }

        private void UpdateImage()
        {
            if (!CanUpdate())
            {
                throw new InvalidOperationException();
            }
            _actionType = ActionTypeEnum.Edit;
            _requiredPermisssion = PermissionEnum.ItemImage_Update;
            Save();
        }

        /// <summary>
        /// Remove is offered only when nothing is unsaved, so a delete can't silently discard
        /// pending edits.
        /// </summary>
        private bool CanRemove()
        {
            return base.AuthorizationService.HasPermission(PermissionEnum.ItemImage_Remove) && (SelectedImage != null) && (!_isDirty);
        }

        private void RemoveImage()
        {
            if (!CanRemove())
            {
                throw new InvalidOperationException();
            }
            // The action and permission are recorded inside the callback, so cancelling leaves the
            // fields as the last command set them.
            base.RaiseConfirmInteractionRequest(
                "Remove",
                "Are you sure you wish to remove the selected image?",
                confirmed =>
                {
                    if (confirmed)
                    {
                        _actionType = ActionTypeEnum.Delete;
                        _requiredPermisssion = PermissionEnum.ItemImage_Remove;
                        Save();

                    }
                });
        }

        /// <summary>
        /// View and print use the stored image, so both are blocked while changes are pending.
        /// </summary>
        private bool CanView()
        {
            return (SelectedImage != null) && (!_isDirty);

        }

        private void ViewDocument()
        {
            if (!CanView())
            {
                throw new InvalidOperationException();
            }
            // Shows the stored picture (OldImage) in the popup region, not a pending upload.
            base.NavigateToView("PopupRegion", "FullImageView", null, OldImage);
        }

        private bool CanPrint()
        {
            return (SelectedImage != null) && (!_isDirty);

        }

        private void PrintImage()
        {
            if (!CanPrint())
            {
                throw new InvalidOperationException();
            }

            // Prints the selected image's stored bytes.
            PrintService.PrintPackImage(new PackImagePrintDTO { PackImage = SelectedImage.ImageStream });
        }


        #endregion

        #region Helpers

        /// <summary>
        /// Runs only in editing mode. Loads images for the first id, newest first, then picks the
        /// selection: the previously selected id if still present, else the default image, else the
        /// first checklist image, else the first image.
        /// </summary>
        private void GetPackImages()
        {
            if (base.IsEditing)
            {
                base.DataService.DispatchRequest<SearchPackImageRequest, PackImageSearchResponse>(new SearchPackImageRequest
                {
                    EntityFilter = new PackImageFilterDTO { PackId = IdList.FirstOrDefault() }
                }, response =>
                {
                    // Cleared first so reselecting through the SelectedImage setter doesn't raise
                    // the discard-changes prompt.
                    _isDirty = false;
                    PackImages = response.Entities.OrderByDescending(x => x.LastUpdateDate).ToList();
                    if (SelectedImage != null)
                        SelectedImage = PackImages.FirstOrDefault(x => x.Id == SelectedImage.Id);
                    if (SelectedImage == null)
                    {
                        SelectedImage = PackImages.FirstOrDefault(x => x.IsDefault);
                        if (SelectedImage == null)
                        {
                            SelectedImage = PackImages.FirstOrDefault(x => x.IsChecklist);
                        }
                        if (SelectedImage == null)
                        {
                            SelectedImage = PackImages.FirstOrDefault();
                        }
                    }
                    if (SelectedImage == null)
                    {
                        base.CreateDefaultModel();
                    }
                    else
                    {
                        // Called explicitly because the setter does nothing when the chosen
                        // instance is already selected, so the model is rebuilt from freshly
                        // loaded data either way.
                        ResetModel();
                    }
                });
            }

        }

        #endregion

        #region Resize Helpers
        /// <summary>
        /// Only in prompt mode (2). IsResized on the selected DTO is set before asking, so each
        /// loaded image is offered at most once whether or not the user accepts; the popup gets the
        /// stored bytes and its result comes back through ResizeImageCompleted.
        /// </summary>
        private void CheckImageSizeOnSelection()
        {
            if (_applyResizeSetting == 2)
            {
                if ((SelectedImage != null) && SelectedImage.ImageStream != null)
                {
                    if (!SelectedImage.IsResized)
                    {
                        if (IsOverResizeLimit(SelectedImage.ImageStream.Length))
                        {
                            SelectedImage.IsResized = true;
                            string msg = "The selected image file size is larger than the recommended maximum size." +
                                Environment.NewLine + Environment.NewLine +
                                "Do you want to resize this image?";
                            base.RaiseConfirmInteractionRequest("Image File Size", msg, confirm =>
                            {
                                if (confirm)
                                {
                                    base.NavigateToView("PopupRegion", "ImageResizeView", null, SelectedImage.ImageStream);
                                }
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called last in Uploader, once the bytes are on the model: mode 1 resizes at once, mode 2
        /// shows a notice and then the resize popup, and other modes do neither.
        /// </summary>
        private void CheckImageSizeOnUpload()
        {
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}-{3}", "ImageAddEditViewModel", "CheckImageSizeOnUpload", "Start", _applyResizeSetting);
            switch (_applyResizeSetting)
            {
                case 1:
                    AutoResizeImage();
                    break;
                case 2:
                    PromptResizeImage();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Acts only on an upload not yet resized and over the limit. The scale is the target size
        /// over the file size, as a whole percentage clamped to 10 through 100.
        /// </summary>
        private void AutoResizeImage()
        {
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", "AutoResizeImage", "Start");
            if (Model != null)
            {
                if (!Model.IsResized)
                {
                    if (Model.PictureStream != null)
                    {
                        if (IsOverResizeLimit(Model.PictureStream.Length))
                        {
                            int imgSize = Model.PictureStream.Length;
                            int maxsize = SettingService.GetSystemSettingInteger(SystemSettingEnum.PackImageSize) * 1000;
                            // With PackImageSize 500, maxsize is 500000; a 2,000,000-byte file
                            // gives 500000*100/2000000 = 25 percent, while a 10,000,000-byte file
                            // gives 5, which is raised to 10.
                            int resizePercentage = (maxsize * 100) / imgSize;
                            if (resizePercentage < 10)
                                resizePercentage = 10;
                            else if (resizePercentage > 100)
                                resizePercentage = 100;
                            if (_log.IsInfoEnabled)
                                _log.InfoFormat("{0}-{1}-{2}-size: {3}-resizePct: {4}", "ImageAddEditViewModel", "AutoResizeImage", "Resizing", imgSize, resizePercentage);
                            // The resized bytes take the same path as a popup result, replacing
                            // the model's bytes and preview.
                            ResizeImageCompleted(ImageDocumentHelper.ResizeImage(Model.PictureStream, resizePercentage));
                            if (_log.IsInfoEnabled)
                                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", "AutoResizeImage", "Resizing Completed");
                        }
                    }
                }
            }
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", "AutoResizeImage", "End");
        }

        /// <summary>
        /// Same guards as AutoResizeImage, but the user only acknowledges a notice; the popup then
        /// opens with the model's current bytes, and its result arrives through ImageResizedEvent.
        /// </summary>
        private void PromptResizeImage()
        {
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", "PromptResizeImage", "Start");
            if (Model != null)
            {
                if (!Model.IsResized)
                {
                    if (Model.PictureStream != null)
                    {
                        if (IsOverResizeLimit(Model.PictureStream.Length))
                        {
                            string msg = "The image file size is larger than the recommended maximum size." +
                                Environment.NewLine + Environment.NewLine +
                                "You will now be shown the potential resized image to make sure it still is clear enough for your purposes.";
                            if (_log.IsInfoEnabled)
                                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", "PromptResizeImage", "Resize Offered");
                            base.RaiseNotificationRequest("Image File Size", msg, () =>
                            {
                                base.NavigateToView("PopupRegion", "ImageResizeView", null, Model.PictureStream);
                            });
                        }
                    }
                }
            }
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", "PromptResizeImage", "End");
        }

        /// <summary>
        /// Receives resized bytes from AutoResizeImage or, through ImageResizedEvent, from the
        /// resize popup. Non-null bytes replace the model's picture and preview and mark the view
        /// dirty; null leaves them. IsResized is set either way, so the same upload isn't checked
        /// again.
        /// </summary>
        private void ResizeImageCompleted(byte[] newImage)
        {

            if (newImage != null)
            {
                base.Model.PictureStream = newImage;
                NewImage = ImageDocumentHelper.GetBitmapImage(newImage);
                _isDirty = true;
                CheckIfChecklistAllowed();
                CheckButtonSettings();
            }
            base.Model.IsResized = true;
        }

        /// <summary>
        /// The limit is (PackImageSize + PackImageSizeThreshold) × 1000 bytes: 500 and 100 give
        /// 600000, so a 600000-byte file passes and 600001 is over. AutoResizeImage aims at
        /// PackImageSize alone, so the threshold only decides when resizing starts.
        /// </summary>
        private bool IsOverResizeLimit(int imageLength)
        {
            int packImageSize = SettingService.GetSystemSettingInteger(SystemSettingEnum.PackImageSize);
            int thresholdSize = SettingService.GetSystemSettingInteger(SystemSettingEnum.PackImageSizeThreshold);
            int imgLimit = packImageSize + thresholdSize;

            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-image: {2} -limit: {3}", "ImageAddEditViewModel", "IsOverResizeLimit", imageLength, imgLimit * 1000);
            if (imageLength > (imgLimit * 1000))
            {
                return true;
            }
            return false;
        }

        #endregion
        #region Overrides

        /// <summary>
        /// Re-queries every command and the base browse command; call it after any change to
        /// dirtiness, selection or file name.
        /// </summary>
        private void CheckButtonSettings()
        {
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", "CheckButtonSettings", "Start");
            _assignImageCommand.RaiseCanExecuteChanged();
            _removeImageCommand.RaiseCanExecuteChanged();
            _updateImageCommand.RaiseCanExecuteChanged();
            _viewImageCommand.RaiseCanExecuteChanged();
            _printImageCommand.RaiseCanExecuteChanged();
            base.BrowseCommandCanExecuteChanged();
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", "CheckButtonSettings", "Completed");
        }

        /// <summary>
        /// When editing, browsing replaces the selected image's file, so it stays disabled until an
        /// image is selected.
        /// </summary>
        protected override bool CanBrowse()
        {
            if ((IsEditing) && (SelectedImage == null))
            {
                return false;
            }
            return base.CanBrowse();
        }

        protected override void CreateDefaultModel()
        {
            base.Model = new ImageSaveDTO();
        }


        /// <summary>
        /// Clears per-view state by field, bypassing setters and their dirty marking, before base
        /// initialisation.
        /// </summary>
        protected override void InitViewData()
        {
            _isDirty = false;
            _isViewOnly = false;
            _selectedImage = null;
            _packImages = null;
            _newImage = null;
            _oldImage = null;
            _fileName = string.Empty;
            base.InitViewData();
        }

        /// <summary>
        /// Returns the permission recorded by the last command or navigation handler.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return _requiredPermisssion;
        }

        /// <summary>
        /// The pack is captured before calling base, and commands are refreshed afterwards so they
        /// reflect the state navigation set up.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}", "ImageAddEditViewModel", "OnNavigatedToView");
            _selectedPack = navigationContext.NavigationService.Region.Context as InventoryGridDTO;
            base.OnNavigatedToView(navigationContext, callback);
            CheckButtonSettings();
        }

        /// <summary>
        /// Adding mode loads no images; the permission starts as ItemImage_Add and the resize mode
        /// comes from settings.
        /// </summary>
        protected override void OnNavigateToViewForAdding(IList<Guid> idList, Action callback)
        {
            ImageDocFilter = _documentFilter;
            IsEditing = false;
            IdList = idList;
            Title = "Assign Image";
            _isViewOnly = false;
            _requiredPermisssion = PermissionEnum.ItemImage_Add;
            _applyResizeSetting = SettingService.GetSystemSettingInteger(SystemSettingEnum.ImageResizePack);
            callback();
        }

        /// <summary>
        /// The image list request is sent before the callback, while the view-only flag is read
        /// from the context afterwards; in view-only mode the resize mode is 0, so no resize checks
        /// run.
        /// </summary>
        protected override void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
        {
            Title = "Item Image Management";
            IsEditing = true;
            IdList = idList;
            _requiredPermisssion = PermissionEnum.ItemImage_Update;
            GetPackImages();
            callback.Invoke();
            ImageDocFilter = _documentFilter;
            string viewOnlyParameter = GetValueFromContext("IsViewOnly");
            if (!string.IsNullOrEmpty(viewOnlyParameter))
            {
                // A value other than "true" or "false" (in any letter case) makes bool.Parse
                // throw.
                _isViewOnly = bool.Parse(viewOnlyParameter);
            }
            if (_isViewOnly)
            {
                Title = "View Item Document";
                _applyResizeSetting = 0;
            }
            else
            {
                _applyResizeSetting = SettingService.GetSystemSettingInteger(SystemSettingEnum.ImageResizePack);
            }

        }

        /// <summary>
        /// Subscribing only while active sends resize results to the view currently shown;
        /// deactivation unsubscribes before the base runs.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            base.EventAggregator.GetEvent<ImageResizedEvent>().Subscribe(ResizeImageCompleted);
        }

        protected override void OnViewDeactivated()
        {
            base.EventAggregator.GetEvent<ImageResizedEvent>().Unsubscribe(ResizeImageCompleted);
            base.OnViewDeactivated();
        }

        protected override void DispatchSaveRequest(Action<ImageSaveDTO> onSaved)
        {
            // Every id from navigation goes with the save, so one added image can be attached to
            // several items.
            base.Model.TrayIDList = IdList.ToList();
            base.DataService.DispatchRequest<SaveImageToPackRequest, SaveImageResponse>(new SaveImageToPackRequest
            {
                Entity = base.Model,
                Action = _actionType
            }, response =>
            {
                if (response.IsSuccess)
                {
                    // After an add the view closes; edit and delete stay and reload the list,
                    // rebuilding the selection from freshly loaded data.
                    if (_actionType == ActionTypeEnum.Add)
                    {
                        GoBack();
                    }
                    else
                    {
                        switch (_actionType)
                        {
                            case ActionTypeEnum.Edit:
                                RaiseNotificationRequest("Saved", "Changes saved successfully.");
                                break;
                            case ActionTypeEnum.Delete:
                                RaiseNotificationRequest("Deleted", "Image deleted successfully.");
                                break;
                        }
                        GetPackImages();
                    }
                    // Published with a null payload as a change signal to subscribers of pack
                    // data.
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                }
                else
                {
                    // On failure the model and dirty state are left as they were, so the changes
                    // remain pending.
                    RaiseNotificationRequest("Error", response.FailureReason);
                }
            });
        }

        protected override string ImageDocFilter
        {
            get { return base.ImageDocFilter; }
            set { base.ImageDocFilter = value; }
        }


        /// <summary>
        /// Stores the file's bytes and name on the model, shows the preview, then marks it as a
        /// dirty upload not yet resized. The checks then run in order: the extension check needs
        /// the new name, the button refresh enables Assign or Update, and the size check comes last
        /// because it may replace the bytes just stored.
        /// </summary>
        protected override void Uploader(string filename, Stream data, bool invalidfile = false)
        {
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", " Upload File", filename);
            // The whole file is read into memory, until every byte has arrived. The cast to int
            // limits files to 2 GB.
            byte[] bytes = new BinaryReader(data).ReadBytes((int)data.Length);
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}-{3}", "ImageAddEditViewModel", " Upload File", "File data read", data.Length);
            base.Model.PictureStream = bytes;
            FileName = filename;
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", " Upload File", "Get Image");

            NewImage = ImageDocumentHelper.GetBitmapImage(bytes);

            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", " Upload File", "Uploaded");
            Model.IsResized = false;
            _isDirty = true;


            CheckIfChecklistAllowed();
            CheckButtonSettings();
            CheckImageSizeOnUpload();
            if (_log.IsInfoEnabled)
                _log.InfoFormat("{0}-{1}-{2}", "ImageAddEditViewModel", " Upload File", "Checks Completed");
        }

        #endregion
    }
}
