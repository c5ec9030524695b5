/*
 * Drives ReasonAddEditViewModel, a small AddEditRecordViewModel subclass nested below, by
 * navigating PopupRegion to it through ClientParts, with StandInServer answering its requests. A
 * navigation without an id gives a new record, while an ?id= query makes
 * OnNavigateToViewForEditing load that record with a get request. Save sends nothing while the
 * model fails the Validator or while GetSavePermission names a permission that needs an operator.
 * Otherwise the save answer replaces Model, is published as a CompositePresentationEvent, and the
 * screen navigates back. The constructor gives each test its own ClientParts and screen, and
 * StandInServer is reset both at construction and at Dispose.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Admin;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Infrastructure
{
    /// <summary>
    /// The add/edit, save and cancel flow of AddEditRecordViewModel and EditableViewModel, through
    /// the real services, region navigation and server stand-in. No add/edit screen of a module
    /// is in the build yet, so the screen is the smallest one built like the settings module's
    /// NonConformanceAddEditViewModel.
    /// </summary>
    public sealed class AddEditRecordViewModelTests : IDisposable
    {
        /// <summary>
        /// The export name of the nested screen; navigating to it reaches ReasonAddEditViewModel
        /// through [Export(ScreenView)].
        /// </summary>
        private const string ScreenView = "ReasonAddEditView";
        private readonly ClientParts _parts;
        private readonly ReasonAddEditViewModel _screen;

        /// <summary>
        /// xUnit runs the constructor before every test, so each test gets a new container, region
        /// and screen.
        /// </summary>
        public AddEditRecordViewModelTests()
        {
            StandInServer.Reset();
            // Only PopupRegion is created, and every navigation in these tests targets it.
            _parts = new ClientParts(new[] { typeof(ReasonAddEditViewModel) }, "PopupRegion");
            // This uses the plain [Export]; MEF shares parts by default, so the navigation by
            // ScreenView is expected to reach this same instance.
            _screen = _parts.Get<ReasonAddEditViewModel>();
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        /// <summary>
        /// With no query string the screen is in add mode, the Id is empty and nothing is sent.
        /// </summary>
        [Fact]
        public void WithoutAnIdANewRecordIsAdded()
        {
            _parts.Navigate("PopupRegion", ScreenView);

            Assert.False(_screen.IsEditing);
            Assert.Equal(Guid.Empty, _screen.Model.Id);
            Assert.Empty(StandInServer.ReceivedRequests);
        }

        /// <summary>
        /// The id in the query string reaches OnNavigateToViewForEditing, and the get answer
        /// becomes Model.
        /// </summary>
        [Fact]
        public void AnIdParameterLoadsThatRecordForEditing()
        {
            var record = new NonConformanceReasonFullDTO { Id = Guid.NewGuid(), Description = "Torn wrap" };
            StandInServer.SetAnswer<GetNonConformanceReasonRequest>(new NonConformanceReasonResponse { Entity = record });

            // This builds a target such as ReasonAddEditView?id= followed by the Guid; the query
            // parameter must be named id.
            _parts.Navigate("PopupRegion", ScreenView + "?id=" + record.Id);

            Assert.True(_screen.IsEditing);
            // Same, not Equal: the entity object in the answer itself becomes Model.
            Assert.Same(record, _screen.Model);
            Assert.Equal(record.Id, ((GetNonConformanceReasonRequest)StandInServer.ReceivedRequests.Single()).EntityId);
        }

        /// <summary>
        /// A new model has no Description, so the validator fails: SaveCommand is off, a direct
        /// Save sends nothing, and the error can be read through IDataErrorInfo under
        /// "Model.Description".
        /// </summary>
        [Fact]
        public void AnInvalidModelIsNotSentAndItsErrorsAreShown()
        {
            _parts.Navigate("PopupRegion", ScreenView);

            Assert.False(_screen.SaveCommand.CanExecute());
            // Save is called directly because the command is disabled.
            _screen.Save();

            Assert.Empty(StandInServer.ReceivedRequests);
            Assert.NotNull(((IDataErrorInfo)_screen)["Model.Description"]);
            // After the refused save the screen is still in the region.
            Assert.Contains(_screen, _parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void AValidModelIsSentAsTheSaveRequestThenPublishedAndTheScreenGoesBack()
        {
            var saved = new NonConformanceReasonFullDTO { Id = Guid.NewGuid(), Description = "Torn wrap" };
            StandInServer.SetAnswer<SaveNonConformanceReasonRequest>(new NonConformanceReasonResponse { Entity = saved });
            NonConformanceReasonFullDTO published = null;
            // The subscription is made before the save so that the published entity is caught.
            _parts.Events.GetEvent<CompositePresentationEvent<NonConformanceReasonFullDTO>>().Subscribe(e => published = e);
            _parts.Navigate("PopupRegion", ScreenView);
            // The model captured here must be the one that is sent, while Model after the save is
            // the answer's entity.
            var model = _screen.Model;
            model.Description = "Torn wrap";

            _screen.SaveCommand.Execute();

            Assert.Same(model, ((SaveNonConformanceReasonRequest)StandInServer.ReceivedRequests.Single()).Entity);
            Assert.Same(saved, _screen.Model);
            Assert.Same(saved, published);
            // Nothing was navigated to before this screen, so going back leaves it inactive and
            // the region with no active view.
            Assert.False(_screen.IsActive);
            Assert.Empty(_parts.Regions.Regions["PopupRegion"].ActiveViews);
        }

        /// <summary>
        /// With nobody signed in, a required permission makes Save raise OperatorScanRequiredEvent
        /// instead of sending, and the screen stays active.
        /// </summary>
        [Fact]
        public void ASaveNeedingAPermissionWithoutAnOperatorAsksForAnOperatorScanInstead()
        {
            OperatorRequirements asked = null;
            _parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => asked = r);
            _parts.Navigate("PopupRegion", ScreenView);
            _screen.Model.Description = "Torn wrap";
            // The view model defaults to NoneRequired; changing the value after navigation still
            // takes effect at save time.
            _screen.SavePermission = PermissionEnum.SettingsManagerUpdate;

            _screen.Save();

            Assert.Equal(new[] { PermissionEnum.SettingsManagerUpdate }, asked.PermissionsRequired);
            Assert.Empty(StandInServer.ReceivedRequests);
            Assert.True(_screen.IsActive);
        }

        /// <summary>
        /// Cancel goes back through the region to PreviousView, which is navigated to a second
        /// time, and nothing is sent.
        /// </summary>
        [Fact]
        public void CancelGoesBackToThePreviousViewWithoutSending()
        {
            // NavigationRecorder keeps the context of every navigation to it, so the back
            // navigation shows up as a second entry.
            var previous = _parts.AddView("PreviousView");
            _parts.Navigate("PopupRegion", "PreviousView");
            _parts.Navigate("PopupRegion", ScreenView);
            _screen.Model.Description = "Torn wrap";

            _screen.GoBackCommand.Execute(null);

            Assert.Empty(StandInServer.ReceivedRequests);
            // Two entries: one from the first navigation and one from going back.
            Assert.Equal(2, previous.NavigatedTo.Count);
            Assert.Same(previous, _parts.Regions.Regions["PopupRegion"].ActiveViews.Single());
        }

        /// <summary>
        /// Edits a non-conformance reason: loads it by id, saves it with SaveNonConformanceReasonRequest.
        /// </summary>
        [Export(ScreenView)]
        [Export]
        public sealed class ReasonAddEditViewModel : AddEditRecordViewModel<NonConformanceReasonFullDTO>
        {
            public ReasonAddEditViewModel()
            {
                // SaveCommand and the IDataErrorInfo lookup in the tests above depend on this
                // validator.
                Validator = new NonConformanceReasonValidator();
            }

            /// <summary>
            /// Settable so a test can require a permission; NoneRequired lets a valid save go
            /// straight to the server.
            /// </summary>
            public PermissionEnum SavePermission { get; set; } = PermissionEnum.NoneRequired;

            protected override PermissionEnum GetSavePermission()
            {
                return SavePermission;
            }

            /// <summary>
            /// The callback runs only after the answer has set Model, so whatever it does sees the
            /// loaded record.
            /// </summary>
            protected override void OnNavigateToViewForEditing(Guid id, Action callback)
            {
                DataService.DispatchRequest<GetNonConformanceReasonRequest, NonConformanceReasonResponse>(
                    new GetNonConformanceReasonRequest { EntityId = id },
                    response =>
                    {
                        Model = response.Entity;
                        callback();
                    });
            }

            /// <summary>
            /// onSaved receives the answer's entity, which the tests expect to become Model and to
            /// be published.
            /// </summary>
            protected override void DispatchSaveRequest(Action<NonConformanceReasonFullDTO> onSaved)
            {
                DataService.DispatchRequest<SaveNonConformanceReasonRequest, NonConformanceReasonResponse>(
                    new SaveNonConformanceReasonRequest { Entity = Model },
                    response => onSaved(response.Entity));
            }
        }
    }
}
