/*
 * Runs the lock/unlock comment popup. Navigation loads the flags and packs from the context. The
 * comment setter re-checks whether saving is allowed. Save sends every pack in a single request
 * and goes back only if the response succeeds. Because KeepAlive is false, Prism removes the view
 * from its region after navigating away.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.LocateRecord.ViewModels
{
    /// <summary>
    /// Opened as "LockUnlockPackCommentView" with the packs (a list of PackLockUnlockDTO), IsEditing
    /// and FromFunction. Editing, the comment is required and LockOrUnlockPackRequest locks each pack
    /// when opened to Lock and unlocks it otherwise. Not editing, the lock details are only shown.
    /// </summary>
    [Export(typeof(ILockUnlockPackCommentViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class LockUnlockPackCommentViewModel : NavigationAwareViewModel, ILockUnlockPackCommentViewModel
    {
        private readonly DelegateCommand _saveCommand;
        private string _comment;
        /// <summary>
        /// Set on each navigation and copied into IsLocked on every entity, so false unlocks.
        /// </summary>
        private bool _isLocking;

        [ImportingConstructor]
        public LockUnlockPackCommentViewModel()
        {
            _saveCommand = new DelegateCommand(Save, CanSave);
        }

        public string Title
        {
            get { return IsEditing ? "Lock / Unlock Comment" : "View Lock"; }
        }

        public bool IsEditing { get; private set; }

        public IList<PackLockUnlockDTO> Packs { get; private set; }

        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                RaisePropertyChanged(() => Comment);
                // Re-queries CanSave, so Save becomes enabled once the comment holds a non-blank
                // character.
                _saveCommand.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand SaveCommand { get { return _saveCommand; } }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // A missing or null flag counts as false, which gives the read-only view.
            IsEditing = GetValueFromContextBool("IsEditing") == true;
            // Exact, case-sensitive match: any other value, or none, means unlock.
            _isLocking = GetValueFromContext("FromFunction") == "Lock";
            // An empty list stands in for missing data, so CanSave sees no packs rather than null.
            Packs = GetDataFromRegionContext<IList<PackLockUnlockDTO>>() ?? new List<PackLockUnlockDTO>();
            // Clears any earlier comment, and through the setter disables Save.
            Comment = null;
            // An empty name notifies every property, so bindings re-read Title, IsEditing and
            // Packs, which raise nothing themselves.
            RaisePropertyChanged(string.Empty);

            base.OnNavigatedToView(navigationContext, callback);
        }

        private bool CanSave()
        {
            // For example, editing two packs with comment "  " gives false, while "damaged" gives
            // true.
            return IsEditing && Packs != null && Packs.Any() && !string.IsNullOrWhiteSpace(Comment);
        }

        private void Save()
        {
            // Guards a direct Execute call made while the command is disabled.
            if (!CanSave())
            {
                return;
            }

            // Each pack gets the same comment and lock flag, with Lot mapped to LotNumber and
            // LockReasonId to ReasonId.
            DataService.DispatchRequest<LockOrUnlockPackRequest, LockOrUnlockPackResponse>(
                new LockOrUnlockPackRequest
                {
                    Entities = Packs.Select(p => new LockPackDTO
                    {
                        Id = p.Id,
                        IsLocked = _isLocking,
                        Comment = Comment,
                        LotNumber = p.Lot,
                        ReasonId = p.LockReasonId
                    }).ToList()
                },
                response =>
                {
                    // On failure the popup stays open with the comment kept, so Save can be
                    // retried.
                    if (response.IsSuccess)
                    {
                        GoBack();
                    }
                });
        }
    }
}
