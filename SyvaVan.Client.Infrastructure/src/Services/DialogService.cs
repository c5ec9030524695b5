/*
 * Packs a dialog name, its data context and a completion callback into one event payload and
 * publishes it on the shared event aggregator. Nothing is shown or awaited here, and this class
 * never invokes the callback itself.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.ComponentModel.Composition;
    using Microsoft.Practices.Prism.Events;
    using SyvaVan.Client.Infrastructure.Events;

    /// <summary>
    /// Opens a dialog through the shell (ShowDialogEvent), which shows the Window exported under
    /// the dialog's name.
    /// </summary>
    [Export(typeof(IDialogService))]
    public sealed class DialogService : IDialogService
    {
        private readonly IEventAggregator _eventAggregator;

        [ImportingConstructor]
        public DialogService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void ShowDialog(string dialogName, object dataContext, Action<bool> callback)
        {
            // The name, data context and callback go into the payload exactly as given, nulls
            // included, with no checks before publishing.
            _eventAggregator.GetEvent<ShowDialogEvent>().Publish(new ShowDialogEventArgs
            {
                ViewName = dialogName,
                DataContext = dataContext,
                Callback = callback
            });
        }
    }
}
