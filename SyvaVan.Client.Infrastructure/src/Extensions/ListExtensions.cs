namespace SyvaVan.Client.Infrastructure.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Practices.ServiceLocation;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;

    /// <summary>
    /// Lookup lists leave out inactive records, so a record being edited may refer to one the list
    /// lacks. These methods fetch such a record and add it, so a combo box can still show the
    /// record's current value, then run the callback. When the id is empty or already listed the
    /// callback runs at once.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// The missing lookup is fetched with ILookupsDataService.GetLookup.
        /// </summary>
        public static void AddDtoIfNotInList(this IList<LookupHeaderDTO> list, Guid? id, Action callback)
        {
            AddDtoIfNotInList(list, id, callback, (missingId, addToList) => GetLookupsDataService().GetLookup(missingId, addToList));
        }

        /// <summary>
        /// getMissing fetches the record for the id and hands it to the action that adds it.
        /// </summary>
        public static void AddDtoIfNotInList(this IList<LookupHeaderDTO> list, Guid? id, Action callback, Action<Guid, Action<LookupHeaderDTO>> getMissing)
        {
            AddIfNotInList(list, id, callback, getMissing, dto => dto.Id);
        }

        /// <summary>
        /// The missing record is fetched with ILookupsDataService.GetLookup and listed as a foreign
        /// key item.
        /// </summary>
        public static void AddDtoIfNotInList(this IList<ForeignKeyItem> list, Guid? id, Action callback)
        {
            AddDtoIfNotInList(list, id, callback, (missingId, addToList) =>
                GetLookupsDataService().GetLookup(missingId, dto => addToList(dto != null ? new ForeignKeyItem(dto.Id, dto.Description, dto.IsActive) : null)));
        }

        public static void AddDtoIfNotInList(this IList<ForeignKeyItem> list, Guid? id, Action callback, Action<Guid, Action<ForeignKeyItem>> getMissing)
        {
            AddIfNotInList(list, id, callback, getMissing, item => item.Id);
        }

        /// <summary>
        /// The missing machine note is fetched with ILookupsDataService.GetMachineNote.
        /// </summary>
        public static void AddMachineNoteIfNotInList(this IList<ForeignKeyItem> list, Guid? id, Action callback)
        {
            AddIfNotInList(list, id, callback, (missingId, addToList) => GetLookupsDataService().GetMachineNote(missingId, addToList), item => item.Id);
        }

        private static void AddIfNotInList<T>(IList<T> list, Guid? id, Action callback, Action<Guid, Action<T>> getMissing, Func<T, Guid> getId)
            where T : class
        {
            if (list == null || !id.HasValue || id.Value == Guid.Empty || list.Any(item => item != null && getId(item) == id.Value))
            {
                callback?.Invoke();
                return;
            }

            getMissing(id.Value, missing =>
            {
                if (missing != null && !list.Any(item => item != null && getId(item) == getId(missing)))
                {
                    list.Add(missing);
                }

                callback?.Invoke();
            });
        }

        private static ILookupsDataService GetLookupsDataService()
        {
            return ServiceLocator.Current.GetInstance<ILookupsDataService>();
        }
    }
}
