using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Models.Ribbon;
using SyvaVan.Client.Infrastructure.Util;

namespace SyvaVan.Client.Infrastructure.ViewModels.Ribbon
{
    /// <summary>
    /// A ribbon control: its label, its image (named after the label unless given), the image
    /// size, the command it runs and its background (a brush; null leaves the default).
    /// </summary>
    public abstract class ControlViewModel : ViewModel
    {
        private object _background;

        protected ControlViewModel(ControlType controlType, string label, string imageName, bool isLargeImage)
        {
            ControlType = controlType;
            Label = label;
            ImageName = imageName ?? (label ?? string.Empty).Replace(" ", string.Empty);
            ImageSize = isLargeImage ? RibbonImageSize.Large : RibbonImageSize.Small;
        }

        public ControlType ControlType { get; private set; }

        public string Label { get; private set; }

        public string ImageName { get; private set; }

        public RibbonImageSize ImageSize { get; private set; }

        public ICommand Command { get; set; }

        public object Background
        {
            get { return _background; }
            set
            {
                _background = value;
                RaisePropertyChanged(() => Background);
            }
        }
    }
}
