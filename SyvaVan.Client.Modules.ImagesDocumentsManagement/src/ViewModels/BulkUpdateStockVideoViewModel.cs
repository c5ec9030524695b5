/*
 * Lets the user apply one video (an uploaded file or an external link), a title, notes and a
 * default flag to many stock videos. Uploader keeps the picked stream after a size check. The file
 * itself is sent only in DispatchSaveRequest, which uploads it through MediaUploader, stores the
 * returned name and then sends one BulkUpdateStockVideoRequest; on success it publishes a
 * StockFullDTO and navigates back. VideoName and ExternalUrl exclude each other. _isDirty is set
 * by the setters, reset when editing starts, and gates UpdateCommand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    [Export(typeof(IBulkUpdateStockVideoViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class BulkUpdateStockVideoViewModel : EditRecordListViewModel<BulkUpdateStockVideoDTO>, IBulkUpdateStockVideoViewModel
    {
        /// <summary>
        /// The picked stream is held until save and cleared once it has been uploaded.
        /// </summary>
        private Stream VideoStream;
        private readonly DelegateCommand _updateCommand;
        /// <summary>
        /// Open-file dialog filter limited to video extensions, applied when editing starts.
        /// </summary>
        private const string _documentFilter = "Video Files(*.3gp;*.avi;*.mov;*.mp4;*.wmv;)|*.3gp;*.avi;*.mov;*.mp4;*.wmv;";

        [ImportingConstructor]
        public BulkUpdateStockVideoViewModel(ILookupsDataService dataService)
        {
            _updateCommand = new DelegateCommand(Update, CanUpdate);
        }

        /// <summary>
        /// MEF property import, set after construction and used only when saving.
        /// </summary>
        [Import]
        public IMediaUploader MediaUploader { get; set; }

        public ICommand UpdateCommand
        {
            get
            {
                return _updateCommand;
            }
        }

        public string Notes
        {
            get
            {
                return Model.VideoNote;
            }

            set
            {
                if (Model.VideoNote != value)
                {
                    Model.VideoNote = value;
                    RaisePropertyChanged(() => Notes);
                    // Any real change marks the form dirty, which CanUpdate needs before it allows
                    // a save.
                    _isDirty = true;
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string VideoTitle
        {
            get
            {
                return Model.Title;
            }

            set
            {
                if (Model.Title != value)
                {
                    Model.Title = value;
                    RaisePropertyChanged(() => VideoTitle);
                    _isDirty = true;
                    _updateCommand.RaiseCanExecuteChanged();
                }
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
                    _isDirty = true;
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string VideoName
        {
            get
            {
                return Model.VideoName;
            }

            set
            {
                if (Model.VideoName != value)
                {
                    Model.VideoName = value;
                    RaisePropertyChanged(() => VideoName);
                    // Choosing a file clears the external link. ExternalUrl's setter then sees
                    // empty text, so it doesn't clear VideoName in turn, and the two setters never
                    // loop.
                    if (!string.IsNullOrEmpty(Model.VideoName))
                    {
                        ExternalUrl = string.Empty;
                        RaisePropertyChanged(() => ExternalUrl);
                    }
                    _isDirty = true;
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string ExternalUrl
        {
            get
            {
                return Model.ExternalUrl;
            }

            set
            {
                if (Model.ExternalUrl != value)
                {
                    Model.ExternalUrl = value;
                    RaisePropertyChanged(() => ExternalUrl);
                    // Mirror of the VideoName rule: a non-empty link clears the uploaded file
                    // name.
                    if (!string.IsNullOrEmpty(Model.ExternalUrl))
                    {
                        VideoName = string.Empty;
                        RaisePropertyChanged(() => VideoName);
                    }
                    // ExternalUrl refreshes the command itself, so CanUpdate reflects the title
                    // requirement.
                    _isDirty = true;
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Read from settings on every get; no change notification is raised for it.
        /// </summary>
        public bool IsExternalAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.ContentMgmtAllowExternalVideos);
            }
        }

        public string BrowserBtnText
        {
            get { return "Replace"; }
        }

        /// <summary>
        /// Starts false and is set by any setter change; OnNavigateToViewForEditing clears it again
        /// after its own resets.
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// Nothing can be saved until a field changes. After that, an external link needs a title
        /// and every other case passes. Example: a link with an empty title gives false, and adding
        /// a title gives true; a chosen file with no title gives true.
        /// </summary>
        public bool CanUpdate()
        {
            if (_isDirty)
            {
                if (string.IsNullOrEmpty(Model.ExternalUrl))
                    return true;
                else
                    return !string.IsNullOrEmpty(Model.Title);
            }
            return false;
        }

        private void Update()
        {
            if (!CanUpdate())
            {
                throw new InvalidOperationException();
            }
            Save();
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        protected override void CreateDefaultModel()
        {
            Model = new BulkUpdateStockVideoDTO();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.AdminEditStockItem;
        }

        protected override void OnNavigateToViewForEditing(IList<System.Guid> idList, Action callback)
        {
            Title = "Stock Video Bulk Update";
            IsEditing = true;
            Model.StockVideoIds = new List<Guid>(idList);
            VideoName = string.Empty;
            ExternalUrl = string.Empty;
            ImageDocFilter = _documentFilter;
            // The two resets above go through setters and may mark the form dirty, so the flag is
            // cleared after them and the command is re-queried.
            _isDirty = false;
            _updateCommand.RaiseCanExecuteChanged();

            callback();

        }

        protected override void DispatchSaveRequest(Action<BulkUpdateStockVideoDTO> onSaved)
        {
            // The upload finishes before the request is built. OriginalVideoName gets the
            // file-name part of the path, and Model.VideoName is replaced by Upload's return value
            // without going through the setter. Clearing VideoStream keeps a second save from
            // uploading again.
            if (VideoStream != null && !string.IsNullOrEmpty(VideoName))
            {
                Model.OriginalVideoName = Path.GetFileName(VideoName);
                Model.VideoName = MediaUploader.Upload(VideoStream, Model.OriginalVideoName);
                VideoStream = null;
            }

            // On success an empty StockFullDTO is published and the view navigates back; on
            // failure the form stays open.
            DataService.DispatchRequest<BulkUpdateStockVideoRequest, EmptyResponse>(new BulkUpdateStockVideoRequest { Entity = Model }, response =>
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
            // A rejected file leaves the earlier stream and name in place; only the notification
            // appears.
            if (ValidateFileSize(data))
            {
                VideoStream = data;
                VideoName = filename;
            }
        }

        private bool ValidateFileSize(Stream data)
        {
            bool isValid = true;
            decimal maxFileSizeMb = SettingService.GetSystemSetting<decimal>(SystemSettingEnum.MaxDocumentSize);
            // Rejects at or above the limit, and a setting of zero or less turns the check off.
            // Example: 10 MB means 10,485,760 bytes, so a file of exactly that size is rejected.
            if (maxFileSizeMb > 0 && (maxFileSizeMb * 1024 * 1024) <= data.Length) {
                isValid = false;
                decimal dFileSizeMB = (decimal)data.Length / 1048576; // 1024 * 1024
                string sMultiple = "MB";
                // The message scales by 1000 instead of 1024. Example: 2,500 MB is shown as 2.5GB.
                if (dFileSizeMB > 1000) { // Let's reduce the scale
                    dFileSizeMB = dFileSizeMB / 1000;
                    sMultiple = "GB";
                }
                // Both sizes are rounded to two decimals, and the unit follows the number with no
                // space.
                string sMessage = string.Format("Video file size is {0}{1}. Maximum file size allowed is {2} MB", Math.Round(dFileSizeMB, 2), sMultiple, Math.Round(maxFileSizeMb, 2));
                RaiseNotificationRequest("Large Video", sMessage);
            }
            return isValid;
        }
    }
}
