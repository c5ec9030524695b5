using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// AddDtoIfNotInList for lists of ForeignKeyItemWithCode (transfer points and site locations
    /// with their code prefixes), as the infrastructure's ListExtensions does for ForeignKeyItem.
    /// </summary>
    public static class ForeignKeyItemWithCodeListExtensions
    {
        /// <summary>
        /// When id is set and not in the list, getMissing fetches that item and hands it to the
        /// action that adds it; callback runs once the list is complete.
        /// </summary>
        public static void AddDtoIfNotInList(this IList<ForeignKeyItemWithCode> list, Guid? id, Action callback, Action<Guid, Action<ForeignKeyItemWithCode>> getMissing)
        {
            if (list == null || !id.HasValue || id.Value == Guid.Empty || list.Any(item => item != null && item.Id == id.Value))
            {
                callback?.Invoke();
                return;
            }

            getMissing(id.Value, missing =>
            {
                if (missing != null && !list.Any(item => item != null && item.Id == missing.Id))
                {
                    list.Add(missing);
                }

                callback?.Invoke();
            });
        }
    }
}
