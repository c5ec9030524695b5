using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Opened as "QuickFindView" by the Locate buttons of the theatre, wash area, autoclave and
    /// storage cabinet screens: the operator types or scans what to find, and the text goes on to
    /// "QuickFindResultListView" as its QuickFind parameter, which searches for it.
    /// </summary>
    [Export(typeof(IQuickFindViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class QuickFindViewModel : NavigationAwareViewModel, IQuickFindViewModel
    {
        private readonly DelegateCommand _findCommand;
        private string _quickFind;

        public QuickFindViewModel()
        {
            _findCommand = new DelegateCommand(Find, CanFind);
        }

        public string Title => "Locate";

        public string QuickFind
        {
            get { return _quickFind; }
            set
            {
                _quickFind = value;
                RaisePropertyChanged(() => QuickFind);
                _findCommand.RaiseCanExecuteChanged();
            }
        }

        public ICommand FindCommand => _findCommand;

        private bool CanFind()
        {
            return !string.IsNullOrWhiteSpace(QuickFind);
        }

        private void Find()
        {
            if (!CanFind())
            {
                return;
            }

            NavigateToView("PopupRegion", "QuickFindResultListView", new UriQuery { { "QuickFind", QuickFind.Trim() } });
        }
    }
}
