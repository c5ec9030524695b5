/*
 * Validates a patient ID transfer object against the patient ID format chosen in settings, using
 * FluentValidation rules that all sit in one rule set named after ValidationLevel.Basic, so they
 * run only when a caller asks for that rule set. Each condition reads the settings through the
 * injected reader while validation runs, not once in the constructor. The Basic formats check a
 * single field, while the NHS formats check three separate parts. Confirmation checks compare each
 * entered field with its confirm copy when the wash-area confirmation setting is on.
 */
namespace SyvaVan.Common.Validation.Theatre
{
    using Agatha.Common;
    using FluentValidation;
    using SyvaVan.Common.TransferObjects.Theatre;
    using Enums;
    public sealed class WashAreaPatientIdValidator : AbstractValidator<PatientIdDTO>
    {
        /// <summary>
        /// Each pattern uses *, so it also accepts an empty string, and the length rules are what
        /// require a minimum size.
        /// </summary>
        private const string BasicNumeric = "^[0-9]*$";
        private const string BasicAlphanumeric = "^[0-9A-Za-z]*$";
        private const string NHSNumeric = "^[0-9]*$";
        private const string NHSAlphanumeric = "^[0-9A-Za-z]*$";

        /// <summary>
        /// The reader is captured by the When lambdas, so it must stay usable for as long as this
        /// validator is used.
        /// </summary>
        public WashAreaPatientIdValidator(ISettingsReader settingReader)
        {
            this.RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // The format check is an exact, case-sensitive comparison with the enum member's
                // name. A setting such as "basicnumeric" matches no format, which leaves only the
                // confirmation rules active. A null ID passes Length, but an empty string fails
                // because 0 is below 5.
                RuleFor(e => e.PatientIdField).Length(5, 50)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.BasicNumeric.ToString());

                RuleFor(e => e.PatientIdField).Length(5, 50)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.BasicAlphanumeric.ToString());

                // The condition depends only on the boolean setting, not on the format. A null
                // field is equal to a null confirm field.
                RuleFor(e => e.ConfirmIdField).Equal(e => e.PatientIdField)
                    .When(e => settingReader.GetBooleanSetting(SettingEnum.WashAreaConfirmPatientIDs));

                // With Basic numeric, "12345" passes both rules, while "1234a" passes Length(5,
                // 50) and fails this pattern, giving this message.
                RuleFor(e => e.PatientIdField).Matches(BasicNumeric)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.BasicNumeric.ToString())
                    .WithMessage("PatientId should be Basic numeric Only Format");

                RuleFor(e => e.PatientIdField).Matches(BasicAlphanumeric)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.BasicAlphanumeric.ToString())
                    .WithMessage("PatientId should be Basic Alpha numeric Only Format");

                // Length(3) means exactly three characters. The NHS formats split the ID into
                // parts of 3, 3 and 4 characters, ten in all.
                RuleFor(e => e.PatientIdField1).Length(3)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSNumeric.ToString());

                RuleFor(e => e.PatientIdField2).Length(3)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSNumeric.ToString());

                RuleFor(e => e.PatientIdField3).Length(4)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSNumeric.ToString());

                // These length rules repeat the NHS numeric ones under the alphanumeric format, so
                // both NHS formats share the 3-3-4 split.
                RuleFor(e => e.PatientIdField1).Length(3)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSAlphanumeric.ToString());

                RuleFor(e => e.PatientIdField2).Length(3)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSAlphanumeric.ToString());

                RuleFor(e => e.PatientIdField3).Length(4)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSAlphanumeric.ToString());

                // Each part is compared with its own confirm part, so one wrong part reports only
                // that part's message.
                RuleFor(e => e.ConfirmIdField1).Equal(e => e.PatientIdField1)
                    .When(e => settingReader.GetBooleanSetting(SettingEnum.WashAreaConfirmPatientIDs))
                    .WithMessage("ConfirmId field 1 doesn't match PatientId field 1");

                RuleFor(e => e.ConfirmIdField2).Equal(e => e.PatientIdField2)
                    .When(e => settingReader.GetBooleanSetting(SettingEnum.WashAreaConfirmPatientIDs))
                    .WithMessage("ConfirmId field 2 doesn't match PatientId field 2");

                RuleFor(e => e.ConfirmIdField3).Equal(e => e.PatientIdField3)
                    .When(e => settingReader.GetBooleanSetting(SettingEnum.WashAreaConfirmPatientIDs))
                    .WithMessage("ConfirmId field 3 doesn't match PatientId field 3");


                // With NHS numeric, parts "123", "456" and "7890" pass. "12a" passes Length(3) but
                // fails this pattern.
                RuleFor(e => e.PatientIdField1).Matches(NHSNumeric)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSNumeric.ToString())
                    .WithMessage("PatientId should be NHS numeric Only Format");

                RuleFor(e => e.PatientIdField2).Matches(NHSNumeric)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSNumeric.ToString())
                    .WithMessage("PatientId should be NHS numeric Only Format");

                RuleFor(e => e.PatientIdField3).Matches(NHSNumeric)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSNumeric.ToString())
                    .WithMessage("PatientId should be NHS numeric Only Format");

                // Letters of either case are allowed here, so "AB1" passes, while "AB-" fails the
                // pattern.
                RuleFor(e => e.PatientIdField1).Matches(NHSAlphanumeric)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSAlphanumeric.ToString())
                    .WithMessage("PatientId should be NHS Alpha numeric Only Format");

                RuleFor(e => e.PatientIdField2).Matches(NHSAlphanumeric)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSAlphanumeric.ToString())
                    .WithMessage("PatientId should be NHS Alpha numeric Only Format");

                RuleFor(e => e.PatientIdField3).Matches(NHSAlphanumeric)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSAlphanumeric.ToString())
                    .WithMessage("PatientId should be NHS Alpha numeric Only Format");

            });
        }
    }
}
