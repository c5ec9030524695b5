using System.Collections.ObjectModel;
using System.Linq;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// The content of a quick option dialog: a prompt and the options to pick one from.
    /// </summary>
    public class OptionsViewModel : ViewModel
    {
        public OptionsViewModel()
        {
            QuickOptions = new ObservableCollection<OptionViewModel>();
        }

        public string UserPrompt { get; set; }

        public ObservableCollection<OptionViewModel> QuickOptions { get; set; }

        /// <summary>
        /// The option ticked, or null.
        /// </summary>
        public OptionViewModel SelectedQuickOption
        {
            get { return QuickOptions == null ? null : QuickOptions.FirstOrDefault(o => o.IsChecked); }
        }
    }

    /// <summary>
    /// One option: its text, the enum name it stands for, and whether it is ticked.
    /// </summary>
    public class OptionViewModel : ViewModel
    {
        private bool _isChecked;

        public string EnumName { get; set; }

        public string Text { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged(() => IsChecked);
                }
            }
        }
    }
}
