/*
 * Hosts the main window. MEF imports set the view model as the data context and supply the event
 * aggregator. After the first render, the view model is initialized and ShowDialogEvent is
 * subscribed. Each event then opens a named window from the service locator as a modal child of
 * this shell and hands its result to the callback. Attempts to close the window are refused, with
 * a warning unless the exit flag is set.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using SyvaVan.Client.Infrastructure.Events;

namespace SyvaVan.Client
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    [Export]
    public partial class Shell
    {
        public Shell()
        {
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {

            if (!ExitParameter.IsExitButtonSelected)
            {
                MessageBox.Show(@"This option is not supported." + Environment.NewLine + Environment.NewLine +
                                                 @"To close the application, go to the main Module selection screen and select the Exit Application button.",
                                                 @"Close selected", MessageBoxButton.OK, MessageBoxImage.Exclamation);

            }

            base.OnClosing(e);
            // Because this is set after the base call, the close is cancelled whether or not the
            // exit flag was set.
            e.Cancel = true;
        }



        [Import]
        public ShellViewModel ViewModel
        {
            set { DataContext = value; }
        }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            ((ShellViewModel)DataContext).Initialize();
            // Dialog events published before this subscription are not received.
            EventAggregator.GetEvent<ShowDialogEvent>().Subscribe(OnShowDialogEventAsync);
        }

        private void OnShowDialogEventAsync(ShowDialogEventArgs args)
        {
            // Queues the work on the window's dispatcher, so the dialog is created and shown on
            // the UI thread.
            Dispatcher.BeginInvoke(new Action<ShowDialogEventArgs>(OnShowDialogEvent), args);
        }

        private void OnShowDialogEvent(ShowDialogEventArgs args)
        {
            var window = GetWindow(args.ViewName);
            window.DataContext = args.DataContext;
            window.Owner = this;
            var result = window.ShowDialog();

            if (args.Callback != null)
            {
                // A null dialog result reaches the callback as false.
                args.Callback(result ?? false);
            }
        }

        private Window GetWindow(string name)
        {
            try
            {
                // The view name serves as the contract name. A failed lookup gives null.
                return ServiceLocator.Current.GetInstance<object>(name) as Window;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
