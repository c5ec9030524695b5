/*
 * Edits the videos attached to a stock record, where each video is either an uploaded file or an
 * external URL. In edit mode it loads the stock's videos, picks one, and copies it into a fresh
 * VideoSaveDTO Model, which the bound properties then edit. A private dirty flag decides which of
 * the four commands can run and whether changing the selection needs confirmation. Each command
 * validates, records the action type and required permission, and calls the inherited Save.
 * DispatchSaveRequest first uploads any pending file stream, then sends the request, and on
 * success either goes back (add) or reloads the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Client.Infrastructure.Util;
namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{

    [Export(typeof (IStockVideoAddEditViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockVideoEditViewModel : AddEditRecordListViewModel<VideoSaveDTO>, IStockVideoAddEditViewModel
    {
        /// <summary>
        /// File dialog filter in "description|patterns" form, assigned to ImageDocFilter on both
        /// add and edit navigation.
        /// </summary>
        private const string _documentFilter = "Video Files(*.3gp;*.avi;*.mov;*.mp4;*.wmv;)|*.3gp;*.avi;*.mov;*.mp4;*.wmv;";
        /// <summary>
        /// Ids received on navigation: only the first is used as StockId when loading videos, while
        /// the whole list is sent as TrayIDList on save.
        /// </summary>
        private IList<Guid> _idList;
        /// <summary>
        /// Picked file that has not been uploaded yet; it is cleared after upload in
        /// DispatchSaveRequest and when the selection changes.
        /// </summary>
        private Stream VideoStream;

        [Import]
        public IMediaUploader MediaUploader { get; set; }

        private readonly ILookupsDataService _dataService;
        private readonly DelegateCommand _assignVideoCommand;
        private readonly DelegateCommand _updateVideoCommand;
        private readonly DelegateCommand _removeVideoCommand;
        private readonly DelegateCommand _viewVideoCommand;
        /// <summary>
        /// Returned by GetSavePermission; set on navigation and overwritten by each command just
        /// before Save.
        /// </summary>
        private PermissionEnum _requiredPermisssion;
        /// <summary>
        /// Sent with the save request and read again in its callback to choose between going back
        /// and reloading.
        /// </summary>
        private ActionTypeEnum _actionType;
        private List<StockVideoDTO> _stockVideos;
        private StockVideoDTO _selectedVideo;
        /// <summary>
        /// Set by every property setter through ResetDirtyFlag and by Uploader in edit mode;
        /// cleared by ResetModel, by the reload callback and by InitViewData. Update needs it set,
        /// while Remove and View need it clear.
        /// </summary>
        private bool _isDirty;
        private bool _isViewOnly;
        /// <summary>
        /// Kept apart from Model.Name so a selection change can clear the picked file name without
        /// rebuilding the Model.
        /// </summary>
        private string _videoName;

        [ImportingConstructor]
        public StockVideoEditViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            // The can-execute predicates read _isDirty, SelectedVideo and Model, so code that
            // changes these calls RaiseCanExecuteChanged on the commands.
            _assignVideoCommand = new DelegateCommand(AssignVideo, CanAssign);
            _updateVideoCommand = new DelegateCommand(UpdateVideo, CanUpdate);
            _removeVideoCommand = new DelegateCommand(RemoveVideo, CanRemove);
            _viewVideoCommand = new DelegateCommand(ViewVideo, CanView);

            // Rules applied by Validate() in AssignVideo and UpdateVideo.
            Validator = new PackVideoValidator();
        }

        #region public commands
        public ICommand AssignVideoCommand
        {
            get { return _assignVideoCommand; }
        }

        public ICommand UpdateVideoCommand
        {
            get { return _updateVideoCommand; }
        }

        public ICommand RemoveVideoCommand
        {
            get { return _removeVideoCommand; }
        }

        public ICommand ViewVideoCommand
        {
            get { return _viewVideoCommand; }
        }
        #endregion

        #region public properties

        /// <summary>
        /// These setters write through to Model and mark the record dirty only when the value
        /// really changes.
        /// </summary>
        public bool IsDefault
        {
            get { return Model.IsDefault; }
            set
            {
                if (Model.IsDefault != value)
                {
                    Model.IsDefault = value;
                    ResetDirtyFlag();

                    RaisePropertyChanged(() => IsDefault);
                }
            }
        }

        public string VideoTitle
        {
            get { return Model.Title; }
            set
            {
                if (Model.Title != value)
                {
                    Model.Title = value;
                    ResetDirtyFlag();

                    RaisePropertyChanged(() => VideoTitle);
                }
            }
        }
        /// <summary>
        /// A file name and an external URL exclude each other: a non-empty value here clears
        /// ExternalUrl, and a non-empty ExternalUrl clears this. Clearing sets the other one to
        /// empty, and an empty value clears nothing, so the two setters do not loop.
        /// </summary>
        public string VideoName
        {
            get { return _videoName; }
            set
            {
                if (_videoName != value)
                {
                    _videoName = value;
                    Model.Name = value;
                    RaisePropertyChanged(() => VideoName);
                    if (!string.IsNullOrEmpty(Model.Name))
                    {
                        ExternalUrl = string.Empty;
                        RaisePropertyChanged(() => ExternalUrl);
                    }
                    ResetDirtyFlag();
                }
            }
        }

        public string ExternalUrl
        {
            get { return Model.ExternalUrl; }
            set
            {
                if (Model.ExternalUrl != value)
                {
                    Model.ExternalUrl = value;
                    RaisePropertyChanged(() => ExternalUrl);
                    if (!string.IsNullOrEmpty(Model.ExternalUrl))
                    {
                        VideoName = string.Empty;
                        RaisePropertyChanged(() => VideoName);
                    }
                    ResetDirtyFlag();
                }
            }
        }

        public string VideoNotes
        {
            get { return Model.Note; }
            set 
            {
                if (Model.Note != value)
                {
                    Model.Note = value;
                    ResetDirtyFlag();

                    RaisePropertyChanged(() => VideoNotes);
                }
            }
        }

        /// <summary>
        /// The setter does not store the value; after assignment the old selection stays until
        /// OnVideoSelectionChange applies the new one, possibly after a prompt.
        /// </summary>
        public StockVideoDTO SelectedVideo
        {
            get { return _selectedVideo; }
            set 
            {
                if (_selectedVideo != value)
                    OnVideoSelectionChange(value);
            }
        }

        public bool IsViewOnly
        {
            get
            {
                // True when navigation asked for view-only, or when editing while the user has
                // neither the remove nor the update permission.
                return _isViewOnly || (IsEditing && !AuthorizationService.HasPermission(PermissionEnum.PackImagesVideosRemove)
                    && !AuthorizationService.HasPermission(PermissionEnum.PackImagesVideosUpdate));
            }
        }
        public bool IsExternalAllowed
        {
            // Read from settings on every get.
            get { return SettingService.GetBooleanSetting(SettingEnum.VideoExternalSourceAllowed); }
        }
        public string BrowserBtnText
        {
            get { return (!IsEditing ? "Select" : "Replace"); }
        }
        #endregion

        #region private methods
        private void OnVideoSelectionChange(StockVideoDTO newSelectedVideo)
        {
            // If the user declines, the field keeps the old video and no change notification is
            // raised.
            if (_isDirty)
                RaiseConfirmInteractionRequest("Save", "Changes to the video have not been updated." + Environment.NewLine + "Do you wish to continue and lose the changes made?"
                    , confirmed =>
                    {
                        if (confirmed)
                            VideoSelectionChangeConfirmed(newSelectedVideo);
                    });
            else
            {
                VideoSelectionChangeConfirmed(newSelectedVideo);
            }
        }

        private void VideoSelectionChangeConfirmed(StockVideoDTO newSelectedVideo)
        {
            // Written to the field directly to avoid re-entering the setter; the pending name and
            // stream are dropped so a picked but unsaved file is not carried over to the new
            // video.
            _selectedVideo = newSelectedVideo;
            _videoName = string.Empty;
            VideoStream = null;
            RaisePropertyChanged(() => SelectedVideo);

            ResetModel();
        }

        /// <summary>
        /// Does nothing when there is no selection, leaving the current Model in place.
        /// </summary>
        private void ResetModel()
        {
            if (SelectedVideo != null)
            {
                Model = new VideoSaveDTO
                {
                    VideoId = SelectedVideo.Id,
                    LastUpdateDate = SelectedVideo.LastUpdateDate,
                    OriginalName = SelectedVideo.OriginalVideoName,
                    Name = SelectedVideo.VideoName,
                    ExternalUrl = SelectedVideo.ExternalUrl,
                };
                // These go through the setters, which mark the record dirty, so _isDirty is
                // cleared below once loading is done.
                VideoNotes = SelectedVideo.VideoNote;
                // An empty Title falls back to the original file name.
                VideoTitle = string.IsNullOrEmpty(SelectedVideo.Title) ? SelectedVideo.OriginalVideoName : SelectedVideo.Title;
                IsDefault = SelectedVideo.IsDefault;
                // The setters raise only when the value differs from the new Model's defaults, for
                // example IsDefault false, so these raises make sure the view refreshes anyway.
                RaisePropertyChanged(() => VideoNotes);
                RaisePropertyChanged(() => VideoTitle);
                RaisePropertyChanged(() => IsDefault);
                _isDirty = false;

                _updateVideoCommand.RaiseCanExecuteChanged();
                _viewVideoCommand.RaiseCanExecuteChanged();
                _removeVideoCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Despite its name it sets the dirty flag, then refreshes all four commands whose
        /// predicates depend on it.
        /// </summary>
        private void ResetDirtyFlag()
        {
            if (!_isDirty)
                _isDirty = true;
            _assignVideoCommand.RaiseCanExecuteChanged();
            _updateVideoCommand.RaiseCanExecuteChanged();
            _removeVideoCommand.RaiseCanExecuteChanged();
            _viewVideoCommand.RaiseCanExecuteChanged();
        }
        #endregion

        public List<StockVideoDTO> StockVideos
        {
            get { return _stockVideos; }
            set
            {
                if (_stockVideos != value)
                {
                    _stockVideos = value;
                    RaisePropertyChanged(() => StockVideos);
                }
            }
        }

        #region Assign Video command

        private bool CanAssign()
        {
            // Assigning needs either an uploaded file name or an external URL.
            return !string.IsNullOrEmpty(Model.Name) || !string.IsNullOrEmpty(Model.ExternalUrl);
        }

        private void AssignVideo()
        {
            // Guards against the command being invoked while its predicate is false.
            if (!CanAssign())
                throw new InvalidOperationException();

            var validationResult = Validate();
            // Every validation failure is joined one per line into a single error notification,
            // and nothing is saved.
            if (validationResult != null && validationResult.Errors != null && validationResult.Errors.Count() > 0)
            {
                var message = "Failed validation for the following reason(s):" + Environment.NewLine;
                foreach (var failure in validationResult.Errors)
                {
                    message += failure.ErrorMessage;
                    message += Environment.NewLine;
                }
                RaiseNotificationRequest("Error", message, () => { });
                return;
            }

            // Set just before Save so that GetSavePermission and DispatchSaveRequest see the
            // values for this command.
            _actionType = ActionTypeEnum.Add;
            _requiredPermisssion = PermissionEnum.PackImagesVideosAdd;

            Save();
        }
        #endregion

        #region Update Video command
        private bool CanUpdate()
        {
            // Update needs unsaved changes, the update permission and an existing video to update.
            return _isDirty && AuthorizationService.HasPermission(PermissionEnum.PackImagesVideosUpdate) && SelectedVideo != null;
        }

        private void UpdateVideo()
        {
            if (!CanUpdate())
                throw new InvalidOperationException();

            var validationResult = Validate();
            if (validationResult != null && validationResult.Errors != null && validationResult.Errors.Count() > 0)
            {
                var message = "Failed validation for the following reason(s):" + Environment.NewLine;
                foreach (var failure in validationResult.Errors)
                {
                    message += failure.ErrorMessage;
                    message += Environment.NewLine;
                }
                RaiseNotificationRequest("Error", message, () => { });
                return;
            }

            _actionType = ActionTypeEnum.Update;
            _requiredPermisssion = PermissionEnum.PackImagesVideosUpdate;

            Save();
        }
        #endregion

        #region Remove Video command
        private bool CanRemove()
        {
            // Removing is blocked while edits are pending, so unsaved changes are not silently
            // discarded by a delete.
            return AuthorizationService.HasPermission(PermissionEnum.PackImagesVideosRemove) && SelectedVideo != null && !_isDirty;
        }

        private void RemoveVideo()
        {
            if (!CanRemove())
                throw new InvalidOperationException();

            // Action and permission are set, and Save is called, only after the user confirms.
            RaiseConfirmInteractionRequest("Remove", "Are you sure you wish to remove the selected video?"
            , confirmed =>
            {
                if (confirmed)
                {
                    _actionType = ActionTypeEnum.Delete;
                    _requiredPermisssion = PermissionEnum.PackImagesVideosRemove;

                    Save();
                }
            });
        }
        #endregion

        #region View Video command

        private bool CanView()
        {
            // Viewing shows the stored video, so it is disabled while local edits differ from it.
            return SelectedVideo != null && !(_isDirty);
        }

        private void ViewVideo()
        {
            if (!CanView())
                throw new InvalidOperationException();
            try
            {
                // External videos open only while the external source setting is on.
                if (SelectedVideo.IsExternal && !SettingService.GetBooleanSetting(SettingEnum.VideoExternalSourceAllowed))
                {
                    RaiseNotificationRequest("External Media", " External media source is not allowed.");
                    return;
                }
                // The external URL is used when present, otherwise the stored video name; any
                // exception from opening is shown as a notification.
                DocumentHelper.OpenVideo(string.IsNullOrEmpty(SelectedVideo.ExternalUrl) ? SelectedVideo.VideoName : SelectedVideo.ExternalUrl, SelectedVideo.IsExternal, SelectedVideo.Title, SelectedVideo.VideoType);
            }
            catch (Exception ex)
            {
                RaiseNotificationRequest("No Associated Video", ex.Message);
            }

        }
        #endregion

        #region Getting pack videos

        /// <summary>
        /// Reloads the stock's videos in edit mode only; add mode has no list.
        /// </summary>
        private void GetStockVideos()
        {
            if (IsEditing)
            {
                DataService.DispatchRequest<SearchStockVideoRequest, StockVideoSearchResponse>(
                    new SearchStockVideoRequest { EntityFilter = new StockVideoFilterDTO { StockId = _idList.FirstOrDefault() } },
                    response =>
                    {
                        // Cleared before SelectedVideo is reassigned so the setter applies the
                        // selection without prompting.
                        _isDirty = false;
                        // Newest first by LastUpdateDate.
                        StockVideos = response.Entities.OrderByDescending(x => x.LastUpdateDate).ToList();

                        // Finds the previously selected video again by Id in the reloaded list; if
                        // it is gone, falls back to the default video, then to the first one.
                        if (SelectedVideo != null)
                            SelectedVideo = StockVideos.FirstOrDefault(x => x.Id == SelectedVideo.Id);

                        if (SelectedVideo == null)
                        {
                            SelectedVideo = StockVideos.FirstOrDefault(x => x.IsDefault);
                            if (SelectedVideo == null)
                                SelectedVideo = StockVideos.FirstOrDefault();
                        }

                        // An empty list leaves a blank Model for adding a new video.
                        if (SelectedVideo == null)
                            CreateDefaultModel();
                        else
                            ResetModel();

                    });
            }
        }
        #endregion

        protected override void CreateDefaultModel()
        {
            Model = new VideoSaveDTO();
        }


        /// <summary>
        /// Clears the local selection and flags after the base reset.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            _isDirty = false;
            _isViewOnly = false;
            _selectedVideo = null;
            _videoName = string.Empty;
        }

        protected override bool CanBrowse()
        {
            // Adding can always browse; editing needs a selected video to replace.
            return SelectedVideo != null || !IsEditing;
        }

        protected override void Browse()
        {
            base.Browse();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void DispatchSaveRequest(Action<VideoSaveDTO> onSaved)
        {
            // The whole id list goes with every save.
            Model.TrayIDList = _idList.ToList();
            //since we're saving we should send the video stream now.
            if (VideoStream != null && !string.IsNullOrEmpty(VideoName))
            {
                Model.OriginalName = Path.GetFileName(VideoName);
                Model.Name = MediaUploader.Upload(VideoStream, Model.OriginalName);
                VideoStream = null;
            }
            DataService.DispatchRequest<AddVideoToStockRequest, SaveVideoResponse>(
                new AddVideoToStockRequest { Entity = Model, Action = _actionType },
                response =>
                {
                    if (response.IsSuccess)
                    {
                        // After an add the view goes back; after an update or delete it stays,
                        // notifies, and reloads the list.
                        if (_actionType == ActionTypeEnum.Add)
                            GoBack();
                        else
                        {
                            switch (_actionType)
                            {
                                case ActionTypeEnum.Update:
                                    RaiseNotificationRequest("Saved", "Changes saved successfully.");
                                    break;
                                case ActionTypeEnum.Delete:
                                    RaiseNotificationRequest("Deleted", "Video deleted successfully.");
                                    break;
                            }
                            GetStockVideos();
                        }

                        // Published with a null payload after every successful save.
                        EventAggregator.GetEvent<CompositePresentationEvent<StockFullDTO>>().Publish(null);

                    }
                    else
                        RaiseNotificationRequest("Error", response.FailureReason);
                });
        }

        protected override PermissionEnum GetSavePermission()
        {
            return _requiredPermisssion;
        }

        protected override void OnNavigateToViewForAdding(IList<Guid> idList, Action callback)
        {
            // Add mode never shows the list, so only the ids, title, permission and filter are
            // set.
            IsEditing = false;
            _isViewOnly = false;
            _idList = idList;
            Title = "Add Stock Video";
            _requiredPermisssion = PermissionEnum.PackImagesVideosAdd;
            callback();

            ImageDocFilter = _documentFilter;
        }

        protected override void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
        {
            Title = "Stock Video Management";
            IsEditing = true;
            _idList = idList;
            _requiredPermisssion = PermissionEnum.PackImagesVideosUpdate;
            // GetStockVideos dispatches the request and returns, so the callback below can run
            // before the list arrives.
            GetStockVideos();
            callback();

            ImageDocFilter = _documentFilter;

            // Optional "IsViewOnly" navigation value; bool.Parse throws unless it reads as true or
            // false.
            string isViewOnlyValue = GetValueFromContext("IsViewOnly");
            if (!string.IsNullOrEmpty(isViewOnlyValue))
                _isViewOnly = bool.Parse(isViewOnlyValue);
            if (_isViewOnly)
            {
                Title = "View Stock Video";
            }
        }

        /// <summary>
        /// Files over the size limit are rejected with a notification and nothing is stored.
        /// Otherwise the stream is kept until save and the name goes through VideoName, which
        /// clears ExternalUrl.
        /// </summary>
        protected override void Uploader(string filename, Stream data, bool invalidfile = false)
        {
            if (ValidateFileSize(data))
            {

                VideoStream = data;
                VideoName = filename;
                if (IsEditing)
                {
                    // Set here as well because the VideoName setter marks the record dirty only
                    // when the name changes, and the same file may be picked again.
                    _isDirty = true;
                }
                RaisePropertyChanged(() => VideoName);
                _assignVideoCommand.RaiseCanExecuteChanged();
                _removeVideoCommand.RaiseCanExecuteChanged();
                _updateVideoCommand.RaiseCanExecuteChanged();
                _viewVideoCommand.RaiseCanExecuteChanged();
            }
        }

        private bool ValidateFileSize(Stream data)
        {
            bool valid = true;
            // A limit of zero or less turns the check off.
            decimal maxSize = base.SettingService.GetSystemSetting<decimal>(SystemSettingEnum.StockVideoMaximumFileSizeMB);
            // The limit is in MB, and a file whose length equals it is rejected: a limit of 50
            // gives 52,428,800 bytes.
            if (maxSize > 0 && maxSize * 1024 * 1024 <= data.Length)
            {
                valid = false;
                // Shown in MB, or in GB when above 1000 MB: 1,572,864,000 bytes is 1500 MB, which
                // is shown as 1.5GB.
                decimal size = (decimal)data.Length / 1048576m;
                var unit = "MB";
                if (size > 1000)
                {
                    size /= 1000;
                    unit = "GB";
                }
                var message = $"Video file size is {Math.Round(size, 2)}{unit}. Maximum file size allowed is {Math.Round(maxSize, 2)} MB";
                this.RaiseNotificationRequest("Large Video", message);
            }
            return valid;
        }
    }
}
