using System;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// An editable screen that either adds a new record or edits an existing one. This base always
    /// adds: the default model is the new record and OnNavigateToViewForAdding runs before
    /// InitViewData. The add/edit screens below decide from the navigation which it is.
    /// </summary>
    public abstract class AddEditViewModel<TDto> : EditableViewModel<TDto>, IAddEditViewModel<TDto>
        where TDto : TransferObject, new()
    {
        private bool _isEditing;

        /// <summary>
        /// True while an existing record is edited, false while a new one is added.
        /// </summary>
        public bool IsEditing
        {
            get { return _isEditing; }
            set
            {
                if (_isEditing != value)
                {
                    _isEditing = value;
                    RaisePropertyChanged(() => IsEditing);
                }
            }
        }

        internal override void LoadModel(NavigationContext navigationContext, Action continueNavigation)
        {
            IsEditing = false;
            OnNavigateToViewForAdding();
            continueNavigation();
        }

        /// <summary>
        /// A new record is added; Model already holds the default model.
        /// </summary>
        protected virtual void OnNavigateToViewForAdding()
        {
        }
    }
}
