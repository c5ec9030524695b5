/*
 * Tests the rules settings screens enforce: validation that must pass before an operator is asked
 * to scan, the permission each save asks for, when list commands may run, how stored flags are
 * unpacked, how a GLN is built, and how charging bands are tracked before a save. The constructor
 * records every OperatorScanRequiredEvent payload in _scans. Nothing answers those scans, and the
 * tests expect no save request to follow them. Confirmations are answered by subscribing to
 * ShowConfirmationEvent and calling CallbackWithConfirmation. Private lists are filled through
 * SetField where a test needs pick lists without loading them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.SettingsManagement.Interactivity;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.SettingsArea
{
    /// <summary>
    /// The rules the settings management jobs rest on: what a save refuses, what it asks of the
    /// operator, how a record is restored and how stored settings are read.
    /// </summary>
    public sealed class SettingsRuleTests : SettingsParts
    {
        /// <summary>
        /// One list per test, since xUnit constructs the class again for each test.
        /// </summary>
        private readonly List<OperatorRequirements> _scans = new List<OperatorRequirements>();

        public SettingsRuleTests()
        {
            // Subscribed before any screen opens, so scans raised during Open or the first Save
            // are caught too.
            Parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => _scans.Add(r));
        }

        private SupplierAddEditViewModel OpenSupplier(string query = "")
        {
            return (SupplierAddEditViewModel)Open<ISupplierAddEditViewModel>("SupplierAddEditView", query);
        }

        [Fact]
        public void ATheatreItemGroupWithoutADescriptionIsNotSavedNorIsAnOperatorAsked()
        {
            var screen = (TheatreItemGroupAddEditViewModel)Open<ITheatreItemGroupAddEditViewModel>("TheatreItemGroupAddEditView");

            // With no description the save is expected to stop before any scan and leave the
            // screen open in PopupRegion.
            screen.Save();
            Assert.Empty(_scans);
            Assert.Contains(screen, Parts.ViewsIn("PopupRegion"));

            screen.Description = "Trays";
            screen.Save();
            // Once the description is set, exactly one scan is raised, asking only for the add
            // permission.
            Assert.Equal(new[] { PermissionEnum.HealthEdgeTheatreItemGroupManagement_Add }, Assert.Single(_scans).PermissionsRequired);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveTheatreItemGroupRequest>());
        }

        [Fact]
        public void ARepairServiceLocationNameAnotherLocationHoldsIsRefused()
        {
            // The name lookup returns a location with a fresh Guid, which differs from the unsaved
            // record's id, so the name counts as held by another location.
            StandInServer.SetAnswer<GetRepairServiceLocationByNameRequest>(new RepairServiceLocationResponse { Entity = new RepairServiceLocationFullDTO { Id = Guid.NewGuid(), Name = "Acme" } });
            var screen = (RepairServiceLocationAddEditViewModel)Open<IRepairServiceLocationAddEditViewModel>("RepairServiceLocationAddEditView");
            screen.Name = "Acme";

            screen.Save();

            // The test expects the typed name to be what is looked up, and no scan because the
            // save is refused first.
            Assert.Equal("Acme", StandInServer.ReceivedRequests.OfType<GetRepairServiceLocationByNameRequest>().First().Name);
            Assert.Empty(_scans);
        }

        [Fact]
        public void ANewSupplierNeedsAnOperatorWithSupplierAddAndAnEditedOneSupplierEdit()
        {
            var screen = OpenSupplier();
            screen.Name = "Acme";
            // First save, on a new supplier, raises the scan for SupplierAdd.
            screen.Save();

            var edited = new SupplierFullDTO { Id = Guid.NewGuid(), Name = "Acme" };
            StandInServer.SetAnswer<GetSupplierRequest>(new SupplierResponse { Entity = edited });
            // Navigating the same region again with an id reaches the same view model instance,
            // which then loads the supplier; Assert.Same below confirms the loaded DTO becomes
            // Model.
            Parts.Navigate("PopupRegion", "SupplierAddEditView?id=" + edited.Id);
            screen.Save();

            Assert.Equal(edited.Id, Sent<GetSupplierRequest>().EntityId);
            Assert.Same(edited, screen.Model);
            // Scans are flattened in the order raised: the add from the first save, then the edit
            // from the second.
            Assert.Equal(new[] { PermissionEnum.SupplierAdd, PermissionEnum.SupplierEdit }, _scans.SelectMany(s => s.PermissionsRequired).ToArray());
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveSupplierRequest>());
        }

        [Fact]
        public void AnInactiveTheatreItemGroupIsNotRestoredWithoutTheRightToRemoveGroups()
        {
            var group = new TheatreItemGroupDTO { Id = Guid.NewGuid(), IsActive = false };
            // Every confirmation is accepted, so only the missing permission can stop the restore.
            Parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(e => e.CallbackWithConfirmation(true));
            var screen = Open<ITheatreItemGroupManagementViewModel>("TheatreItemGroupManagementView", region: "MainRegion");
            screen.SelectedResult = group;

            Assert.False(screen.ActivateCommand.CanExecute(null));
            // The command is expected to throw when executed while CanExecute is false, rather
            // than doing nothing.
            Assert.Throws<InvalidOperationException>(() => screen.ActivateCommand.Execute(null));

            Assert.Empty(StandInServer.ReceivedRequests.OfType<RecoverTheatreItemGroupRequest>());
            // Only one search is recorded, so no refresh followed the refused restore.
            Assert.Single(StandInServer.ReceivedRequests.OfType<SearchTheatreItemGroupRequest>());
        }

        [Fact]
        public void TheStoredPasswordClassFlagsTurnIntoTheirSwitches()
        {
            // Two flags combined into one int, as the setting stores them in NumberValue.
            var flags = (int)(PasswordClassTypeEnum.UppercaseCharacters | PasswordClassTypeEnum.SpecialCharacters);
            StandInServer.SetAnswer<GetSystemSettingUpdateRequest>(new SystemSettingUpdateResponse
            {
                Entity = new SystemSettingUpdateDTO
                {
                    SystemSettings = new List<SystemSettingEditDTO>
                    {
                        new SystemSettingEditDTO { SystemSetting = SystemSettingEnum.LoginPasswordRequiresOptions, NumberValue = flags }
                    }
                }
            });

            // Setting is read straight after opening, so the flags must be unpacked during the
            // load.
            var setting = ((SystemSettingEditViewModel)Open<ISystemSettingEditViewModel>("SystemSettingEditView")).Setting;

            Assert.True(setting.LoginPasswordRequiresUppercase);
            Assert.True(setting.LoginPasswordRequiresSpecial);
            Assert.False(setting.LoginPasswordRequiresLowercase);
            Assert.False(setting.LoginPasswordRequiresNumber);
        }

        [Fact]
        public void AGlnIsThePrefixAndTheZeroPaddedLocationWithTheCheckDigitTheServerAdds()
        {
            // The answer's 13-character value is what the screen is expected to show as the GLN.
            StandInServer.SetAnswer<GetTransferPointGLNRequest>(new TransferPointGLNResponse { IsSuccess = true, GLN = new CheckDigitDTO { ValueIncludingCheckDigit = "5012300000421" } });
            var screen = (TransferPointAddEditViewModel)Parts.Get<ITransferPointAddEditViewModel>();
            screen.Model = new TransferPointFullDTO { GLNPrefix = "50123", GLNLocation = "42" };

            screen.GenerateGLNCommand.Execute(null);

            // Prefix "50123" (5 digits) plus location "42" padded to 7 digits ("0000042") gives
            // the 12 digits sent without a check digit.
            Assert.Equal("501230000042", Sent<GetTransferPointGLNRequest>().GLN.ValueWithoutCheckDigit);
            Assert.Equal("5012300000421", screen.GlobalLocationNumber);
            screen.Model.GLNLocation = "12345678";
            // The test expects an 8-digit location under a 5-digit prefix (13 digits, more than
            // the 12 sent) to be refused.
            Assert.False(screen.CanGenerateGLN());
        }

        /// <summary>
        /// A band added in this session stays new when edited and is dropped when removed before
        /// the save; a saved band that is removed is not copied to another item type.
        /// </summary>
        [Fact]
        public void ChargingBandsChangedBeforeTheSaveKeepWhatTheSaveMustSend()
        {
            var instrumentation = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Instrumentation", Name = LookupNameEnum.PackItemInstrumentation };
            var tray = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Tray" };
            var bowl = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Bowl" };
            var saved = new TransferPointInstrumentChargeDTO { Id = Guid.NewGuid(), IsActive = true, PackItemTypeId = tray.Id, From = 1, ItemTypeName = "Tray" };
            var screen = (TransferPointAddEditViewModel)Parts.Get<ITransferPointAddEditViewModel>();
            // These names must be private fields declared on the view model; they stand in for
            // pick lists the screen would load. The instrumentation header's id is the one given
            // to _packItemTypeInstrumentation.
            SetField(screen, "_packItemTypes", new List<LookupHeaderDTO> { instrumentation, tray, bowl });
            SetField(screen, "_instrumentPackItemTypes", new List<LookupHeaderDTO>());
            SetField(screen, "_packItemTypeInstrumentation", instrumentation.Id);
            // Model starts with one saved band for the tray type.
            screen.Model = new TransferPointFullDTO { TransferPointInstrumentCharges = new List<TransferPointInstrumentChargeDTO> { saved } };
            // Removal confirmations are always accepted.
            Parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(e => e.CallbackWithConfirmation(true));
            ((InteractionRequest<Confirmation>)screen.InstrumentChargeInteraction).Raised += (s, e) =>
            {
                ((AddEditTransferPointInstrumentChargeParams)((Confirmation)e.Context).Content).QuantityFrom = 1;
                ((Confirmation)e.Context).Confirmed = true;
                // Raised runs synchronously; calling Callback hands the edited, confirmed
                // parameters back to the screen's command. Without it the add or edit would not
                // complete.
                e.Callback();
            };
            ((InteractionRequest<Confirmation>)screen.CloneInstrumentChargeInteraction).Raised += (s, e) =>
            {
                var copy = (CloneTransferPointInstrumentChargeParams)((Confirmation)e.Context).Content;
                copy.SelectedSourceTypeId = tray.Id;
                // Copying is asked from tray, which holds the saved band, to bowl.
                copy.SelectedDestinationTypeId = bowl.Id;
                ((Confirmation)e.Context).Confirmed = true;
                e.Callback();
            };

            screen.AddInstrumentChargeCommand.Execute(null);
            // The new band is the only entry that is not the saved one.
            var added = screen.Model.TransferPointInstrumentCharges.Single(b => b != saved);
            screen.SelectedInstrumentCharge = added;
            screen.EditInstrumentChargeCommand.Execute(null);
            // Editing a band added in this session is expected to leave its Action as Add.
            Assert.Equal(ActionTypeEnum.Add, added.Action);
            screen.RemoveInstrumentChargeCommand.Execute(null);
            // Removing the unsaved band drops it from the list entirely rather than marking it.
            Assert.Equal(new[] { saved }, screen.Model.TransferPointInstrumentCharges);

            screen.SelectedInstrumentCharge = saved;
            screen.RemoveInstrumentChargeCommand.Execute(null);
            screen.CloneInstrumentChargeCommand.Execute(null);

            // The saved band stays in the list marked Remove, and the clone adds nothing for bowl.
            Assert.Equal(ActionTypeEnum.Remove, saved.Action);
            Assert.Equal(new[] { saved }, screen.Model.TransferPointInstrumentCharges);
        }

        private static void SetField(object screen, string name, object value)
        {
            // GetField with these flags finds instance fields that are not public; a misspelt name
            // returns null and SetValue then throws NullReferenceException.
            screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, value);
        }

        [Fact]
        public void AGroupWithAssignedItemsShowsThemInAPopupSearchedByTheGroup()
        {
            var group = new TheatreItemGroupDTO { Id = Guid.NewGuid(), Description = "Trays", IsActive = true };
            var screen = Open<ITheatreItemGroupManagementViewModel>("TheatreItemGroupManagementView", region: "MainRegion");
            // The items view is added before the command runs so the popup navigation has a view
            // to show.
            var items = Parts.AddView("TheatreItemGroupAssignedItemsView", Parts.Get<ITheatreItemGroupAssignedItemsViewModel>());
            var show = ((TheatreItemGroupManagementViewModel)screen).ShowAssignedItemsCommand;

            screen.SelectedResult = group;
            // Zero assigned items disables the command.
            Assert.False(show.CanExecute(null));
            group.AssignedItems = 3;
            // Setting AssignedItems alone is not expected to refresh the command; clearing and
            // reselecting makes the screen read it again.
            screen.SelectedResult = null;
            screen.SelectedResult = group;
            show.Execute(null);

            // The popup searches inventory filtered by the selected group's id.
            Assert.Equal(group.Id, Sent<SearchInventoryGridViewRequest>().EntityFilter.TheatreItemGroupId);
            Assert.Contains(items, Parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void AScheduledTaskIsDeactivatedOnlyOnConfirmation()
        {
            var task = new ScheduledTaskDTO { Id = Guid.NewGuid(), IsActive = true };
            // The first confirmation is declined and the second accepted; a third would throw, as
            // Dequeue on an empty queue does.
            var answers = new Queue<bool>(new[] { false, true });
            Parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(e => e.CallbackWithConfirmation(answers.Dequeue()));
            var screen = Open<IScheduledTaskManagementViewModel>("ScheduledTaskManagementView", region: "MainRegion");
            screen.SelectedResult = task;

            screen.DeactivateCommand.Execute(null);
            // Declining is expected to send no remove request.
            Assert.Empty(StandInServer.ReceivedRequests.OfType<RemoveScheduledTaskRequest>());
            screen.DeactivateCommand.Execute(null);

            Assert.Equal(task.Id, Sent<RemoveScheduledTaskRequest>().EntityId);
        }

        [Fact]
        public void AnAvailableTrolleyIsSentForRepairWithAReasonAndLocationByAnOperatorWithTrolleySendRepair()
        {
            var trolley = new TrolleyHeaderDTO { Id = Guid.NewGuid(), IsActive = true, Status = TrackedEntityStatusEnum.DespatchTrolleyEmpty };
            StandInServer.SetAnswer<GetTrolleyForRepairServiceSendRequest>(new TrolleyRepairServiceSendResponse { Entity = new DespatchTrolleySendToRepairServiceDTO() });
            var screen = (DespatchTrolleyManagementViewModel)Open<IDespatchTrolleyManagementViewModel>("DespatchTrolleyManagementView", region: "MainRegion");
            // Added before RepairCommand runs, so the navigation it triggers finds this view.
            var send = (DespatchTrolleyRepairSendViewModel)Parts.AddView("DespatchTrolleyRepairSendView", Parts.Get<IDespatchTrolleyRepairSendViewModel>());

            screen.SelectedResult = trolley;
            // A trolley in DespatchTrolleyEmpty status may not be sent for repair.
            Assert.False(screen.RepairCommand.CanExecute(null));
            trolley.Status = TrackedEntityStatusEnum.Available;
            screen.SelectedResult = null;
            // Clearing and reselecting makes the screen re-read the status it now has.
            screen.SelectedResult = trolley;
            screen.RepairCommand.Execute(null);
            send.Save();
            // Without a reason and a location the save raises no scan.
            Assert.Empty(_scans);
            send.Model.Reason = "Wheel broken";
            send.Model.RepairServiceLocationId = Guid.NewGuid();
            send.Save();

            Assert.Equal(trolley.Id, Sent<GetTrolleyForRepairServiceSendRequest>().EntityId);
            Assert.Equal(RepairServiceTypeEnum.Repair, send.Model.Type);
            // After both are filled, exactly one scan is raised, asking only for
            // TrolleySendRepair.
            Assert.Equal(new[] { PermissionEnum.TrolleySendRepair }, Assert.Single(_scans).PermissionsRequired);
        }
    }
}
