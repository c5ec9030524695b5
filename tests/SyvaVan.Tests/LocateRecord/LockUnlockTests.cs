/*
 * Follows one pack through the lock screens: the search finds it, selecting it opens the comment
 * screen, and saving the comment sends the lock request. Only the two lock view models are
 * composed. The comment view is added with a view model taken from the kit's parts before the
 * search opens, and the test then sets the comment and saves on that view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Modules.LocateRecord.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.LocateRecord
{
    /// <summary>
    /// Locking and unlocking packs, from the lock search the cross-module menu opens (after the
    /// operator scan of its mode) to the comment screen's save.
    /// </summary>
    public sealed class LockUnlockTests : IDisposable
    {
        /// <summary>
        /// Each test builds its own kit, and Dispose releases it afterwards.
        /// </summary>
        private readonly ScreenKit _kit = new ScreenKit(new[] { typeof(LockSearchResultViewModel), typeof(LockUnlockPackCommentViewModel) }, "PopupRegion");

        public void Dispose()
        {
            _kit.Dispose();
        }

        [Fact]
        public void LockingAPackFoundAlreadyLockedKeepsItLocked()
        {
            var pack = new PackHeaderDTO { Id = Guid.NewGuid(), IsLocked = true, UniqueCode = "PK1" };
            // The located result wraps the pack header in its pack member, and the search lists it
            // as its single result.
            StandInServer.SetAnswer<LocatePackRequest>(new PackLocateResponse { IsSuccess = true, Entities = new List<LocatePackResultDTO> { new LocatePackResultDTO { pack = pack } } });
            var comment = _kit.Parts.AddView("LockUnlockPackCommentView", _kit.Parts.Get<ILockUnlockPackCommentViewModel>());
            // The FromFunction query parameter is set to Lock for this search.
            var search = _kit.Open<ILockSearchResultViewModel>("PopupRegion", "LockSearchResultView", null, "?FromFunction=Lock");

            search.QuickFind = "PK1";
            search.SearchCommand.Execute(null);
            search.SelectedResult = search.Results.Single();
            search.SelectCommand.Execute(null);
            comment.Comment = "Damaged tray";
            // Saving sends the pack with IsLocked true even though it was found already locked.
            comment.SaveCommand.Execute();

            var sent = ScreenKit.Sent<LockOrUnlockPackRequest>().Single().Entities.Single();
            Assert.Equal(pack.Id, sent.Id);
            Assert.True(sent.IsLocked);
        }
    }
}
