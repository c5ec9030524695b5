using System.Collections.ObjectModel;

namespace SyvaVan.Client.Infrastructure.ViewModels.Ribbon
{
    /// <summary>
    /// A named group of ribbon controls, with the name of its image.
    /// </summary>
    public class ControlGroupViewModel : ViewModel
    {
        public ControlGroupViewModel(string header, string imageName)
        {
            Header = header;
            ImageName = imageName;
            Controls = new ObservableCollection<ControlViewModel>();
        }

        public string Header { get; private set; }

        public string ImageName { get; private set; }

        public ObservableCollection<ControlViewModel> Controls { get; private set; }
    }
}
