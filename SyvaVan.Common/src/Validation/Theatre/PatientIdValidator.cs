/*
 * Validates a patient identifier object against the format chosen in settings, with every rule
 * inside one FluentValidation rule set named after ValidationLevel.Basic. The constructor keeps a
 * settings reader and a module. Every rule's When condition reads the settings each time
 * validation runs, so a changed PatientIdFormat or confirm flag takes effect without rebuilding
 * the validator. The module stays fixed for the validator's life. Basic formats check the single
 * PatientIdField, NHS formats check three part fields, and confirm rules compare each confirm
 * field with its matching patient field. Each rule stands alone, so one bad value can produce
 * several errors.
 */
#region

using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Theatre;

#endregion

namespace SyvaVan.Common.Validation.Theatre
{
    public sealed class PatientIdValidator : AbstractValidator<PatientIdDTO>
    {
        /// <summary>
        /// settingReader is called only inside the When lambdas at validation time, not here, while
        /// module decides once whether the Theatre or the WashRoom confirm rules can apply.
        /// </summary>
        public PatientIdValidator(ISettingsReader settingReader, ModuleEnum module)
        {
            // Rules in a named rule set run only when the caller asks for that rule set by name,
            // so a plain validation call checks none of these rules.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // The length bounds are inclusive: with a Basic format '1234' fails and '12345'
                // passes. Every format rule is skipped when IsPatientIdNotAvailable is true.
                RuleFor(e => e.PatientIdField)
                    .Length(5, 50)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat)==PatientIdFormatEnum.BasicNumeric.ToString() && !e.IsPatientIdNotAvailable);

                // Only one of the two Basic length rules can fire, because the setting holds a
                // single format string that is compared with each enum name.
                RuleFor(e => e.PatientIdField)
                    .Length(5, 50)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.BasicAlphanumeric.ToString() && !e.IsPatientIdNotAvailable); ;

                // This Theatre check has no IsPatientIdNotAvailable condition, unlike the WashRoom
                // check below, so in Theatre the confirm field must still equal the patient field
                // when that flag is set.
                RuleFor(e => e.ConfirmIdField)
                    .Equal(e => e.PatientIdField)
                    .When(e => settingReader.GetBooleanSetting(SettingEnum.TheatreConfirmPatientID) && module == ModuleEnum.Theatre);

                RuleFor(e => e.ConfirmIdField)
                    .Equal(e => e.PatientIdField)
                    .When(e => settingReader.GetBooleanSetting(SettingEnum.WashAreaConfirmPatientIDs) && !e.IsPatientIdNotAvailable && module == ModuleEnum.WashRoom);

                // Because of the * the pattern also accepts an empty string, so the minimum length
                // comes from the rule above. '12AB5' passes the length check but fails here with
                // the numeric message, while the alphanumeric rule below accepts it.
                RuleFor(e => e.PatientIdField).Matches("^[0-9]*$")
                    .WithMessage("PatientId should be Basic Numeric Only Format")
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) == PatientIdFormatEnum.BasicNumeric.ToString() && !e.IsPatientIdNotAvailable);

                RuleFor(e => e.PatientIdField).Matches("^[0-9A-Za-z]*$")
                    .WithMessage("PatientId should be Basic Alpha Numeric Only Format")
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) == PatientIdFormatEnum.BasicAlphanumeric.ToString() && !e.IsPatientIdNotAvailable); ;

                // NHS formats split the ID into three parts with exact lengths of 3, 3 and 4, ten
                // characters in all, for example '123', '456', '7890'. A first part of '12' fails
                // here.
                RuleFor(e => e.PatientIdField1)
                    .Length(3)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) == PatientIdFormatEnum.NHSNumeric.ToString() && !e.IsPatientIdNotAvailable);

                RuleFor(e => e.PatientIdField2)
                    .Length(3)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSNumeric.ToString() && !e.IsPatientIdNotAvailable);

                RuleFor(e => e.PatientIdField3)
                    .Length(4)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) == PatientIdFormatEnum.NHSNumeric.ToString() && !e.IsPatientIdNotAvailable);
                // Alphanumeric NHS uses the same 3-3-4 lengths, and only the character set
                // differs, which is checked by the pattern rules further down.
                RuleFor(e => e.PatientIdField1)
                    .Length(3)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSAlphanumeric.ToString() && !e.IsPatientIdNotAvailable);

                RuleFor(e => e.PatientIdField2)
                    .Length(3)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSAlphanumeric.ToString() && !e.IsPatientIdNotAvailable);

                RuleFor(e => e.PatientIdField3)
                    .Length(4)
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSAlphanumeric.ToString() && !e.IsPatientIdNotAvailable);

                // The part confirm rules depend only on the confirm setting and the module, not on
                // PatientIdFormat or IsPatientIdNotAvailable, so they also compare the part fields
                // when a Basic format is set.
                RuleFor(e => e.ConfirmIdField1)
                    .Equal(e => e.PatientIdField1)
                    .WithMessage("ConfirmId field 1 doesn't match PatientId field 1")
                    .When(e => settingReader.GetBooleanSetting(SettingEnum.TheatreConfirmPatientID) && module == ModuleEnum.Theatre);

                RuleFor(e => e.ConfirmIdField2)
                    .Equal(e => e.PatientIdField2)
                    .WithMessage("ConfirmId field 2 doesn't match PatientId field 2")
                    .When(e => settingReader.GetBooleanSetting(SettingEnum.TheatreConfirmPatientID) && module == ModuleEnum.Theatre);

                RuleFor(e => e.ConfirmIdField3)
                    .Equal(e => e.PatientIdField3)
                    .WithMessage("ConfirmId field 3 doesn't match PatientId field 3")
                    .When(e => settingReader.GetBooleanSetting(SettingEnum.TheatreConfirmPatientID) && module == ModuleEnum.Theatre);

                // These are the WashRoom copies of the three Theatre part checks, gated by the
                // wash-area setting. Only one group can apply, because module is fixed when the
                // validator is built.
                RuleFor(e => e.ConfirmIdField1)
                    .Equal(e => e.PatientIdField1)
                    .WithMessage("ConfirmId field 1 doesn't match PatientId field 1")
                    .When(e => settingReader.GetBooleanSetting(SettingEnum.WashAreaConfirmPatientIDs) && module == ModuleEnum.WashRoom);

                RuleFor(e => e.ConfirmIdField2)
                    .Equal(e => e.PatientIdField2)
                    .WithMessage("ConfirmId field 2 doesn't match PatientId field 2")
                    .When(e => settingReader.GetBooleanSetting(SettingEnum.WashAreaConfirmPatientIDs) && module == ModuleEnum.WashRoom);

                RuleFor(e => e.ConfirmIdField3)
                    .Equal(e => e.PatientIdField3)
                    .WithMessage("ConfirmId field 3 doesn't match PatientId field 3")
                    .When(e => settingReader.GetBooleanSetting(SettingEnum.WashAreaConfirmPatientIDs) && module == ModuleEnum.WashRoom);

                // Each part is matched separately, so with '12A', '456', '7890' only the first
                // part fails, and the message does not say which part it was.
                RuleFor(e => e.PatientIdField1).Matches("^[0-9]*$")
                    .WithMessage("PatientId should be NHS Numeric Only Format")
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) == PatientIdFormatEnum.NHSNumeric.ToString() && !e.IsPatientIdNotAvailable);

                RuleFor(e => e.PatientIdField2).Matches("^[0-9]*$")
                    .WithMessage("PatientId should be NHS Numeric Only Format")
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSNumeric.ToString() && !e.IsPatientIdNotAvailable);

                RuleFor(e => e.PatientIdField3).Matches("^[0-9]*$")
                    .WithMessage("PatientId should be NHS Numeric Only Format")
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) == PatientIdFormatEnum.NHSNumeric.ToString() && !e.IsPatientIdNotAvailable);

                // This pattern accepts only ASCII letters and digits, so 'AB1' passes and 'A-1'
                // fails. An empty part passes the pattern but already fails its exact-length rule.
                RuleFor(e => e.PatientIdField1).Matches("^[0-9A-Za-z]*$")
                    .WithMessage("PatientId should be NHS Alpha Numeric Only Format")
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSAlphanumeric.ToString() && !e.IsPatientIdNotAvailable);

                RuleFor(e => e.PatientIdField2).Matches("^[0-9A-Za-z]*$")
                    .WithMessage("PatientId should be NHS Alpha Numeric Only Format")
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) ==
                               PatientIdFormatEnum.NHSAlphanumeric.ToString() && !e.IsPatientIdNotAvailable);

                // The three NHS alphanumeric pattern rules mirror the numeric ones, and a part
                // with a wrong character and a wrong length produces two separate errors.
                RuleFor(e => e.PatientIdField3).Matches("^[0-9A-Za-z]*$")
                    .WithMessage("PatientId should be NHS Alpha Numeric Only Format")
                    .When(e => settingReader.GetStringSetting(SettingEnum.PatientIdFormat) == PatientIdFormatEnum.NHSAlphanumeric.ToString() && !e.IsPatientIdNotAvailable);
            });
        }

        private const string BasicNumeric = "^[0-9]*$";
        private const string BasicAlphanumeric = "^[0-9A-Za-z]*$";
        private const string NHSNumeric = "^[0-9]*$";
        private const string NHSAlphanumeric = "^[0-9A-Za-z]*$";
    }
    }
