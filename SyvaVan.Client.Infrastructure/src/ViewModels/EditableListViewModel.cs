/*
 * Holds an editable list of transfer objects (Models), a title and a save command for one screen.
 * On navigation, CreateDefaultModel runs only if Models is still null, and then the base
 * navigation carries on. The save button's enabled state comes from CanSave, so subclasses call
 * SaveCommandCanExecuteChanged whenever that answer may change.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// A screen that edits a list of transfer objects (Models) and saves them together through
    /// SaveCommand. Models starts from CreateDefaultModel unless the screen set it before
    /// navigating on.
    /// </summary>
    public abstract class EditableListViewModel<TDto> : NavigationAwareViewModel
        where TDto : TransferObject
    {
        private readonly DelegateCommand _saveCommand;
        private string _title;
        private Collection<TDto> _models;

        protected EditableListViewModel()
        {
            // The command reads CanSave again only when SaveCommandCanExecuteChanged raises the
            // change.
            _saveCommand = new DelegateCommand(Save, CanSave);
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged(() => Title);
                }
            }
        }

        public Collection<TDto> Models
        {
            get { return _models; }
            set
            {
                // Unlike Title, there is no equality check, and setting Models does not re-query
                // the save command.
                _models = value;
                RaisePropertyChanged(() => Models);
            }
        }

        public ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        /// <summary>
        /// Sets Models to a new, empty list.
        /// </summary>
        protected abstract void CreateDefaultModel();

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // A list set before navigating here is kept; only a null one is replaced.
            if (Models == null)
            {
                CreateDefaultModel();
            }

            base.OnNavigatedToView(navigationContext, callback);
        }

        public virtual bool CanSave()
        {
            // An empty list still counts as savable; only a null list disables saving.
            return Models != null;
        }

        public virtual void Save()
        {
        }

        protected void SaveCommandCanExecuteChanged()
        {
            _saveCommand.RaiseCanExecuteChanged();
        }
    }
}
