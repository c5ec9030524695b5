/*
 * Lists theatre product types from a search and lets the user pick one with the select commands or
 * with a single digit or letter key matched against each result's KeyboardShortcut. A pick
 * publishes the chosen TheatreProductTypeHeaderDTO through the event aggregator and goes back;
 * cancel publishes null instead. Keyboard picks are gated by _acceptKeyboardInput. The gate is
 * cleared on activation, at the start of each search and once a key is acted on. It is set again
 * by a timer after results arrive, on navigating back, or when a key matches nothing.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows.Threading;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Theatre.ViewModels;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using System.Windows.Threading;

using MessageBox = System.Windows.MessageBox;


namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(ITheatreProductTypeSelectionViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class TheatreProductTypeSelectionViewModel :
        SearchResultsViewModel<TheatreProductTypeFilterDTO, TheatreProductTypeHeaderDTO>,
        ITheatreProductTypeSelectionViewModel
    {
        #region Private Fields

        DelegateCommand _selectCommand;
        DelegateCommand _gridSelectCommand;
        /// <summary>
        /// Character of the last shortcut key, compared with KeyboardShortcut in
        /// OnShortcutKeySelected.
        /// </summary>
        char _shortcutKeySelected;
        private bool _isGridFocused;
        /// <summary>
        /// Gate for SetKeyboard; while it is false every key is ignored.
        /// </summary>
        private bool _acceptKeyboardInput = false;
        /// <summary>
        /// Created on the first search response and reused by later searches.
        /// </summary>
        private TimerInstance _delayTimer;


        #endregion

        #region Constructor

        [ImportingConstructor]
        public TheatreProductTypeSelectionViewModel()
        {
            _selectCommand = new DelegateCommand(OnProductTypeSelected, CanProductTypeSelected);
            // No CanExecute here, so the grid command can fire with nothing selected and
            // OnProductTypeSelected will then do nothing.
            _gridSelectCommand = new DelegateCommand(OnProductTypeSelected);
        }

        #endregion

        #region Public Properties

        public override string Title
        {
            get
            {
                return "Theatre Product Type Selection";
            }
        }

        public ICommand SelectCommand
        {
            get { return _selectCommand; }
        }

        public ICommand GridSelectCommand
        {
            get { return _gridSelectCommand; }
        }

        public bool IsGridFocused
        {
            get { return _isGridFocused; }
            set
            {
                _isGridFocused = value;
                RaisePropertyChanged(() => IsGridFocused);
            }
        }

        #endregion

        #region Protected / Private Methods

        /// <summary>
        /// Backs SelectCommand's CanExecute and also guards OnProductTypeSelected, since the grid
        /// command has no CanExecute.
        /// </summary>
        private bool CanProductTypeSelected()
        {
            return (SelectedResult != null);
        }

        private void OnProductTypeSelected()
        {
            if (!CanProductTypeSelected())
            {
                return;
            }

            // Publish the event
            EventAggregator.GetEvent<CompositePresentationEvent<TheatreProductTypeHeaderDTO>>().Publish(SelectedResult);

            GoBack();
        }

        /// <summary>
        /// Maps a key to a shortcut character: D1–D9 and NumPad1–NumPad9 give '1'–'9', and A–Z give
        /// the uppercase letter. Other keys, including D0 and NumPad0, are ignored and leave the
        /// gate open.
        /// </summary>
        public void SetKeyboard(KeyEventArgs keyPressed)
        {
            if (!_acceptKeyboardInput)
                return;

            bool keepGoing = true;
            switch (keyPressed.Key)
            {
                case Key.D1:
                case Key.NumPad1:
                    _shortcutKeySelected = '1';
                    break;
                case Key.D2:
                case Key.NumPad2:
                    _shortcutKeySelected = '2';
                    break;
                case Key.D3:
                case Key.NumPad3:
                    _shortcutKeySelected = '3';
                    break;
                case Key.D4:
                case Key.NumPad4:
                    _shortcutKeySelected = '4';
                    break;
                case Key.D5:
                case Key.NumPad5:
                    _shortcutKeySelected = '5';
                    break;
                case Key.D6:
                case Key.NumPad6:
                    _shortcutKeySelected = '6';
                    break;
                case Key.D7:
                case Key.NumPad7:
                    _shortcutKeySelected = '7';
                    break;
                case Key.D8:
                case Key.NumPad8:
                    _shortcutKeySelected = '8';
                    break;
                case Key.D9:
                case Key.NumPad9:
                    _shortcutKeySelected = '9';
                    break;
                case Key.A:
                case Key.B:
                case Key.C:
                case Key.D:
                case Key.E:
                case Key.F:
                case Key.G:
                case Key.H:
                case Key.I:
                case Key.J:
                case Key.K:
                case Key.L:
                case Key.M:
                case Key.N:
                case Key.O:
                case Key.P:
                case Key.Q:
                case Key.R:
                case Key.S:
                case Key.T:
                case Key.U:
                case Key.V:
                case Key.W:
                case Key.X:
                case Key.Y:
                case Key.Z:
                    //Converting "Key" to "char" example - Key.A   -> char
                    _shortcutKeySelected = char.Parse(keyPressed.Key.ToString());
                    break;
                default:
                    keepGoing = false;
                    break;
            }

            if (keepGoing)
            {
                // Closes the gate before matching so repeated keys cannot trigger a second
                // selection; OnShortcutKeySelected reopens it only when nothing matches.
                _acceptKeyboardInput = false;
                OnShortcutKeySelected();
            }
        }

        private void OnShortcutKeySelected()
        {
            bool didFind = false;
            // Scans in Results order, so if two items share a shortcut the first one is selected.
            foreach (TheatreProductTypeHeaderDTO item in Results)
            {
                if (item.KeyboardShortcut == _shortcutKeySelected)
                {
                    SelectedResult = item;
                    didFind = true;
                    break;
                }
            }

            if (didFind)
            {
                // A match selects that item and then runs the same path as the select commands.
                OnProductTypeSelected();
            }

            else
            {
                _acceptKeyboardInput = true;
            }
        }

        protected override void OnViewActivated()
        {
            // Keys stay ignored after activation until the post-search timer or a back navigation
            // reopens the gate.
            _acceptKeyboardInput = false;
            base.OnViewActivated();
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            // Cleared so an earlier selection does not carry over.
            SelectedResult = null;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            // Returning to this view reopens keyboard input at once, without the timer delay used
            // after a search.
            IsGridFocused = true;
            _acceptKeyboardInput = true;
        }

        protected override void OnCancelButtonSelected()
        {
            // Publishes null after the base cancel handling, so subscribers can tell a cancel from
            // a pick.
            base.OnCancelButtonSelected();

            // Publish the event
            EventAggregator.GetEvent<CompositePresentationEvent<TheatreProductTypeHeaderDTO>>().Publish(null);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<TheatreProductTypeHeaderDTO>> callback)
        {
            // Every search excludes inactive product types, whatever the filter held, and closes
            // the keyboard gate until results have arrived and the timer has fired.
            Filter.IncludeInactive = false;
            _acceptKeyboardInput = false;
            DataService.DispatchRequest<SearchTheatreProductTypeRequest, SyvaVan.Common.Responses.Theatre.TheatreProductTypeSearchResponse>(new SearchTheatreProductTypeRequest { EntityFilter = Filter, },
                response =>
                {
                    callback.Invoke(response);

                    if (_delayTimer == null)
                    {
                        _delayTimer = TimerService.Create(1000, DelayKeyboardInput);
                    }
                    // Started on each response, so keyboard input reopens one timer interval
                    // (1000) after the latest results rather than at once.
                    _delayTimer.Start();

                    // Checked after callback has handled the response; the first result is
                    // preselected so SelectCommand can pick it straight away.
                    if (Results != null && Results.Any())
                    {
                        SelectedResult = Results[0];
                    }
                });
        }

        /// <summary>
        /// Timer handler: opens the gate, focuses the grid and stops the timer so it fires only
        /// once per search.
        /// </summary>
        private void DelayKeyboardInput()
        {
            _acceptKeyboardInput = true;
            IsGridFocused = true;
            _delayTimer.Stop();
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Only _selectCommand has a CanExecute, so only it needs re-querying when the
            // selection changes.
            _selectCommand.RaiseCanExecuteChanged();
        }

        #endregion

    }
}
