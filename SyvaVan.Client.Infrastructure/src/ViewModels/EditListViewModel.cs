using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// A screen that builds a list of new records (Models) and saves them in one request. Each
    /// navigation starts a new list; saving needs SavePermission; once saved, OnSaved goes back.
    /// </summary>
    public abstract class EditListViewModel<TDto> : EditableListViewModel<TDto>
        where TDto : TransferObject
    {
        /// <summary>
        /// The permission the logged-in operator needs to save.
        /// </summary>
        protected abstract PermissionEnum SavePermission { get; }

        /// <summary>
        /// Sends Models; onSaved receives the saved records.
        /// </summary>
        protected abstract void DispatchSaveRequest(Action<IList<TDto>> onSaved);

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            CreateDefaultModel();
            OnNavigateToViewForAdding();
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected virtual void OnNavigateToViewForAdding()
        {
        }

        public override bool CanSave()
        {
            return base.CanSave() && AuthorizationService.HasPermission(SavePermission);
        }

        public override void Save()
        {
            if (!CanSave())
            {
                return;
            }

            DispatchSaveRequest(OnSaved);
        }

        protected virtual void OnSaved(IList<TDto> entities)
        {
            GoBack();
        }
    }
}
