using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// A screen that edits and saves one transfer object. Each navigation starts from
    /// CreateDefaultModel. Save validates the model, checks the screen may save, hands long jobs to
    /// a background process, checks the save permission (asking for an operator scan when the
    /// logged-in operator lacks it), then calls DispatchSaveRequest; OnSaved takes the saved entity,
    /// goes back when asked to and publishes the entity to the screens that wait for it.
    /// </summary>
    public abstract class EditableViewModel<TDto> : ViewModelWithModel<TDto>, IEditableViewModel<TDto>
        where TDto : TransferObject, new()
    {
        private readonly DelegateCommand _saveCommand;
        private readonly DelegateCommand _browseCommand;
        private string _title;

        protected EditableViewModel()
        {
            _saveCommand = new DelegateCommand(Save, CanSave);
            _browseCommand = new DelegateCommand(Browse, CanBrowse);
            IsGoBackOnSave = true;
            PropertyChanged += OnViewModelPropertyChanged;
        }

        #region Title and commands

        public virtual string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged(() => Title);
                }
            }
        }

        public DelegateCommand SaveCommand
        {
            get { return _saveCommand; }
        }

        ICommand IEditableViewModel<TDto>.SaveCommand
        {
            get { return _saveCommand; }
        }

        /// <summary>
        /// Picks a file, filtered by ImageDocFilter, and hands it to Uploader.
        /// </summary>
        public ICommand BrowseCommand
        {
            get { return _browseCommand; }
        }

        protected virtual void SaveCommandCanExecuteChanged()
        {
            _saveCommand.RaiseCanExecuteChanged();
        }

        protected void BrowseCommandCanExecuteChanged()
        {
            _browseCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Creates the default model, lets the screen load or prepare its model, then carries on
        /// with InitViewData and the callback.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            CreateDefaultModel();
            LoadModel(navigationContext, () => base.OnNavigatedToView(navigationContext, callback));
        }

        /// <summary>
        /// Between the default model and InitViewData; the add/edit screens decide here whether a
        /// record is added or loaded for editing.
        /// </summary>
        internal virtual void LoadModel(NavigationContext navigationContext, Action continueNavigation)
        {
            continueNavigation();
        }

        /// <summary>
        /// Sets Model to a new, empty object.
        /// </summary>
        protected virtual void CreateDefaultModel()
        {
            Model = new TDto();
        }

        /// <summary>
        /// Drops the record being edited: Model becomes a new, empty TDto.
        /// </summary>
        protected void ClearExistingModel()
        {
            Model = new TDto();
        }

        /// <summary>
        /// Runs on every property change of the view model: the save command is queried again,
        /// since CanSave reads the view model's state.
        /// </summary>
        protected virtual void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            SaveCommandCanExecuteChanged();
        }

        #endregion

        #region Save

        public virtual bool CanSave()
        {
            return Model != null && IsValid;
        }

        /// <summary>
        /// Saves and goes back once saved.
        /// </summary>
        public virtual void Save()
        {
            Save(true);
        }

        /// <summary>
        /// Saves; goBackAfterSave false keeps the screen open after the save.
        /// </summary>
        protected void Save(bool goBackAfterSave)
        {
            if (!IsValid)
            {
                // The errors are shown instead of saving.
                IsErrorReportingDisabled = false;
                RaisePropertyChanged(string.Empty);
                return;
            }

            if (!IsItemAllowedToSave())
            {
                return;
            }

            IsGoBackOnSave = goBackAfterSave;

            if (IsBackgroundProcess())
            {
                ConfirmBackgroundProcess();
                return;
            }

            PermissionEnum permission;
            try
            {
                permission = GetSavePermission();
            }
            catch (NotSupportedException)
            {
                // A screen without a single save permission decides save access in CanSave alone.
                if (CanSave())
                {
                    DispatchSaveRequest(OnSaved);
                }

                return;
            }

            if (permission == PermissionEnum.NotSet || permission == PermissionEnum.None || permission == PermissionEnum.NoneRequired || AuthorizationService.HasPermission(permission))
            {
                DispatchSaveRequest(OnSaved);
            }
            else
            {
                AuthorizationService.RaiseOperatorScanRequest(new OperatorRequirements
                {
                    PermissionsRequired = new[] { permission },
                    Callback = authorised =>
                    {
                        if (authorised)
                        {
                            DispatchSaveRequest(OnSaved);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Whether the save under way goes back once saved (see Save(bool)).
        /// </summary>
        protected bool IsGoBackOnSave { get; private set; }

        /// <summary>
        /// A last check of the screen's own before saving; false stops the save.
        /// </summary>
        protected virtual bool IsItemAllowedToSave()
        {
            return true;
        }

        /// <summary>
        /// The permission an operator needs to save; none by default.
        /// </summary>
        protected virtual PermissionEnum GetSavePermission()
        {
            return PermissionEnum.NoneRequired;
        }

        /// <summary>
        /// Sends the model to the server and passes the saved entity to onSaved. By default nothing
        /// is sent and the model itself counts as saved.
        /// </summary>
        protected virtual void DispatchSaveRequest(Action<TDto> onSaved)
        {
            onSaved(Model);
        }

        /// <summary>
        /// The saved entity becomes the model, the screen goes back unless the save asked to stay,
        /// and the entity is published to its subscribers.
        /// </summary>
        protected virtual void OnSaved(TDto entity)
        {
            if (entity != null)
            {
                Model = entity;
            }

            if (IsGoBackOnSave)
            {
                GoBack();
            }

            EventAggregator.GetEvent<CompositePresentationEvent<TDto>>().Publish(entity);
        }

        #endregion

        #region Background process

        /// <summary>
        /// The number of records a bulk save changes.
        /// </summary>
        protected int QuantityToUpdate { get; set; }

        protected BackgroundProcessEnum BackgroundProcess { get; set; }

        /// <summary>
        /// True when the save is to run as a background process (ConfirmBackgroundProcess then
        /// starts it) rather than through DispatchSaveRequest.
        /// </summary>
        protected virtual bool IsBackgroundProcess()
        {
            return false;
        }

        protected virtual void ConfirmBackgroundProcess()
        {
        }

        /// <summary>
        /// Listens for the background process this screen starts next: once it is created,
        /// BackgroundProcessSaveUpdate sends the work with its id; once it has finished,
        /// AfterBackgroundProcessingCompleted runs.
        /// </summary>
        protected void SubscribeToBackgroundProcess()
        {
            EventAggregator.GetEvent<BackgroundProcessStartedEvent>().Subscribe(OnBackgroundProcessStarted);
            EventAggregator.GetEvent<BackgroundProcessCompletedEvent>().Subscribe(OnBackgroundProcessCompleted);
        }

        private void OnBackgroundProcessStarted(Guid backgroundProcessId)
        {
            BackgroundProcessSaveUpdate(backgroundProcessId);
        }

        private void OnBackgroundProcessCompleted(Guid backgroundProcessId)
        {
            EventAggregator.GetEvent<BackgroundProcessCompletedEvent>().Unsubscribe(OnBackgroundProcessCompleted);
            AfterBackgroundProcessingCompleted();
        }

        /// <summary>
        /// Sends the save work tagged with the background process id.
        /// </summary>
        protected virtual void BackgroundProcessSaveUpdate(Guid backgroundProcessId)
        {
            EventAggregator.GetEvent<BackgroundProcessStartedEvent>().Unsubscribe(OnBackgroundProcessStarted);
        }

        protected virtual void AfterBackgroundProcessingCompleted()
        {
        }

        #endregion

        #region Files

        /// <summary>
        /// The file dialog filter, e.g. "Image Files(*.Jpg;*.Png)|*.Jpg;*.Png".
        /// </summary>
        protected virtual string ImageDocFilter { get; set; }

        protected virtual bool CanBrowse()
        {
            return true;
        }

        protected virtual void Browse()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = ImageDocFilter ?? string.Empty };
            if (dialog.ShowDialog() == true)
            {
                using (var stream = File.OpenRead(dialog.FileName))
                {
                    Uploader(dialog.FileName, stream);
                }
            }
        }

        /// <summary>
        /// Receives the chosen file's path and an open stream of its content.
        /// </summary>
        protected virtual void Uploader(string fileName, Stream data, bool invalidfile = false)
        {
        }

        #endregion
    }
}
