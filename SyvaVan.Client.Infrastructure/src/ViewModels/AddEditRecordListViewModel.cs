using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// Add/edit screen acting on several records at once (e.g. a document added to every selected
    /// item). The records come as repeated "id" navigation parameters, and the "IsEditing"
    /// parameter says whether they are edited or added to.
    /// </summary>
    public abstract class AddEditRecordListViewModel<TDto> : AddEditViewModel<TDto>
        where TDto : TransferObject, new()
    {
        internal override void LoadModel(NavigationContext navigationContext, Action continueNavigation)
        {
            var idList = GetMultipleIdsFromContext(navigationContext);
            IsEditing = GetValueFromContextBool("IsEditing") == true;

            if (IsEditing)
            {
                OnNavigateToViewForEditing(idList, continueNavigation);
            }
            else
            {
                OnNavigateToViewForAdding(idList, continueNavigation);
            }
        }

        protected virtual void OnNavigateToViewForAdding(IList<Guid> idList, Action callback)
        {
            callback();
        }

        protected virtual void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
        {
            callback();
        }
    }
}
