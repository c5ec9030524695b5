/*
 * Drives the change-password form from the common ribbon and the contact-email screen through
 * CrossModuleScreens. It also calls the Common validators directly with the module's MEF-composed
 * checks. The constructor answers the password policy and the password entity for the logged-in
 * operator. Tests assert on the requests that reached StandInServer, the permission scans
 * CrossModuleScreens records on save, the validation messages returned, and the contact published
 * by ContactEmailChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.CustomValidation;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// Change my password (from the common ribbon), and the module's server-backed validators
    /// that Common's validators (ChangePasswordValidator, ContactEmailValidator,
    /// NonConformancePackValidator) take through MEF.
    /// </summary>
    public sealed class ChangePasswordTests : IDisposable
    {
        /// <summary>
        /// Composes the ribbon and form view models, the server-backed password, email and
        /// log-number checks, and the contact screen.
        /// </summary>
        private readonly CrossModuleScreens _screens = new CrossModuleScreens(
            typeof(CommonViewModel), typeof(ChangePasswordViewModel), typeof(OldPasswordValidator), typeof(PreviousPasswordValidator),
            typeof(EmailFormatValidator), typeof(EmailWhitelistValidator), typeof(NonConformanceLogNumberValidator), typeof(AddEditEmailContactViewModel));

        /// <summary>
        /// Id of the password entity answered below. It is used to check that the form loaded that
        /// entity and that the history check sends it as LoginId.
        /// </summary>
        private readonly Guid _loginPassword = Guid.NewGuid();

        public ChangePasswordTests()
        {
            // The policy is 8 to 20 characters with a number required; the theory cases below each
            // break it in one way.
            StandInServer.SetAnswer<GetPasswordCriteriaRequest>(new PasswordCriteriaResponse
            {
                PasswordCriteria = new PasswordCriteriaDTO { MinimumPasswordLength = 8, MaximumPasswordLength = 20, RequiresNumber = true }
            });
            StandInServer.SetAnswer<GetPasswordForChangeRequest>(new PasswordForChangeResponse { Entity = new ChangePasswordDTO { Id = _loginPassword } });
        }

        public void Dispose()
        {
            _screens.Dispose();
        }

        private ChangePasswordViewModel Open()
        {
            // Registers the view model as ChangePasswordView before running the ribbon's
            // ChangePasswordCommand, so the command puts this instance into PopupRegion, and
            // returns it.
            var screen = _screens.Parts.AddView("ChangePasswordView", _screens.Parts.Get<IChangePasswordViewModel>());
            ((CommonViewModel)_screens.Parts.Get<ICommonViewModel>()).ChangePasswordCommand.Execute(null);
            return (ChangePasswordViewModel)screen;
        }

        [Fact]
        public void TheRibbonOpensTheFormWithTheSitePolicyAndSavingNeedsAnOperatorWhoMayEditPasswords()
        {
            var screen = Open();

            Assert.Contains(screen, _screens.Parts.ViewsIn("PopupRegion"));
            // The form asks for the password of the logged-in login and builds its policy text
            // from the answered criteria.
            Assert.Equal(_screens.Parts.Authorization.LoginId, CrossModuleScreens.Sent<GetPasswordForChangeRequest>().EntityId);
            Assert.StartsWith("Password must be between 8 and 20 characters", screen.PasswordPolicy);
            Assert.Equal(_loginPassword, screen.Model.Id);
            Assert.Equal(8, screen.Model.PasswordCriteria.MinimumPasswordLength);

            screen.OldPassword = "old secret1";
            screen.NewPassword = "new secret2";
            screen.Confirm = "new secret2";
            screen.SaveCommand.Execute();

            // Valid input leads to exactly one permission scan, asking for EditPassword, and no
            // save request reaches the server here.
            Assert.Equal(new[] { PermissionEnum.EditPassword }, CrossModuleScreens.Permissions(_screens.Scans.Single()));
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SavePasswordForChangeRequest>());
        }

        /// <summary>
        /// Cases in order: no old password, a 6-character password under the minimum of 8, a
        /// password with no number, and a confirmation that does not match.
        /// </summary>
        [Theory]
        [InlineData("", "new secret2", "new secret2")]
        [InlineData("old secret1", "short1", "short1")]
        [InlineData("old secret1", "no number here", "no number here")]
        [InlineData("old secret1", "new secret2", "new secret3")]
        public void APasswordOutsideThePolicyOrUnconfirmedIsNotSaved(string old, string password, string confirm)
        {
            var screen = Open();
            screen.OldPassword = old;
            screen.NewPassword = password;
            screen.Confirm = confirm;

            screen.SaveCommand.Execute();

            // None of these cases gets as far as a permission scan.
            Assert.Empty(_screens.Scans);
        }

        [Fact]
        public void TheServerChecksTheOldPasswordAndThePasswordsUsedBefore()
        {
            // IsValid false marks the old password as wrong, and a true Response means the new
            // password is in the history. The two messages arrive in that order.
            StandInServer.SetAnswer<ValidatePasswordRequest>(new ValidatePasswordResponse { IsValid = false });
            StandInServer.SetAnswer<PreviousPasswordCheckRequest>(new PreviousPasswordResponse { Response = true });
            // The validator gets both checks from the composed parts, so each one sends its own
            // request.
            var validator = new ChangePasswordValidator(_screens.Parts.Get<IOldPasswordValidator>(), _screens.Parts.Get<IPreviousPasswordValidator>());

            var result = validator.Validate(new ChangePasswordDTO { Id = _loginPassword, OldPassword = "old", NewPassword = "used before1" });

            Assert.Equal("old", CrossModuleScreens.Sent<ValidatePasswordRequest>().OldPassword);
            // The history check carries the new password and the login id taken from the DTO's Id.
            var history = CrossModuleScreens.Sent<PreviousPasswordCheckRequest>();
            Assert.Equal("used before1", history.Password);
            Assert.Equal(_loginPassword, history.LoginId);
            Assert.Equal(new[] { "Old password is incorrect", "Password has been used previously" }, result.Errors.Select(e => e.ErrorMessage));
        }

        [Fact]
        public void AContactEmailIsCheckedAgainstTheSiteFormatAndTheWhitelistWhenItIsOn()
        {
            // The settings cache is cleared so these site settings are read. They set an address
            // format of lowercase letters and dots around @, and switch the whitelist on.
            _screens.Parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse
            {
                Entity = new SiteSettingsDTO
                {
                    Settings = new List<SettingDTO>(),
                    SystemSettings = new List<SystemSettingDTO>
                    {
                        new SystemSettingDTO { SystemSetting = SystemSettingEnum.EMAIL_FORMAT_REGEX_CHECK, Value = "^[a-z.]+@[a-z.]+$" },
                        new SystemSettingDTO { SystemSetting = SystemSettingEnum.EmailEnableWhitelistValidation, Value = "True" }
                    }
                }
            });
            StandInServer.SetAnswer<ValidateEmailWhitelistRequest>(new ValidateEmailWhitelistResponse { Response = true });
            var validator = new ContactEmailValidator(_screens.Parts.Get<ISettingsService>(), _screens.Parts.Get<IEmailFormatValidator>(), _screens.Parts.Get<IEmailWhitelistValidator>());

            // A matching address passes and is sent to the whitelist check.
            Assert.True(validator.Validate(new ContactEmailDTO { Name = "Ward 7", Email = "ward.seven@nhs.net" }).IsValid);
            Assert.Equal("ward.seven@nhs.net", CrossModuleScreens.Sent<ValidateEmailWhitelistRequest>().Email);

            // An uppercase W and a digit break the format, and text without @ fails too.
            var wrong = validator.Validate(new ContactEmailDTO { Name = "Ward 7", Email = "Ward7@nhs.net" });
            Assert.Contains("Email is not in a valid format", wrong.Errors.Select(e => e.ErrorMessage));
            Assert.False(validator.Validate(new ContactEmailDTO { Name = "Ward 7", Email = "no address" }).IsValid);
        }

        [Fact]
        public void ANewNonConformanceLogNumberIsAcceptedWithoutAskingTheServer()
        {
            var validator = new NonConformancePackValidator(_screens.Parts.Get<INonConformanceLogNumberValidator>());

            // With IsNewNC set, the log number raises no UniqueCode error and no request reaches
            // the server at all.
            var result = validator.Validate(new NonConformancePackFullDTO { UniqueCode = "NC0001", IsNewNC = true });

            Assert.DoesNotContain(result.Errors, e => e.PropertyName == "UniqueCode");
            Assert.Empty(StandInServer.ReceivedRequests);
        }

        [Fact]
        public void ANewNoteContactIsTakenWithItsNameAndEmailAndHandedBackAsAdded()
        {
            // The DTO passed when opening in Add mode is the same object later published on save,
            // carrying the entered details.
            var contact = new ContactEmailDTO();
            ContactEmailDTO added = null;
            _screens.Parts.Events.GetEvent<ContactEmailChangedEvent>().Subscribe(c => added = c);
            var screen = (AddEditEmailContactViewModel)_screens.Open<IAddEditEmailContactViewModel>("AddEditEmailContactView", new UriQuery { { "IsEditing", "Add" } }, contact);
            Assert.Equal("Add New Contact", screen.EditContactHeaderText);

            screen.Name = "Ward 7";
            screen.Email = "ward7@nhs.net";
            screen.SaveCommand.Execute();

            Assert.Same(contact, added);
            Assert.Equal("ward7@nhs.net", added.Email);
        }

        [Fact]
        public void AContactPickedThenUnpickedLeavesANewContactToAdd()
        {
            // Picking the existing contact's Id fills Name from the answered list. Clearing the Id
            // and typing new details then publishes a contact with an empty Id rather than the
            // picked one.
            var existing = new ContactEmailDTO { Id = Guid.NewGuid(), Name = "Theatres", Email = "theatres@nhs.net" };
            StandInServer.SetAnswer<GetAllOperatorContactEmailRequest>(new OperatorContactEmailListResponse { Entities = new List<ContactEmailDTO> { existing } });
            ContactEmailDTO added = null;
            _screens.Parts.Events.GetEvent<ContactEmailChangedEvent>().Subscribe(c => added = c);
            var screen = (AddEditEmailContactViewModel)_screens.Open<IAddEditEmailContactViewModel>("AddEditEmailContactView", new UriQuery { { "IsEditing", "Add" } }, new ContactEmailDTO());
            Assert.Same(existing, screen.OperatorContactEmailList.Single());

            screen.ExistingRecordId = existing.Id;
            Assert.Equal("Theatres", screen.Name);
            screen.ExistingRecordId = null;
            screen.Name = "Ward 7";
            screen.Email = "ward7@nhs.net";
            screen.SaveCommand.Execute();

            Assert.Equal(Guid.Empty, added.Id);
            Assert.Equal("ward7@nhs.net", added.Email);
        }
    }
}
