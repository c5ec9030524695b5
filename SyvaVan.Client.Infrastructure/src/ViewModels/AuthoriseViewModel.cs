using System;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// A screen that sends credentials (the model) and judges the response: login and operator
    /// scans. Save validates the credentials and dispatches them; an authorised response closes the
    /// screen before OnAuthorisationAccepted runs, any other leaves it open for another try.
    /// </summary>
    public abstract class AuthoriseViewModel<TCredentials, TResponse> : ViewModelWithModel<TCredentials>, IAuthoriseViewModel
        where TCredentials : class
        where TResponse : class
    {
        private readonly DelegateCommand _saveCommand;
        private string _title;

        protected AuthoriseViewModel()
        {
            _saveCommand = new DelegateCommand(Save);
        }

        public ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        public string Title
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

        /// <summary>
        /// The latest response to the credentials.
        /// </summary>
        protected TResponse Response { get; set; }

        /// <summary>
        /// Whether Response allows the user or operator in.
        /// </summary>
        protected abstract bool IsAuthorised { get; }

        /// <summary>
        /// Sets up the credentials model (and an empty response) for a new attempt.
        /// </summary>
        protected abstract void OnNavigateToView();

        /// <summary>
        /// Sends the credentials; onSaved receives the server's answer.
        /// </summary>
        protected abstract void DispatchSaveRequest(Action<TResponse> onSaved);

        protected abstract void OnAuthorisationAccepted();

        protected abstract void OnAuthorisationRejected();

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            OnNavigateToView();
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Invalid credentials only show their errors; valid ones are dispatched.
        /// </summary>
        protected void Save()
        {
            if (!IsValid)
            {
                IsErrorReportingDisabled = false;
                RaisePropertyChanged(string.Empty);
                return;
            }

            DispatchSaveRequest(response =>
            {
                Response = response;

                if (IsAuthorised)
                {
                    GoBack();
                    OnAuthorisationAccepted();
                }
                else
                {
                    OnAuthorisationRejected();
                }
            });
        }
    }
}
