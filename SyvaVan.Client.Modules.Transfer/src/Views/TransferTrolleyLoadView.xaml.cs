/*
 * Code-behind for a WPF user control exported to MEF by contract name. Besides holding the
 * imported view model in DataContext, it listens to input across the application and resets the
 * view model's inactivity timer on any mouse or keyboard event.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferTrolleyLoadView.xaml
    /// </summary>
    [Export("TransferTrolleyLoadView")]
    public partial class TransferTrolleyLoadView : UserControl
    {
        public TransferTrolleyLoadView()
        {
            InitializeComponent();
            // Subscribes to the input manager for the current thread, so the handler sees input
            // aimed at any element, not just this control.
            InputManager.Current.PreProcessInput += new PreProcessInputEventHandler(Current_PreProcessInput);
        }
        /// <summary>
        /// Runs for every input event before WPF routes it; StagingItem.Input is the event args
        /// about to be processed.
        /// </summary>
        void Current_PreProcessInput(object sender, PreProcessInputEventArgs e)
        {
            var inputEventArgs = e.StagingItem.Input;

            // When this InputEvent comes from mouse or keyboard
            if (inputEventArgs is MouseEventArgs || inputEventArgs is KeyboardEventArgs)
            {
                // MouseEventArgs covers moves, buttons and wheel, and KeyboardEventArgs covers key
                // presses and keyboard focus changes, so any of these restarts the countdown.
                ViewModel.ResetInactivityTimer();
            }
        }
        [Import]
        public ITransferTrolleyLoadViewModel ViewModel
        {
            get { return (ITransferTrolleyLoadViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
