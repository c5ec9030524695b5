using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// Screen that changes several records in one save (bulk update). The records come as repeated
    /// "id" navigation parameters; with none, a new record is added instead.
    /// </summary>
    public abstract class EditRecordListViewModel<TDto> : AddEditViewModel<TDto>
        where TDto : TransferObject, new()
    {
        internal override void LoadModel(NavigationContext navigationContext, Action continueNavigation)
        {
            var idList = GetMultipleIdsFromContext(navigationContext);

            if (idList.Count > 0)
            {
                IsEditing = true;
                OnNavigateToViewForEditing(idList, continueNavigation);
            }
            else
            {
                base.LoadModel(navigationContext, continueNavigation);
            }
        }

        protected virtual void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
        {
            callback();
        }
    }
}
