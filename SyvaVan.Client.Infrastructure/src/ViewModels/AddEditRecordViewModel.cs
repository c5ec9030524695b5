using System;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// Add/edit screen for a record kept on the server: an "id" navigation parameter means the
    /// record with that id is edited (OnNavigateToViewForEditing loads it and calls back), no id
    /// means a new one is added.
    /// </summary>
    public abstract class AddEditRecordViewModel<TDto> : AddEditViewModel<TDto>
        where TDto : TransferObject, new()
    {
        internal override void LoadModel(NavigationContext navigationContext, Action continueNavigation)
        {
            var id = GetIdFromContext(navigationContext);

            if (id.HasValue)
            {
                IsEditing = true;
                OnNavigateToViewForEditing(id.Value, continueNavigation);
            }
            else
            {
                base.LoadModel(navigationContext, continueNavigation);
            }
        }

        /// <summary>
        /// Loads the record into Model, then calls callback so the navigation carries on.
        /// </summary>
        protected virtual void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            callback();
        }
    }
}
