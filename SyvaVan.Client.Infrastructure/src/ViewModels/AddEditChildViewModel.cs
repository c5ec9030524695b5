using System;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// Add/edit popup for a child object of the record on the calling screen. The child to edit
    /// arrives in the region context; without one a new child is added. Saving sends nothing to the
    /// server: the popup goes back and publishes the child, and the calling screen takes it from
    /// there.
    /// </summary>
    public abstract class AddEditChildViewModel<TDto> : AddEditViewModel<TDto>
        where TDto : TransferObject, new()
    {
        internal override void LoadModel(NavigationContext navigationContext, Action continueNavigation)
        {
            var child = GetDataFromRegionContext<TDto>();

            if (child != null)
            {
                IsEditing = true;
                OnNavigateToViewForEditing(child, continueNavigation);
            }
            else
            {
                base.LoadModel(navigationContext, continueNavigation);
            }
        }

        /// <summary>
        /// Puts the child (or a copy of it) in Model, then calls callback.
        /// </summary>
        protected virtual void OnNavigateToViewForEditing(TDto child, Action callback)
        {
            Model = child;
            callback();
        }
    }
}
