using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace SyvaVan.Client.Infrastructure.ViewModels.Ribbon
{
    /// <summary>
    /// One ribbon tab: its header and its groups of controls. A control added to Controls goes into
    /// the group added last, so a group is added first and its controls after it.
    /// </summary>
    public class TabViewModel : ViewModel
    {
        private readonly ObservableCollection<ControlGroupViewModel> _controlGroups = new ObservableCollection<ControlGroupViewModel>();
        private readonly ObservableCollection<ControlViewModel> _controls = new ObservableCollection<ControlViewModel>();

        public TabViewModel()
        {
            _controls.CollectionChanged += OnControlsChanged;
        }

        public string Header { get; set; }

        /// <summary>
        /// The tab the ribbon shows selected when it opens.
        /// </summary>
        public bool IsSelected { get; set; }

        public ObservableCollection<ControlGroupViewModel> ControlGroups
        {
            get { return _controlGroups; }
        }

        /// <summary>
        /// Every control of the tab, in the order added.
        /// </summary>
        public ObservableCollection<ControlViewModel> Controls
        {
            get { return _controls; }
        }

        private void OnControlsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && _controlGroups.Count > 0)
            {
                var group = _controlGroups.Last();
                foreach (ControlViewModel control in e.NewItems)
                {
                    group.Controls.Add(control);
                }
            }
        }
    }
}
