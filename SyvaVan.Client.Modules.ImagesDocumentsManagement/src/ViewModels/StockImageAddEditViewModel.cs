/*
 * Drives a dialog that either assigns a new image to one or more stock records or manages the
 * existing images of a stock item, working on an ImageSaveToStockDTO model. In add mode, a file
 * arrives through Uploader, which fills the model and a preview, and AssignImage saves it with the
 * Add action and navigates back. In edit mode, GetStockImages loads the images of the first stock
 * id, picks one and copies it into the model through ResetModel; Update and Remove save with Edit
 * or Delete and then reload the list. A shared _isDirty flag decides which commands are enabled
 * and asks for confirmation before the selection changes. Images over the size limit are either
 * resized automatically or sent to a resize popup, whose result comes back through
 * ImageResizedEvent while the view is active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.Services;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.Views;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Exported through MEF under its interface; KeepAlive = false lets the region drop the
	/// instance once it is navigated away from.
	/// </summary>
	[Export(typeof(IStockImageAddEditViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public sealed class StockImageAddEditViewModel
		: AddEditRecordListViewModel<ImageSaveToStockDTO>, IStockImageAddEditViewModel
	{
		private ImageSource _newImage;
		private ImageSource _oldImage;
		private string _fileName;
		/// <summary>
		/// Resize mode read from system settings on navigation: 1 makes uploads resize
		/// automatically, 2 prompts on upload and on selection, and any other value skips size
		/// checks.
		/// </summary>
		private int _applyResizeSetting;

		/// <summary>
		/// Permission and action for the next Save; each command sets both just before calling
		/// Save, so GetSavePermission and DispatchSaveRequest see the matching pair.
		/// </summary>
		private PermissionEnum _requiredPermisssion;
		private ActionTypeEnum _actionType;

		/// <summary>
		/// Stock ids passed in by navigation; editing reads only the first, while saving sends all
		/// of them.
		/// </summary>
		private IList<Guid> IdList { get; set; }

		private List<StockImageDTO> _packImages;
		private StockImageDTO _selectedImage;

		[Import]
		public IImageDocumentsPrintService PrintService { get; set; }

		/// <summary>
		/// Set by uploads and edits to notes or default, cleared by ResetModel and by reloads; it
		/// enables Update and disables Remove, View and Print.
		/// </summary>
		private bool _isDirty;
		private bool _isViewOnly;

		private StockHeaderDTO _selectedStock;

		private readonly ILookupsDataService _dataService;
		private readonly DelegateCommand _assignImageCommand;
		private readonly DelegateCommand _updateImageCommand;
		private readonly DelegateCommand _removeImageCommand;
		private readonly DelegateCommand _viewImageCommand;
		private readonly DelegateCommand _printImageCommand;

		[ImportingConstructor]
		public StockImageAddEditViewModel(ILookupsDataService dataService)
		{
			_dataService = dataService;

			_assignImageCommand = new DelegateCommand(AssignImage, CanAssign);
			_updateImageCommand = new DelegateCommand(UpdateImage, CanUpdate);
			_removeImageCommand = new DelegateCommand(RemoveImage, CanRemove);
			_viewImageCommand = new DelegateCommand(ViewDocument, CanView);
			_printImageCommand = new DelegateCommand(PrintImage, CanPrint);
		}

		public ICommand AssignImageCommand { get { return _assignImageCommand; } }
		public ICommand UpdateImageCommand { get { return _updateImageCommand; } }
		public ICommand RemoveImageCommand { get { return _removeImageCommand; } }
		public ICommand ViewImageCommand { get { return _viewImageCommand; } }
		public ICommand PrintImageCommand { get { return _printImageCommand; } }

		/// <summary>
		/// File dialog filter in "description|patterns" form, assigned to ImageDocFilter on both
		/// navigation paths.
		/// </summary>
		private string _documentFilter = "Document Files(*.Jpg;*.Jpeg;*.Png;*.Bmp;*.Emf;*.Wmf)|*.Jpg;*.Jpeg;*.Png;*.Bmp;*.Emf;*.Wmf";

		public string ImageNotes
		{
			get { return Model.ImageNotes; }
			set
			{
				Model.ImageNotes = value;
				RaisePropertyChanged(() => ImageNotes);
				// Every notes change marks the model dirty, including the one made inside
				// ResetModel, which clears the flag again afterwards.
				ResetDirtyFlag();
			}
		}

		public ImageSource NewImage
		{
			get { return _newImage; }
			set
			{
				_newImage = value;
				RaisePropertyChanged(() => NewImage);
				RaisePropertyChanged(() => NewImageVisible);
			}
		}

		public ImageSource OldImage
		{
			get { return _oldImage; }
			set
			{
				_oldImage = value;
				RaisePropertyChanged(() => OldImage);
				RaisePropertyChanged(() => OldImageVisible);
			}
		}

		public bool NewImageVisible => (NewImage != null);
		public bool OldImageVisible => IsEditing;

		public string FileName
		{
			get { return _fileName; }

			set
			{
				_fileName = value;
				// Writing the name into the model is what enables Assign, because CanAssign only
				// checks Model.ImageName.
				Model.ImageName = value;
				RaisePropertyChanged(() => FileName);
			}
		}

		public bool IsDefault
		{
			get { return Model.IsDefault; }

			set
			{
				// Only a real change marks the model dirty, so setting the same value again leaves
				// the commands unchanged.
				if (Model.IsDefault != value)
				{
					Model.IsDefault = value;
					ResetDirtyFlag();
					RaisePropertyChanged(() => IsDefault);
				}
			}
		}

		public StockImageDTO SelectedImage
		{
			get { return _selectedImage; }
			set
			{
				if (_selectedImage != value)
				{
					// The field is not written here; it changes only once OnImageSelectionChange
					// accepts the switch, and a declined prompt keeps the old image.
					OnImageSelectionChange(value);
				}
			}
		}

		public bool IsViewOnly
		{
			get
			{
				// Read-only when explicitly set, or when editing without both the delete and the
				// modification permission; having either one keeps the view editable.
				return _isViewOnly || (IsEditing && (!AuthorizationService.HasPermission(PermissionEnum.StockManagerSsuDeleteImage)
					&& !AuthorizationService.HasPermission(PermissionEnum.StockManagerSsuModification)));
			}
		}

		public string BrowserBtnText
		{
			get { return IsEditing ? "Replace" : "Select"; }
		}

		public List<StockImageDTO> StockImages
		{
			get { return _packImages; }
			set
			{
				if (_packImages != value)
				{
					_packImages = value;
					RaisePropertyChanged(() => StockImages);
				}
			}
		}

		public StockHeaderDTO SelectedStock
		{
			get { return _selectedStock; }
		}

		private void OnImageSelectionChange(StockImageDTO newSelectedImage)
		{
			if (_isDirty)
			{
				// Unsaved edits would be overwritten by ResetModel, so the switch happens only
				// after the user confirms.
				RaiseConfirmInteractionRequest("Save",
							   "Changes to the image have not been updated." + Environment.NewLine + "Do you wish to continue and lose the changes made?",
							   Confirmed =>
							   {
								   if (Confirmed)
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

		private void ImageSelectionChangeConfirmed(StockImageDTO newSelectedImage)
		{
			_selectedImage = newSelectedImage;
			// The backing field is cleared directly, so no FileName change is raised and
			// Model.ImageName is not touched here.
			_fileName = string.Empty;

			RaisePropertyChanged(() => SelectedImage);
			if (newSelectedImage != null)
			{
				// A null selection leaves the current model in place; callers such as
				// GetStockImages handle the empty case.
				ResetModel();
			}

			CheckImageSizeOnSelection();
		}

		private void ResetModel()
		{
			// A fresh model carries only the identity, timestamp and previous name of the selected
			// image; the rest is filled through the setters below.
			Model = new ImageSaveToStockDTO
			{
				StockImageId = SelectedImage.Id,
				LastUpdateDate = SelectedImage.LastUpdateDate,
				OldPictureName = SelectedImage.ImageName
			};

			ImageNotes = SelectedImage.ImageNote;
			IsDefault = SelectedImage.IsDefault;
			FileName = SelectedImage.OriginalImageName;
			OldImage = ImageDocumentHelper.GetBitmapImage(SelectedImage.ImageStream);
			// The backing field is set so no stale upload preview remains; the change is raised by
			// hand below.
			_newImage = null;

			RaisePropertyChanged(() => NewImage);
			RaisePropertyChanged(() => ImageNotes);
			RaisePropertyChanged(() => IsDefault);
			RaisePropertyChanged(() => OldImage);

			// Must come after the setters above, because the ImageNotes and IsDefault setters mark
			// the model dirty.
			_isDirty = false;

			_updateImageCommand.RaiseCanExecuteChanged();
			_viewImageCommand.RaiseCanExecuteChanged();
			_removeImageCommand.RaiseCanExecuteChanged();
			_printImageCommand.RaiseCanExecuteChanged();
		}

		private void ResetDirtyFlag()
		{
			// Despite the name, this marks the model dirty and re-evaluates the commands that
			// depend on the flag; Assign is left out because it depends only on the file name.
			if (!_isDirty)
			{
				_isDirty = true;
			}

			_updateImageCommand.RaiseCanExecuteChanged();
			_removeImageCommand.RaiseCanExecuteChanged();
			_viewImageCommand.RaiseCanExecuteChanged();
			_printImageCommand.RaiseCanExecuteChanged();
		}

		private bool CanAssign() => !string.IsNullOrEmpty(Model.ImageName);

		private void AssignImage()
		{
			if (!CanAssign())
			{
				// Each command checks its own CanExecute again, so a call made while disabled
				// throws instead of saving.
				throw new InvalidOperationException();
			}

			_actionType = ActionTypeEnum.Add;
			_requiredPermisssion = PermissionEnum.StockManagerAssignImage;

			Save();
		}

		/// <summary>
		/// Update needs pending changes, the modification permission and a selected image.
		/// </summary>
		private bool CanUpdate() => _isDirty && AuthorizationService.HasPermission(PermissionEnum.StockManagerSsuModification)
				&& SelectedImage != null;

		private void UpdateImage()
		{
			if (!CanUpdate())
			{
				throw new InvalidOperationException();
			}

			_actionType = ActionTypeEnum.Edit;
			_requiredPermisssion = PermissionEnum.StockManagerSsuModification;

			Save();
		}

		/// <summary>
		/// Remove is blocked while edits are pending, so a delete never discards unsaved changes
		/// silently.
		/// </summary>
		private bool CanRemove() => AuthorizationService.HasPermission(PermissionEnum.StockManagerSsuDeleteImage) && SelectedImage != null && !_isDirty;

		private void RemoveImage()
		{
			if (!CanRemove())
			{
				throw new InvalidOperationException();
			}

			// The action and permission are set only inside the confirmed branch, so cancelling
			// leaves them as they were.
			RaiseConfirmInteractionRequest("Remove",
							   "Are you sure you wish to remove the selected image?",
							   Confirmed =>
							   {
								   if (Confirmed)
								   {
									   _actionType = ActionTypeEnum.Delete;
									   _requiredPermisssion = PermissionEnum.StockManagerSsuDeleteImage;
									   Save();
								   }
							   });
		}

		private bool CanView() => SelectedImage != null && !_isDirty;

		private void ViewDocument()
		{
			if (!CanView())
			{
				throw new InvalidOperationException();
			}

			// Shows the stored image, not a new upload, which is why View is disabled while dirty.
			NavigateToView("PopupRegion", "FullImageView", data: OldImage);
		}

		private bool CanPrint() => SelectedImage != null && !_isDirty;

		private void PrintImage()
		{
			if (!CanPrint())
			{
				throw new InvalidOperationException();
			}

			PrintService.PrintPackImage(new PackImagePrintDTO { PackImage = SelectedImage.ImageStream });
		}

		private void GetStockImages()
		{
			// Reset the stock image details
			if (IsEditing)
			{
				DataService.DispatchRequest<SearchStockImageRequest, StockImageSearchResponse>(new SearchStockImageRequest
				{
					EntityFilter = new StockImageFilterDTO
					{
						StockId = IdList.FirstOrDefault()
					}
				},
				response =>
				{
					// Clearing the flag first keeps the selection changes below from raising the
					// unsaved-changes prompt.
					_isDirty = false;

					// Newest first, so when there is no default image the most recently updated
					// one is selected.
					StockImages = response.Entities.OrderByDescending(x => x.LastUpdateDate).ToList();

					// Get the selected image first from this collection, if you cannot find one then get
					// the first available, or if for all intents and purposes there are no images then create
					// a default model
					if (SelectedImage != null)
					{
						// The reloaded list holds new objects, so the same id is looked up again;
						// a deleted image gives null and falls through to the default, then the
						// first image.
						SelectedImage = StockImages.FirstOrDefault(x => x.Id == SelectedImage.Id);
					}

					if (SelectedImage == null)
					{
						SelectedImage = StockImages.FirstOrDefault(x => x.IsDefault);

						if (SelectedImage == null)
						{
							SelectedImage = StockImages.FirstOrDefault();
						}
					}

					if (SelectedImage == null)
					{
						// With no images left, the form starts from an empty model.
						CreateDefaultModel();
					}
					else
					{
						ResetModel();
					}
				});
			}
		}

		private void CheckImageSizeOnSelection()
		{
			// Only in prompt mode; IsResized is set before asking, so each loaded image prompts at
			// most once whether or not the user accepts.
			if (_applyResizeSetting == 2 && SelectedImage != null && SelectedImage.ImageStream != null && !SelectedImage.IsResized && IsOverResizeLimit(SelectedImage.ImageStream.Length))
			{
				SelectedImage.IsResized = true;

				string message = "The selected image file size is larger than the recommended maximum size." +
					Environment.NewLine + Environment.NewLine +
					"Do you want to resize this image?";

				RaiseConfirmInteractionRequest("Image File Size", message,
					confirm =>
					{
						if (confirm)
						{
							// The popup returns its result through ImageResizedEvent, which calls
							// ResizeImageCompleted and replaces Model.PictureStream.
							NavigateToView("PopupRegion", "ImageResizeView", data: SelectedImage.ImageStream);
						}
					});
			}
		}
		
		private void CheckImageSizeOnUpload()
		{
			switch (_applyResizeSetting)
			{
				case 1:
					AutoResizeImage();
					break;
				case 2:
					PromptResizeImage();
					break;
			}
		}

		// Resize the image
		private void AutoResizeImage()
		{
			if (Model != null && !Model.IsResized && Model.PictureStream != null && IsOverResizeLimit(Model.PictureStream.Length))
			{
				int length = Model.PictureStream.Length;

				// Target percentage is the maximum size times 1000 divided by the file length,
				// times 100; for example a maximum of 500 and a 2,000,000 byte file gives
				// 50,000,000 / 2,000,000 = 25 percent, which is then kept between 10 and 100.
				int pc = SettingService.GetSystemSettingInteger(SystemSettingEnum.ImageResizeMaximumSize) * 1000 * 100 / length;

				if (pc < 10)
				{
					pc = 10;
				}
				else if (pc > 100)
				{
					pc = 100;
				}

				ResizeImageCompleted(ImageDocumentHelper.ResizeImage(Model.PictureStream, pc));
			}
		}

		private void PromptResizeImage()
		{
			if (Model != null && !Model.IsResized && Model.PictureStream != null && IsOverResizeLimit(Model.PictureStream.Length))
			{
				string message = "The image file size is larger than the recommended maximum size." +
					Environment.NewLine + Environment.NewLine +
					"You will now be shown the potential resized image to make sure it still is clear enough for your purposes.";

				RaiseNotificationRequest("Image File Size", message, () =>
				{
					NavigateToView("PopupRegion", "ImageResizeView", data: Model.PictureStream);
				});
			}
		}

		private void ResizeImageCompleted(byte[] newImage)
		{
			// A null result keeps the current picture but still marks the model as resized, so it
			// is not checked again.
			if (newImage != null)
			{
				Model.PictureStream = newImage;
				NewImage = ImageDocumentHelper.GetBitmapImage(newImage);
				ResetDirtyFlag();
			}
			Model.IsResized = true;
		}

		private bool IsOverResizeLimit(int imageLength)
		{
			// The tolerance is added to the maximum, and the sum is multiplied by 1000 before
			// comparing with the byte length; with 500 and 50 the limit is 550,000 bytes, so files
			// of exactly that size pass.
			int resizeLimit = SettingService.GetSystemSettingInteger(SystemSettingEnum.ImageResizeMaximumSize) + SettingService.GetSystemSettingInteger(SystemSettingEnum.ImageResizeTolerance);
			if (imageLength > resizeLimit * 1000)
			{
				return true;
			}

			return false;
		}

		protected override void InitViewData()
		{
			// Fields are reset without their setters so a reused view starts clean without raising
			// change events or marking the model dirty.
			_isDirty = false;
			_isViewOnly = false;
			_selectedImage = null;
			_packImages = null;
			_newImage = null;
			_oldImage = null;
			_fileName = String.Empty;

			base.InitViewData();
		}

		protected override void Uploader(string filename, Stream data, bool invalidfile = false)
		{
			// The whole stream is read into memory, and its length is cast to int for the read.
			byte[] buffer = new BinaryReader(data).ReadBytes((int)data.Length);
			Model.PictureStream = buffer;
			FileName = filename;
			NewImage = ImageDocumentHelper.GetBitmapImage(buffer);
			// Set directly instead of through ResetDirtyFlag so that Assign, which the helper
			// skips, is re-evaluated along with the other commands.
			_isDirty = true;
			_assignImageCommand.RaiseCanExecuteChanged();
			_removeImageCommand.RaiseCanExecuteChanged();
			_updateImageCommand.RaiseCanExecuteChanged();
			_viewImageCommand.RaiseCanExecuteChanged();
			_printImageCommand.RaiseCanExecuteChanged();

			// The size check runs last so an automatic resize replaces the picture that was just
			// stored.
			CheckImageSizeOnUpload();
		}

		protected override void CreateDefaultModel()
		{
			Model = new ImageSaveToStockDTO();
		}

		protected override PermissionEnum GetSavePermission()
		{
			// Returns whatever the last command or navigation set, so it follows the action being
			// saved.
			return _requiredPermisssion;
		}

		#region EditableViewModel

		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			// Null when the region context is not a StockHeaderDTO.
			_selectedStock = navigationContext.NavigationService.Region.Context as StockHeaderDTO;
			
			base.OnNavigatedToView(navigationContext, callback);
		}

		protected override void OnNavigateToViewForAdding(IList<Guid> idList, Action callback)
		{
			ImageDocFilter = _documentFilter;
			IsEditing = false;
			IdList = idList;
			Title = "Assign Image to Stock";
			_isViewOnly = false;
			// Adding defaults to the assign permission before any command runs.
			_requiredPermisssion = PermissionEnum.StockManagerAssignImage;
			_applyResizeSetting = SettingService.GetSystemSettingInteger(SystemSettingEnum.ImageResizeMode);
			callback.Invoke();
		}

		protected override void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
		{
			Title = "Stock Image Management";
			ImageDocFilter = _documentFilter;
			IsEditing = true;
			IdList = idList;
			_requiredPermisssion = PermissionEnum.StockManagerSsuModification;
			_applyResizeSetting = SettingService.GetSystemSettingInteger(SystemSettingEnum.ImageResizeMode);
			// The callback is invoked right away, before the asynchronous image load finishes.
			GetStockImages();
			callback.Invoke();
		}

		protected override void DispatchSaveRequest(Action<ImageSaveToStockDTO> onSaved)
		{
			// Every id from navigation is sent, so one assignment can cover several stock records.
			Model.StockIDList = IdList.ToList();

			DataService.DispatchRequest<SaveImageToStockRequest, SaveImageToStockResponse>(new SaveImageToStockRequest
			{
				Entity = Model,
				Action = _actionType
			},
			response =>
			{
				if (response.IsSuccess)
				{
					// If adding, navigate back
					if (_actionType == ActionTypeEnum.Add)
					{
						// An add closes the view; edit and delete stay open and reload the list so
						// the selection logic can pick a remaining image.
						GoBack();
					}
					// else show a save/delete dialogue and refresh images
					else
					{
						switch (_actionType)
						{
							case ActionTypeEnum.Edit: RaiseNotificationRequest("Saved", "Changes saved successfully."); break;
							case ActionTypeEnum.Delete: RaiseNotificationRequest("Deleted", "Image deleted successfully."); break;
						}
						
						GetStockImages();
					}

					// Regardless of what happens, raise a general event
					EventAggregator.GetEvent<CompositePresentationEvent<StockFullDTO>>().Publish(null);
				}
				else
				{
					// On failure nothing is reloaded and the dirty state is kept, so the user can
					// retry.
					RaiseNotificationRequest("Error", response.FailureReason);
				}
			});
		}

		#endregion EditableViewModel

		protected override void OnViewActivated()
		{
			base.OnViewActivated();

			// The subscription lasts only while the view is active, so resize results arrive only
			// for the current view; OnViewDeactivated removes it.
			EventAggregator.GetEvent<ImageResizedEvent>().Subscribe(ResizeImageCompleted);
		}
		protected override void OnViewDeactivated()
		{
			EventAggregator.GetEvent<ImageResizedEvent>().Unsubscribe(ResizeImageCompleted);

			base.OnViewDeactivated();
		}
	}
}
