/*
 * Collects one shared set of video details (title, notes, default flag, and either an uploaded
 * file or an external link) and applies it to a list of pack video ids in one bulk request. Each
 * property setter writes straight into the model, marks the view model dirty and refreshes the
 * Update command, which CanUpdate enables or disables. Navigation fills the id list and resets the
 * form, and a picked file arrives through Uploader, where its size is checked and its stream is
 * kept. When DispatchSaveRequest runs, it uploads that stream first, then sends the request, and
 * on success it publishes a pack event and goes back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using System.Linq;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    [Export(typeof(IBulkUpdatePackVideoViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class BulkUpdatePackVideoViewModel : EditRecordListViewModel<BulkUpdatePackVideoDTO>, IBulkUpdatePackVideoViewModel
	{
		/// <summary>
		/// The text before the bar is what the file dialog shows, and the part after it holds the
		/// patterns that are matched; navigation hands this to ImageDocFilter.
		/// </summary>
		const string _documentFilter = "Video Files(*.3gp;*.avi;*.mov;*.mp4;*.wmv;)|*.3gp;*.avi;*.mov;*.mp4;*.wmv;";

        /// <summary>
        /// Holds the picked file from Uploader until DispatchSaveRequest uploads it, and is then
        /// cleared.
        /// </summary>
        Stream VideoStream;
		readonly DelegateCommand _updateCommand;
        /// <summary>
        /// Any field change sets this, and only navigation clears it, so Update stays off until the
        /// user edits something.
        /// </summary>
        bool _isDirty;

        [ImportingConstructor]
        public BulkUpdatePackVideoViewModel(ILookupsDataService dataService)
        {
            _updateCommand = new DelegateCommand(Update, CanUpdate);
        }

        [Import]
        public IMediaUploader MediaUploader { get; set; }

        public ICommand UpdateCommand
        {
            get { return _updateCommand; }
        }

        public string Notes
        {
            get { return base.Model.VideoNote; }
            set 
			{
				if (base.Model.VideoNote != value)
				{
        			base.Model.VideoNote = value;
        			RaisePropertyChanged(() => Notes);
                    _isDirty = true;
            		_updateCommand.RaiseCanExecuteChanged();
				}
            }
        }

        public string VideoTitle
        {
            get { return base.Model.Title; }
            set 
			{
				if (base.Model.Title != value)
				{
        			base.Model.Title = value;
        			RaisePropertyChanged(() => VideoTitle);
                    _isDirty = true;
            		_updateCommand.RaiseCanExecuteChanged();
				}
            }
        }

        public bool? IsDefault
        {
            get { return base.Model.IsDefault; }
            set 
			{
                if (base.Model.IsDefault != value)
				{
                    base.Model.IsDefault = value;
        			RaisePropertyChanged(() => IsDefault);
                    _isDirty = true;
            		_updateCommand.RaiseCanExecuteChanged();
        		}
            }
        }

        public string VideoName
        {
            get { return base.Model.VideoName; }
            set 
			{
				if (base.Model.VideoName != value)
				{
        			base.Model.VideoName = value;
        			RaisePropertyChanged(() => VideoName);
	        		
                    // A file and a link are exclusive: a non-empty file name blanks the link.
                    if (!string.IsNullOrEmpty(base.Model.VideoName))
                    {
                        // No loop results: ExternalUrl's setter gets an empty value, so it does
                        // not blank VideoName back.
                        ExternalUrl = string.Empty;
                        RaisePropertyChanged(()=> ExternalUrl);
                    }
    
                    _isDirty = true;
				    _updateCommand.RaiseCanExecuteChanged();
				}
            }
        }

        public string ExternalUrl
        {
            get { return base.Model.ExternalUrl; }
            set
            {
                if (base.Model.ExternalUrl != value)
                {
                    base.Model.ExternalUrl = value;
                    RaisePropertyChanged(() => ExternalUrl);

                    // The mirror rule: a non-empty link blanks the chosen file name.
                    if (!string.IsNullOrEmpty(base.Model.ExternalUrl))
                    {
                        VideoName = string.Empty;
                        RaisePropertyChanged(() => VideoName);
                    }

                    // The command is refreshed here too, so a link without a title turns Update off.
                    _isDirty = true;
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsExternalAllowed
        {
            get
            {
                return ((ISettingsReader)SettingService).GetBooleanSetting(SettingEnum.IsExternalVideoUrlEnabled);
            }
        }

        public string BrowserBtnText
        {
            get
            {
                return "Replace";
            }
        }

        /// <summary>
        /// Needs an edit first; with no link any edit is enough, but with a link a title is
        /// required, e.g. link set and title empty gives false.
        /// </summary>
        public bool CanUpdate()
        {
            if (_isDirty)
            {
                if (string.IsNullOrEmpty(this.Model.ExternalUrl))
                    return true;
                else
                    return !string.IsNullOrEmpty(this.Model.Title);
            }

            return false;
        }

        void Update()
        {
            // Guards direct calls made while the command is disabled.
            if (!CanUpdate()) throw new InvalidOperationException();

            Save();
        }

        protected override void InitViewData()
        {
			base.InitViewData();
		}

        protected override void CreateDefaultModel()
		{
            Model = new BulkUpdatePackVideoDTO();
        }

		protected override PermissionEnum GetSavePermission()
		{
		    return PermissionEnum.ItemDocumentBulkUpdate;
		}

        protected override void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
        {
            Title = "Item Video Bulk Update";

            IsEditing = true;

            Model.PackVideoIds = idList.ToList();

            // These setters mark the form dirty, so the flag is reset after them; swapping this
            // order would leave Update enabled before any edit.
            this.VideoName = string.Empty;
            this.ExternalUrl = string.Empty;

            this.ImageDocFilter = _documentFilter;
            
            _isDirty = false;
            _updateCommand.RaiseCanExecuteChanged();

            callback.Invoke();
        }

        protected override void DispatchSaveRequest(Action<BulkUpdatePackVideoDTO> onSaved)
        {
            // Uploads only when a file was picked and not since replaced by a link, since setting
            // a link blanks VideoName.
            if (this.VideoStream != null && !string.IsNullOrEmpty(this.VideoName))
            {
                // Keeps just the file name, e.g. a path ending in "clip.mp4" gives "clip.mp4".
                Model.OriginalVideoName = Path.GetFileName(this.VideoName);
                // The model's VideoName becomes whatever name the uploader returns, not the local
                // one.
                Model.VideoName = MediaUploader.Upload(this.VideoStream, Model.OriginalVideoName);
                // Clearing the stream stops a second save from uploading the same file again.
                this.VideoStream = null;
            }

            DataService.DispatchRequest<BulkUpdatePackVideoRequest, EmptyResponse>(new BulkUpdatePackVideoRequest { Entity = this.Model }, response =>
            {
                // On failure nothing happens here, so the view stays open with its edits.
                if (response.IsSuccess)
                {
                    // An empty PackFullDTO is published to signal that packs changed.
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(new PackFullDTO());

                    GoBack();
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
            // A file that is too large is dropped, leaving the earlier choice and the dirty flag
            // as they were.
            if (ValidateFileSize(data))
            {
                this.VideoStream = data;
                // This goes through the setter, so the link is cleared and Update is refreshed.
                this.VideoName = filename;
            }
        }

        /// <summary>
        /// Validates the uploaded file size field.
        /// </summary>
        /// <param name="data">The data.</param>
        private bool ValidateFileSize(Stream data)
        {
            bool allow = true;

            // A limit of zero or less turns the size check off.
            decimal videoMB = SettingService.GetSystemSetting<decimal>(SystemSettingEnum.VideoFileSize);
            // Rejects files at or above the limit: with 50, anything from 52,428,800 bytes up
            // fails.
            if (videoMB > 0 && (videoMB * 1024 * 1024) <= data.Length)
            {
                allow = false;
                // Converts bytes to MB, e.g. 62,914,560 bytes gives 60.
                decimal dataLength = data.Length / 1048576M;
                string dataType = "MB";

                // Above 1000 MB the size is shown divided by 1000 as GB, e.g. 2048 MB shows as
                // 2.05GB.
                if (dataLength > 1000)
                {
                    dataLength = dataLength / 1000;
                    dataType = "GB";
                }

                string message = String.Format("Video file size is {0}{1}. Maximum file size allowed is {2} MB",
                                               Math.Round(dataLength, 2), dataType, Math.Round(videoMB, 2));

                RaiseNotificationRequest("Large Video", message);
            }

            return allow;
        }
    }
}
