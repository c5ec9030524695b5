/*
 * Shows which database update scripts the server still has to run and tracks them as they finish.
 * Navigation resets all state and sends an initial check that fills the list. The start command
 * sends the same request with IsStart set, and its successful reply switches later requests to
 * background mode. While a successful reply still lists scripts, rows missing from it are marked
 * processed and a timer repeats the request; a reply with no scripts ends processing and shows a
 * completion notice that navigates back. Every request stops the timer first, and cancelling while
 * busy asks before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.Authorisation.ViewModels
{
    [Export(typeof(IDatabaseUpdateViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DatabaseUpdateViewModel : NavigationAwareViewModel, IDatabaseUpdateViewModel
    {
        /// <summary>
        /// Enabled only while _isProcessing is false, so the start button stays disabled from
        /// StartUpdate until completion or an error.
        /// </summary>
        private readonly DelegateCommand _startUpdateCommand;
        /// <summary>
        /// Created on the first start and then reused; each tick calls GetRequiredScriptsRequest,
        /// which stops the timer again before dispatching.
        /// </summary>
        private TimerInstance _scriptRefreshTimer;
        private LoginCredentialsDTO _credentials;

        private ObservableCollection<ScriptsToUpdate> _scriptsToUpdate;
        /// <summary>
        /// Passed as DispatchRequest's first argument; stays false until the reply to a start
        /// request succeeds.
        /// </summary>
        private bool _isBackgroundSearch;
        /// <summary>
        /// True only until the first successful reply after navigation, so just that request
        /// carries InitialCheck.
        /// </summary>
        private bool _initialSearch;
        /// <summary>
        /// Set by StartUpdate so the next request carries IsStart; cleared by a successful reply.
        /// </summary>
        private bool _startUpdates;
        private bool _isProcessing;

        [ImportingConstructor]
        public DatabaseUpdateViewModel()
        {
            _startUpdateCommand = new DelegateCommand(StartUpdate, CanStartUpdate);
        }

        public ICommand StartUpdateCommand { get { return _startUpdateCommand; } }

        public string Title => "Database Update Script Processing";

        public ObservableCollection<ScriptsToUpdate> ScriptsBeingUpdated
        {
            get { return _scriptsToUpdate; }
            set
            {
                if (_scriptsToUpdate != value)
                {
                    _scriptsToUpdate = value;
                    RaisePropertyChanged(() => ScriptsBeingUpdated);
                }
            }
        }

        private bool CanStartUpdate()
        {
            return !_isProcessing;
        }

        private void StartUpdate()
        {
            // Flags are set before dispatch so the request carries IsStart and the command
            // refreshes to disabled at once.
            _isProcessing = true;
            _startUpdates = true;
            _startUpdateCommand.RaiseCanExecuteChanged();

            GetRequiredScriptsRequest();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // All flags and the list are reset before the first request, so it goes out as a
            // foreground initial check.
            _credentials = GetDataFromRegionContext<LoginCredentialsDTO>();
            _scriptsToUpdate = new ObservableCollection<ScriptsToUpdate>();
            _isBackgroundSearch = false;
            _initialSearch = true;
            _startUpdates = false;
            _isProcessing = false;

            base.OnNavigatedToView(navigationContext, callback);

            GetRequiredScriptsRequest();
            _startUpdateCommand.RaiseCanExecuteChanged();
        }

        private void GetRequiredScriptsRequest()
        {
            // Stopping here keeps the timer from firing again while this request is pending; only
            // UpdateScripts or a declined cancel start it again.
            ScriptRefreshTimerStop();

            DataService.DispatchRequest<DatabaseUpdateLoginRequest, DatabaseUpdateSciptResponse>(_isBackgroundSearch, new DatabaseUpdateLoginRequest
            {
                Credentials = _credentials,
                IsStart = _startUpdates,
                InitialCheck = _initialSearch
            }, response =>
            {
                if (response.IsSuccess)
                {
                    if (_startUpdates)
                    {
                        // Only the reply to the start request turns on background mode, and the
                        // polls after it keep that mode.
                        _isBackgroundSearch = true;
                    }

                    _initialSearch = false;
                    _startUpdates = false;

                    UpdateScripts(response);
                }
                else
                {
                    // Scripts a failed reply still lists are refreshed before the error appears;
                    // a reply without scripts shows only the error.
                    if (response.ScriptsToProcess != null && response.ScriptsToProcess.Any())
                    {
                        UpdateScripts(response);
                    }

                    ShowErrorMessage(response.FailureReason);
                }
            });
        }

        private void UpdateScripts(DatabaseUpdateSciptResponse response)
        {
            // A null or empty list means nothing is left to run, and the update is treated as
            // finished.
            if (response.ScriptsToProcess != null && response.ScriptsToProcess.Any())
            {
                var scriptsToProcess = ConsolidateViewScripts(response.ScriptsToProcess);

                // Rows are never removed, only marked. Example: rows A, B, C and a reply listing
                // B, C mark A processed, while a reply listing nothing falls to the completion
                // branch instead.
                if (_scriptsToUpdate.Any())
                {
                    foreach (var script in ScriptsBeingUpdated.Where(s => !scriptsToProcess.Contains(s.ScriptName)).ToList())
                    {
                        script.Processed = true;
                    }
                    // Polling continues only on success. A failed reply that still lists scripts
                    // updates the marks but leaves the timer stopped.
                    if (response.IsSuccess)
                    {
                        ScriptRefreshTimerStart();
                    }
                }
                else
                {
                    // The first non-empty reply builds the rows, all unprocessed, without starting
                    // the timer, so the initial check does not poll.
                    ScriptsBeingUpdated = new ObservableCollection<ScriptsToUpdate>(scriptsToProcess.Select(s => new ScriptsToUpdate(s, false)));
                }
            }
            else
            {
                // Completion marks every row, clears _isProcessing and fills a blank message with
                // a default; the notification's callback navigates back.
                _isProcessing = false;

                foreach (var script in ScriptsBeingUpdated)
                {
                    script.Processed = true;
                }

                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = "Update completed";
                }

                RaiseNotificationRequest("Update Completed", response.Message, () => GoBack());
            }
        }

        private List<string> ConsolidateViewScripts(List<string> scriptsToProcess)
        {
            // Names containing the marker text are collapsed into one summary row. Example: s1,
            // a999999999999x, b999999999999y gives s1 and "2 Database Views To Update". If the
            // count later drops to 1, the new summary name differs, so the old summary row is
            // marked processed by the comparison in UpdateScripts.
            var result = scriptsToProcess.Where(x => !x.Contains("999999999999")).ToList();
            var rowViewCnt = scriptsToProcess.Where(x => x.Contains("999999999999")).Count();

            if (rowViewCnt > 0)
            {
                result.Add($"{rowViewCnt} Database Views To Update");
            }

            return result;
        }

        private void ShowErrorMessage(string message)
        {
            // Clearing _isProcessing re-enables the start command so the update can be retried
            // after the error.
            _isProcessing = false;
            _startUpdateCommand.RaiseCanExecuteChanged();
            RaiseNotificationRequest("Update Error", message);
        }

        protected override void OnCancelButtonSelected()
        {
            // The timer stays paused while the confirmation is open. Declining restarts it, and
            // confirming closes the screen with polling left stopped.
            ScriptRefreshTimerStop();

            if (_isProcessing)
            {
                var message = "Update processing currently in progress." + Environment.NewLine + Environment.NewLine +
                    "Closing the screen will not stop the update processing." + Environment.NewLine + Environment.NewLine +
                    "Do you want to close this screen?";

                RaiseConfirmInteractionRequest("Processing In Progress", message, confirmed =>
                {
                    if (confirmed)
                    {
                        base.OnCancelButtonSelected();
                    }
                    else
                    {
                        ScriptRefreshTimerStart();
                    }
                });

                return;
            }

            base.OnCancelButtonSelected();
        }

        private void ScriptRefreshTimerStart()
        {
            if (_scriptRefreshTimer == null)
            {
                // The interval argument is 2000, and the callback is the same request method, so
                // each tick sends one more poll.
                _scriptRefreshTimer = TimerService.Create(2000, GetRequiredScriptsRequest);
            }

            if ((_scriptRefreshTimer.IsRunning()) == false)
            {
                _scriptRefreshTimer.Start();
            }
        }

        private void ScriptRefreshTimerStop()
        {
            if (_scriptRefreshTimer != null)
            {
                _scriptRefreshTimer.Stop();
            }
        }

        /// <summary>
        /// One row of the list. Each setter raises a change notification only when the value
        /// actually changes, so bound rows update when Processed flips.
        /// </summary>
        public class ScriptsToUpdate : NotificationObject
        {
            private string _scriptName;
            private bool _processed;

            public ScriptsToUpdate(string scriptName, bool processed)
            {
                _scriptName = scriptName;
                _processed = processed;
            }

            public string ScriptName
            {
                get { return _scriptName; }
                set
                {
                    if (_scriptName != value)
                    {
                        _scriptName = value;
                        RaisePropertyChanged(() => ScriptName);
                    }
                }
            }

            public bool Processed
            {
                get { return _processed; }
                set
                {
                    if (_processed != value)
                    {
                        _processed = value;
                        RaisePropertyChanged(() => Processed);
                    }
                }
            }
        }
    }
}
