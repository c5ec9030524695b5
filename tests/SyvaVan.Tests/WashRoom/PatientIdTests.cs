/*
 * Drives the patient id popup's view model through ClientParts, with StandInServer answering the
 * site settings and scan-code checks, and checks what the screen sends and asks. The constructor
 * resets StandInServer, answers the BasicNumeric format, composes only
 * WashAreaPatientIdAddEditViewModel with a single PopupRegion, and records every
 * ShowConfirmationEvent in _questions. Dispose resets StandInServer again, so answers and received
 * requests from one test do not carry into the next. Each test adds the view, puts a PatientIdDTO
 * into the region's Context, and only then navigates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.WashRoom.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.WashRoom
{
    /// <summary>
    /// The patient id a return asks for (EditPatientIdCommand opens this popup): an id that is
    /// also the barcode of something else is checked with the server and has to be confirmed.
    /// </summary>
    public sealed class PatientIdTests : IDisposable
    {
        private readonly ClientParts _parts;
        /// <summary>
        /// Holds each confirmation payload in the order it was published; the operator test expects
        /// exactly one.
        /// </summary>
        private readonly List<ShowConfirmationEventArgs> _questions = new List<ShowConfirmationEventArgs>();

        public PatientIdTests()
        {
            // Reset comes before the format answer below, so this test starts from that answer
            // alone.
            StandInServer.Reset();
            // The default for both tests; the second test answers other formats over it before
            // each navigation.
            AnswerFormat("BasicNumeric");
            _parts = new ClientParts(new[] { typeof(WashAreaPatientIdAddEditViewModel) }, "PopupRegion");
            _parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(q => _questions.Add(q));
        }

        /// <summary>
        /// Answers GetCurrentSiteSettingsRequest with one setting, PatientIdFormat, whose TextValue
        /// is the format given, and an empty system settings list.
        /// </summary>
        private static void AnswerFormat(string format)
        {
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse
            {
                Entity = new SiteSettingsDTO
                {
                    Settings = new List<SettingDTO> { new SettingDTO { TextValue = format, SettingDefinition = new SettingDefinitionDTO { ReferenceCode = SettingEnum.PatientIdFormat } } },
                    SystemSettings = new List<SystemSettingDTO>()
                }
            });
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        [Fact]
        public void APatientIdMatchingAnOperatorBarcodeIsCheckedAndMustBeConfirmed()
        {
            // The scan-code check reports that the code belongs to an Operator; the Guid differs
            // on each run and is never asserted.
            StandInServer.SetAnswer<CheckScanCodeRequest>(new ScanCodeResponse
            {
                EntityId = Guid.NewGuid(), ScanType = ScanValueTypeEnum.Operator, EntityUniqueCode = "12345", EntityDescription = "J Bloggs"
            });
            var screen = (WashAreaPatientIdAddEditViewModel)_parts.AddView("WashAreaPatientIdAddEditView", _parts.Get<IWashAreaPatientIdAddEditViewModel>());
            _parts.Regions.Regions["PopupRegion"].Context = new PatientIdDTO { UniqueCode = "TRAY1" };
            _parts.Navigate("PopupRegion", "WashAreaPatientIdAddEditView");
            // The typed id equals the EntityUniqueCode answered above.
            screen.Model.PatientIdField = "12345";

            screen.Save();

            // Exactly one scan-code check is sent, and it carries the typed id unchanged.
            Assert.Equal("12345", StandInServer.ReceivedRequests.OfType<CheckScanCodeRequest>().Single().ScanCode);
            var question = _questions.Single();
            Assert.Equal("Record Found", question.Title);
            Assert.StartsWith("Matching Operator found:", (string)question.Content);
        }

        [Fact]
        public void ATenDigitIdIsEnteredInThreeThreeFourPartsAndANineDigitIdInOneField()
        {
            var screen = (WashAreaPatientIdAddEditViewModel)_parts.AddView("WashAreaPatientIdAddEditView", _parts.Get<IWashAreaPatientIdAddEditViewModel>());
            _parts.Regions.Regions["PopupRegion"].Context = new PatientIdDTO { UniqueCode = "TRAY1" };
            // Ten D's are answered and the settings cache is cleared before navigating, so the
            // navigation reads this format.
            AnswerFormat("DDDDDDDDDD");
            _parts.Get<ISettingsService>().ClearSettingsCache();
            _parts.Navigate("PopupRegion", "WashAreaPatientIdAddEditView");
            // A ten-character format switches on the three-three-four entry.
            Assert.True(screen.IsNHSFormat);

            // The same screen is navigated again after a nine-D answer and a cleared cache, so the
            // flag is worked out afresh on each navigation and turns false.
            AnswerFormat("DDDDDDDDD");
            _parts.Get<ISettingsService>().ClearSettingsCache();
            _parts.Navigate("PopupRegion", "WashAreaPatientIdAddEditView");
            Assert.False(screen.IsNHSFormat);
        }
    }
}
