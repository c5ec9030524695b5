/*
 * Backs a screen for attaching videos to one or more packs, identified by an id list passed in on
 * navigation, and for editing, removing or playing videos already attached. Adding edits a fresh
 * VideoSaveDTO; editing loads the first pack's videos, selects one and copies it into Model, which
 * the bound properties then change. Each property edit marks the view dirty and refreshes every
 * command's CanExecute; a dirty view blocks view and remove and asks before switching selection.
 * Assign, update and remove set an action type and permission, then call Save, whose
 * DispatchSaveRequest uploads any picked file before sending the request.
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
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface; the region attribute stops Prism keeping the instance
    /// alive once navigated away from, so each visit starts from InitViewData.
    /// </summary>
    [Export(typeof(IVideoAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class VideoEditViewModel : AddEditRecordListViewModel<VideoSaveDTO>, IVideoAddEditViewModel
    {
        /// <summary>
        /// File dialog filter in "description|patterns" form; it is assigned to ImageDocFilter on
        /// both add and edit navigation.
        /// </summary>
        const string _documentFilter = "Video Files(*.3gp;*.avi;*.mov;*.mp4;*.wmv;)|*.3gp;*.avi;*.mov;*.mp4;*.wmv;";

        private readonly ILookupsDataService _dataService;
        private readonly DelegateCommand _assignVideoCommand;
        private readonly DelegateCommand _updateVideoCommand;
        private readonly DelegateCommand _removeVideoCommand;
        private readonly DelegateCommand _viewVideoCommand;

        /// <summary>
        /// Set just before each Save so that GetSavePermission returns the permission matching the
        /// action being saved.
        /// </summary>
        private PermissionEnum _requiredPermisssion;
        /// <summary>
        /// Read by DispatchSaveRequest both in the request and in the response callback to choose
        /// between going back and reloading.
        /// </summary>
        private ActionTypeEnum _actionType;
        /// <summary>
        /// Pack ids received on navigation; only the first is used to look videos up, but all are
        /// sent as TrayIDList on save.
        /// </summary>
        private IList<Guid> _idList;
        private List<PackVideoDTO> _packVideos;
        private PackVideoDTO _selectedVideo;
        /// <summary>
        /// True when Model differs from the selected video; gates update, remove, view and the
        /// selection-change prompt.
        /// </summary>
        private bool _isDirty;
        private bool _isViewOnly;
        private string _videoName;
        /// <summary>
        /// Holds the picked file's data between Uploader and DispatchSaveRequest, where it is
        /// uploaded once and then dropped.
        /// </summary>
        private Stream VideoStream;
        
        [Import]
        public IMediaUploader MediaUploader { get; set; }

        [ImportingConstructor]
        public VideoEditViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            // Each command pairs an action with a predicate; CheckButtonSettings re-queries all
            // four after any change to the dirty flag, selection or model.
            _assignVideoCommand = new DelegateCommand(AssignVideo, CanAssign);
            _updateVideoCommand = new DelegateCommand(UpdateVideo, CanUpdate);
            _removeVideoCommand = new DelegateCommand(RemoveVideo, CanRemove);
            _viewVideoCommand = new DelegateCommand(ViewVideo, CanView);
            Validator = new PackVideoValidator();            
        }

        #region Properties

        public ICommand AssignVideoCommand { get { return _assignVideoCommand; } }

        public ICommand UpdateVideoCommand { get { return _updateVideoCommand; } }

        public ICommand RemoveVideoCommand { get { return _removeVideoCommand; } }

        public ICommand ViewVideoCommand { get { return _viewVideoCommand; } }

        /// <summary>
        /// Every model-bound setter below writes through to Model only when the value changes, then
        /// marks the view dirty, so rebinding an equal value leaves update disabled.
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
        /// Kept in its own field as well as Model.Name so the view shows the picked file path while
        /// Model.Name may later be replaced by the uploaded name.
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
                    // A local file and an external URL are exclusive: choosing a file clears the
                    // URL, and the ExternalUrl setter clears the file name the same way. The
                    // cross-call ends quickly because setting an empty value does not clear back.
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

        public PackVideoDTO SelectedVideo
        {
            get { return _selectedVideo; }
            set
            {
                if (_selectedVideo != value)
                {
                    OnVideoSelectionChange(value);
                }
            }
        }

        /// <summary>
        /// Read-only when navigation asked for it, or when editing without either update or delete
        /// permission; holding one of the two is enough to edit.
        /// </summary>
        public bool IsViewOnly
        {
            get
            {
                return
                    _isViewOnly ||
                    (IsEditing && !AuthorizationService.HasPermission(PermissionEnum.DeleteItemVideo) &&
                     !AuthorizationService.HasPermission(PermissionEnum.UpdateItemVideo));
            }
        }

        /// <summary>
        /// Cast to ISettingsReader to read the boolean setting that permits URL videos; ViewVideo
        /// checks the same setting before opening an external video.
        /// </summary>
        public bool IsExternalAllowed
        {
            get { return ((ISettingsReader) SettingService).GetBooleanSetting(SettingEnum.VideoUrlAllowed); }
        }
        #endregion

        #region Implementation

        #region Selection Change

        /// <summary>
        /// Switching away from unsaved changes needs confirmation; declining leaves both the
        /// selection and the edits as they were.
        /// </summary>
        private void OnVideoSelectionChange(PackVideoDTO newSelectedVideo)
        {
            if (_isDirty)
            {
                RaiseConfirmInteractionRequest("Save",
                                               "Changes to the video have not been updated." + Environment.NewLine +
                                               "Do you wish to continue and lose the changes made?",
                                               Confirmed =>
                                                   {
                                                       if (Confirmed)
                                                           VideoSelectionChangeConfirmed(newSelectedVideo);
                                                   });
            }
            else
                VideoSelectionChangeConfirmed(newSelectedVideo);
        }

        /// <summary>
        /// Browsing in edit mode replaces the selected video's file, otherwise it picks the file
        /// for a new one.
        /// </summary>
        public string BrowserBtnText
        {
            get { return IsEditing ? "Replace" : "Select"; }
        }

        /// <summary>
        /// Clears any picked file before ResetModel so a file chosen for the previous video is not
        /// saved against the new one.
        /// </summary>
        private void VideoSelectionChangeConfirmed(PackVideoDTO newSelectedVideo)
        {
            _selectedVideo = newSelectedVideo;
            _videoName = string.Empty;
            VideoStream = null;
            RaisePropertyChanged(() => SelectedVideo);
            ResetModel();
        }

        #endregion

        #region Setters

        /// <summary>
        /// Rebuilds Model from the selected video. The title falls back to the original file name
        /// when empty, e.g. a video with no title uploaded as "demo.mp4" shows "demo.mp4". Nothing
        /// happens while no video is selected.
        /// </summary>
        private void ResetModel()
        {
            if (SelectedVideo != null)
            {
                if (SelectedVideo != null)
                {
                    Model = new VideoSaveDTO
                    {
                        VideoId = SelectedVideo.Id,
                        LastUpdateDate = SelectedVideo.LastUpdateDate,
                        OriginalName = SelectedVideo.OriginalVideoName,
                        Name = SelectedVideo.VideoName,
                        ExternalUrl = SelectedVideo.ExternalUrl
                    };
                    // Assigned through the property setters, which mark the view dirty; the flag
                    // is cleared again just below, so this order must stay.
                    VideoNotes = SelectedVideo.VideoNote;
                    VideoTitle =
                        string.IsNullOrEmpty(SelectedVideo.Title) ? SelectedVideo.OriginalVideoName : SelectedVideo.Title;
                    IsDefault = SelectedVideo.IsDefault;
                }
                else
                    CreateDefaultModel();

                RaisePropertyChanged(() => VideoNotes);
                RaisePropertyChanged(() => VideoTitle);
                RaisePropertyChanged(() => IsDefault);

                _isDirty = false;
                CheckButtonSettings();
            }
        }

        /// <summary>
        /// Despite the name, this marks the view dirty; it is called from every edited property,
        /// then refreshes command states.
        /// </summary>
        private void ResetDirtyFlag()
        {
            if(!_isDirty)
                _isDirty = true;
            CheckButtonSettings();
        }

        #endregion

        #region Pack video

        public List<PackVideoDTO> PackVideos
        {
            get { return _packVideos; }
            set
            {
                if (_packVideos != value)
                {
                    _packVideos = value;
                    RaisePropertyChanged(() => PackVideos);
                }
            }
        }

        #endregion
        #region Assign

        /// <summary>
        /// Assigning needs either a chosen file or an external URL; both are empty on a fresh
        /// model.
        /// </summary>
        private bool CanAssign()
        {
            return !string.IsNullOrEmpty(Model.Name) || !string.IsNullOrEmpty(Model.ExternalUrl);
        }

        private void AssignVideo()
        {
            if (!CanAssign())
                throw (new InvalidOperationException());

            // Validation uses the PackVideoValidator set in the constructor; all error messages
            // are joined into one notification and nothing is saved.
            var result = Validate();
            if (result != null && result.Errors != null && result.Errors.Count() > 0)
            {
                var errorText = "Failed validation for the following reason(s):" + Environment.NewLine;
                foreach (var error in result.Errors)
                {
                    errorText += error.ErrorMessage;
                    errorText += Environment.NewLine;
                }

                RaiseNotificationRequest("Error", errorText, () => { });
                return;
            }

            _actionType = ActionTypeEnum.Add;
            _requiredPermisssion = PermissionEnum.AddItemVideo;
            Save();
        }

        #endregion

        #region Update

        private bool CanUpdate()
        {
            // Update needs unsaved changes, update permission and a selected video.
            return _isDirty && AuthorizationService.HasPermission(PermissionEnum.UpdateItemVideo) && SelectedVideo != null;
        }

        private void UpdateVideo()
        {
            if (!CanUpdate())
                throw (new InvalidOperationException());


            var result = Validate();
            if (result != null && result.Errors != null && result.Errors.Count() > 0)
            {
                var errorText = "Failed validation for the following reason(s):" + Environment.NewLine;
                foreach (var error in result.Errors)
                {
                    errorText += error.ErrorMessage;
                    errorText += Environment.NewLine;
                }

                RaiseNotificationRequest("Error", errorText, () => { });
                return;
            }

            _actionType = ActionTypeEnum.Update;
            _requiredPermisssion = PermissionEnum.UpdateItemVideo;
            Save();
        }

        #endregion

        #region Remove

        private bool CanRemove()
        {
            // Removal is refused while there are unsaved edits, so the confirmed delete sends the
            // model as loaded from the selection.
            return AuthorizationService.HasPermission(PermissionEnum.DeleteItemVideo) && SelectedVideo != null && !_isDirty;
        }

        private void RemoveVideo()
        {
            if (!CanRemove())
                throw (new InvalidOperationException());

            // Action and permission are set only after confirmation, so cancelling leaves the
            // previous values in place.
            RaiseConfirmInteractionRequest("Remove",
                                           "Are you sure you wish to remove the selected video?",
                                           Confirmed =>
                                               {
                                                   if (Confirmed)
                                                   {
                                                       _actionType = ActionTypeEnum.Delete;
                                                       _requiredPermisssion = PermissionEnum.DeleteItemVideo;
                                                       Save();
                                                   }
                                               });
        }

        #endregion

        #region View

        private bool CanView()
        {
            // Playing needs a saved selection; with pending edits the stored video and the fields
            // on screen could differ.
            return SelectedVideo != null && !_isDirty;
        }

        private void ViewVideo()
        {
            if (!CanView())
                throw (new InvalidOperationException());

            try
            {
                // External videos are refused when the URL setting is off; otherwise the URL is
                // opened if present, else the stored video name.
                if (SelectedVideo.IsExternal && !((ISettingsReader) SettingService).GetBooleanSetting(SettingEnum.VideoUrlAllowed))
                    RaiseNotificationRequest("External Media", " External media source is not allowed.");
                else
                    DocumentHelper.OpenVideo(
                        string.IsNullOrEmpty(SelectedVideo.ExternalUrl)
                            ? SelectedVideo.VideoName
                            : SelectedVideo.ExternalUrl,
                        SelectedVideo.IsExternal, SelectedVideo.Title, SelectedVideo.VideoType);
            }
            catch (Exception ex)
            {
                // Any failure while opening is reported as a notification rather than thrown to
                // the caller.
                RaiseNotificationRequest("No Associated Video", ex.Message);
            }
        }

        #endregion

        #region Data Queries

        /// <summary>
        /// Loads the videos of the first pack id; in add mode nothing is loaded.
        /// </summary>
        private void GetPackVideos()
        {
            if (IsEditing)
            {
                DataService.DispatchRequest(new SearchPackVideoRequest
                                                 {
                                                     EntityFilter =
                                                         new PackVideoFilterDTO
                                                             {
                                                                 PackId = _idList.FirstOrDefault()
                                                             }
                                                 },
                                             (PackVideoSearchResponse response) =>
                                                 {
                                                     // Must be false before SelectedVideo is assigned
                                                     // below, or the setter would raise the
                                                     // unsaved-changes prompt during a reload.
                                                     _isDirty = false; // must be reset before any more checks                                                

                                                     // Newest first by LastUpdateDate, so with no default
                                                     // video the most recently updated one is picked.
                                                     PackVideos =
                                                         response.Entities.
                                                             OrderByDescending(x => x.LastUpdateDate).ToList();
                                                     // After a save the same video is reselected by Id
                                                     // from the fresh list; if it was deleted the lookup
                                                     // gives null and the default, then the first, is
                                                     // chosen.
                                                     if (SelectedVideo != null)
                                                     {
                                                         SelectedVideo =
                                                             PackVideos.
                                                                 FirstOrDefault(x => x.Id == SelectedVideo.Id);
                                                     }
                                                     if (SelectedVideo == null)
                                                     {
                                                         SelectedVideo = PackVideos.FirstOrDefault(x => x.IsDefault);
                                                         if (SelectedVideo == null)
                                                             SelectedVideo = PackVideos.FirstOrDefault();
                                                     }
                                                     // An empty list leaves a blank model so the screen
                                                     // can still be used.
                                                     if (SelectedVideo == null)
                                                         CreateDefaultModel();
                                                     else
                                                         ResetModel();
                                                 });
            }
        }

        #endregion

        #region Override Implementation

        private void CheckButtonSettings()
        {
            _assignVideoCommand.RaiseCanExecuteChanged();
            _updateVideoCommand.RaiseCanExecuteChanged();
            _removeVideoCommand.RaiseCanExecuteChanged();
            _viewVideoCommand.RaiseCanExecuteChanged();
            BrowseCommandCanExecuteChanged();
        }

        /// <summary>
        /// In edit mode a file can only be browsed for when there is a selected video for it to
        /// replace.
        /// </summary>
        protected override bool CanBrowse()
        {
            if (IsEditing && SelectedVideo == null)
                return false;
            return base.CanBrowse();
        }

        #endregion

        protected override void CreateDefaultModel()
        {
            Model = new VideoSaveDTO();
        }

        /// <summary>
        /// Clears the selection and dirty state directly through the fields, avoiding the setters
        /// and their prompt.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            _isDirty = false;
            _isViewOnly = false;
            _selectedVideo = null;
            _videoName = string.Empty;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            CheckButtonSettings();
        }

        /// <summary>
        /// The TrayIDList copy ties the saved video to every pack id received on navigation.
        /// </summary>
        protected override void DispatchSaveRequest(Action<VideoSaveDTO> onSaved)
        {
            Model.TrayIDList = _idList.ToList();

            // A picked file is uploaded before the request, and Model.Name becomes the name
            // returned by MediaUploader while OriginalName keeps the file's own name. Clearing the
            // stream stops a second save from uploading it again.
            if (VideoStream != null && !string.IsNullOrEmpty(VideoName))
            {
                Model.OriginalName = Path.GetFileName(VideoName);
                Model.Name = MediaUploader.Upload(VideoStream, Model.OriginalName);
                VideoStream = null;
            }

            DataService.DispatchRequest(new AddVideoToTrayRequest { Entity = Model, Action = _actionType },
               (SaveVideoResponse response) =>
               {
                   if (response.IsSuccess)
                   {
                       // A new video closes the screen; an update or delete shows a message and
                       // reloads the list so the selection and model match the stored data.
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
                           GetPackVideos();
                       }
                       // A null PackFullDTO is published after every successful save so
                       // subscribers of that event are notified whatever the action.
                       EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                   }
                   else
                       RaiseNotificationRequest("Error", response.FailureReason);
               });
        }
        
        protected override PermissionEnum GetSavePermission()
        {
            return _requiredPermisssion;
        }

        /// <summary>
        /// Add mode starts with no selection and no load, so Model is whatever the base set up
        /// until a file or URL is given.
        /// </summary>
        protected override void OnNavigateToViewForAdding(IList<Guid> idList, Action callback)
        {
            IsEditing = false;
            _isViewOnly = false;
            _idList = idList;
            Title = "Add Item Video";
            _requiredPermisssion = PermissionEnum.AddItemVideo;
            callback.Invoke();
            ImageDocFilter = _documentFilter;
        }

        protected override void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
        {
            Title = "Item Video Management";
            IsEditing = true;
            _idList = idList;
            _requiredPermisssion = PermissionEnum.UpdateItemVideo;
            // The load runs asynchronously and its callback sets the selection; it is started
            // before the navigation callback is invoked.
            GetPackVideos();
            callback.Invoke();
            ImageDocFilter = _documentFilter;

            // Optional "IsViewOnly" navigation value; bool.Parse throws on text other than true or
            // false, and a missing value keeps the flag from InitViewData.
            var newsearchString = GetValueFromContext("IsViewOnly");
            if (!string.IsNullOrEmpty(newsearchString))
                _isViewOnly = bool.Parse(newsearchString);

            if (_isViewOnly)
                Title = "View Item Video";
        }

        /// <summary>
        /// Called with a picked file; an oversized file is rejected with a notification and leaves
        /// the earlier choice in place.
        /// </summary>
        protected override void Uploader(string filename, Stream data, bool invalidfile = false)
        {
            if (ValidateFileSize(data))
            {
                VideoStream = data;
                // The VideoName setter also clears any external URL and marks the view dirty.
                VideoName = filename;

                if (IsEditing)
                {
                    _isDirty = true;
                }

                RaisePropertyChanged(() => VideoName);
                CheckButtonSettings();
            }
        }

        private bool ValidateFileSize(Stream data)
        {
            var bContinue = true;
            // The setting is multiplied by 1024*1024 below, so its value acts as megabytes; zero
            // or a negative value turns the check off.
            var maxSize = SettingService.GetSystemSetting<decimal>(SystemSettingEnum.MaximunFileSizeAllowed); //bytes
            if (maxSize > 0)
            {
                var fileSize = data.Length; // bytes                    
                // Files of exactly the limit are rejected too. With a limit of 50, the bound is
                // 52,428,800 bytes; a 62,914,560 byte file fails and is shown as 60MB.
                if (maxSize*1024*1024 <= fileSize)
                {
                    bContinue = false;
                    var displaySize = fileSize / (1024M * 1024M);
                    var unit = "MB";
                    // Sizes over 1000 MB are divided by 1000 for display, e.g. 1500 MB is shown as
                    // 1.5GB.
                    if (displaySize > 1000M)
                    {
                        displaySize = displaySize / 1000;
                        unit = "GB";
                    }
                    var errMsg = string.Format("Video file size is {0}{1}. Maximum file size allowed is {2} MB",
                        Math.Round(displaySize, 2), unit, Math.Round(maxSize, 2));
                    RaiseNotificationRequest("Large Video", errMsg);
                }
            }
            return bContinue;
        }
    }
        #endregion

}
