/*
 * Builds a FluentValidation rule set for PackFullDTO, with every rule declared once in the
 * constructor. Text fields get presence, white-space and character checks, measurements must be
 * positive when given, and identifiers are checked for existence through the injected lookup and
 * pack-type services. Three length limits are read from system settings at construction time. Each
 * limit only decides whether the matching injected length validator is consulted, and it also
 * fills in the error text. Type, status and tray status are required, while the other references
 * pass when absent.
 */
using System;
using System.Linq;
using Agatha.Common;
using Castle.Windsor;
using FluentValidation;
using SyvaVan.Common.Validation.Inventory.CustomValidation;
using SyvaVan.Common.Validation.Inventory.Services;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Validation.Inventory
{
    /// <summary>
    /// Sealed validator whose rules stay fixed once the constructor finishes; the settings are
    /// captured at that point, so a later settings change is not seen by an existing instance.
    /// </summary>
    public sealed class PackValidator : AbstractValidator<PackFullDTO>
    {
        public PackValidator(IPackItemTypeService packItemService, ILookupValidator lookupValidator,
            ISettingsReader reader,
            IPackDescriptionLengthValidator packDescriptionLengthValidator, IPackGIAICodeValidator packGIAICodeValidator,
            IPackUserCodeValidator packUserCodeValidator)
        {
            // The second check lets null and empty through so that a missing Name reports only the
            // first message; a value such as "   " passes the first check and fails the second.
            RuleFor(p => p.Name).Must(p => !string.IsNullOrEmpty(p)).WithMessage("The Pack must have a Name")
                .Must(p => string.IsNullOrEmpty(p) || !string.IsNullOrWhiteSpace(p))
                .WithMessage("The Pack Name must not contain only white space");

            // The character check accepts ASCII letters, digits and underscore, so "AB_12" passes
            // and "AB-12" or "Å1" fail; the uniqueness question is answered entirely by the pack
            // item type service.
            RuleFor(p => p.BarcodeId).Must(p => !string.IsNullOrEmpty(p))
                .WithMessage("The Pack must have a Barcode Id")
                .Must(p => string.IsNullOrEmpty(p) || !string.IsNullOrWhiteSpace(p))
                .WithMessage("The Pack Barcode ID must not contain only white space")
                .Must(p => string.IsNullOrEmpty(p) ||
                           p.ToCharArray().All(x =>
                               x == '_' || (x >= 'A' && x <= 'Z') || (x >= 'a' && x <= 'z') ||
                               (x >= '0' && x <= '9')))
                .WithMessage("Only letters and digits are allowes in Pack Barcode ID")
                .Must(p => { return packItemService.IsPackBarcodeUnique(p); })
                .WithMessage("That Pack Barcode has already been assigned to another Pack");

            // Each setting string is parsed once here; the raw string, not the parsed number, is
            // what later appears in the matching error message.
            string packDescriptionLength = reader.GetSetting(SettingType.System, "PackDescriptionLength");
            int packDescr;
            // If the value is not an integer, TryParse returns false and leaves packDescr at 0,
            // which the description rule treats as "no limit configured".
            bool isPackDescrIntValue = int.TryParse(packDescriptionLength, out packDescr);

            string packGIAICodeLength = reader.GetSetting(SettingType.System, "PackGIAICodeLength");
            int packGIAICodeLen;
            bool isPackGIAICodeLengthOk = int.TryParse(packGIAICodeLength, out packGIAICodeLen);

            string packUserCodeLength = reader.GetSetting(SettingType.System, "PackUserCodeLength");
            int packUserCodeLen;
            bool isPackUserCodeLengthOk = int.TryParse(packUserCodeLength, out packUserCodeLen);


            // Description is required, unlike GIAI Code and User Code, which may be empty.
            RuleFor(p => p.Description).Must(p => !string.IsNullOrEmpty(p))
                .WithMessage("The Pack must have a Description")
                .Must(p => string.IsNullOrEmpty(p) || !string.IsNullOrWhiteSpace(p))
                .WithMessage("The Pack Description must not contain only white space")
                .Must(p =>
                {
                    // A setting of "abc", "0" or "-5" makes this rule pass outright; with "50" the
                    // injected validator decides, and this code never compares the length itself.
                    if (!isPackDescrIntValue || packDescr <= 0)
                        return true;
                    return packDescriptionLengthValidator.IsPackDescriptionLengthOk(p);
                }).WithMessage(string.Format(
                    "The Pack Description length should not be exceeding {0} letters. Please change it in the Configuration Settings in the Configuration Area of the program.",
                    packDescriptionLength));

            // GIAI Code is optional: null or empty passes the white-space check, and the length
            // check follows the same skip rule as the description.
            RuleFor(p => p.GIAICode).Must(p => string.IsNullOrEmpty(p) || !string.IsNullOrWhiteSpace(p))
                .WithMessage("The Pack GIAI Code must not contain only white space").Must(p =>
                {
                    if (!isPackGIAICodeLengthOk || packGIAICodeLen <= 0)
                        return true;
                    return packGIAICodeValidator.IsPackGIAICodeLengthOk(p);
                }).WithMessage(string.Format(
                    "The Pack GIAI Code length should not be exceeding {0} letters. Please change it in the Configuration Settings in the Configuration Area of the program.",
                    packGIAICodeLength));

            // User Code has no presence or white-space check, only the configurable length check.
            RuleFor(p => p.UserCode).Must(p =>
            {
                if (!isPackUserCodeLengthOk || packUserCodeLen <= 0)
                    return true;
                return packUserCodeValidator.IsPackUserCodeLengthOk(p);
            }).WithMessage(string.Format(
                "The Pack User Code length should not be exceeding {0} letters. Please change it in the Configuration Settings in the Configuration Area of the program.",
                packUserCodeLength));

            // Null means "not given" and passes; a value of 0 or below fails.
            RuleFor(p => p.Weight)
                .Must(p => !p.HasValue || p.Value > 0)
                .WithMessage("The Weight must be a positive number");

            RuleFor(p => p.Capacity).Must(p => !p.HasValue || p.Value > 0)
                .WithMessage("It is not possible for the Pack's Capacity to be negative or 0");

            RuleFor(p => p.Length).Must(p => !p.HasValue || p.Value > 0.0)
                .WithMessage("It is not possible for the Pack's Length to be negative or 0");

            // Height is checked on the whole DTO rather than on the property, so the failure is
            // not tied to the Height property name.
            RuleFor(p => p).Must(pfdto => !pfdto.Height.HasValue || pfdto.Height == null || pfdto.Height > 0.0)
                .WithMessage("It is not possible for the Pack's Height to be negative or 0");

            RuleFor(p => p).Must(pfdto => !pfdto.Width.HasValue || pfdto.Width == null || pfdto.Width > 0.0)
                .WithMessage("It is not possible for the Pack's Width to be negative or 0");

            // NotEmpty on a Guid rejects Guid.Empty, which is how a missing type shows up here.
            RuleFor(p => p.PackItemTypeID).NotEmpty().WithMessage("The Pack must have a Type");

            // Guid.Empty is let through so a missing type is reported only by the NotEmpty rule
            // above, not also as a type that no longer exists.
            RuleFor(p => p).Must(pfdto => { return pfdto.PackItemTypeID == Guid.Empty || packItemService.DoesTypeExist(pfdto.PackItemTypeID); }).WithMessage("The Pack Type selected does not exist any more in the database, " +
                                                                                                                                                                                            "please select another one or restart the application if you want to remain with this Type.")
                .Must(pfdto =>
                {
                    // The provider check is skipped when there is no type or no provider code; it
                    // applies only when both are set.
                    if (pfdto.PackItemTypeID == Guid.Empty) return true;
                    if (!pfdto.ProviderCode.HasValue) return true;
                    return
                        lookupValidator.DoesProviderHaveThisType(
                            pfdto.PackItemTypeID,
                            pfdto.ProviderCode.Value);
                })
                .WithMessage(
                    "The Pack Provider does not have the selected Pack Type. Please select one of the Pack Types assigned to this Pack Provider.");


            // Status is required, and a non-empty status must also still exist in the lookup data.
            RuleFor(p => p.PackItemStatusID).NotEmpty().WithMessage("The Pack must have a Status")
                .Must(p => lookupValidator.DoesPackItemStatusExist(p))
                .WithMessage("Unable to save the Pack becase the Pack Status selected does not exist any more in the database. Please select another one or restart the application if you want to remain with this Status");


            RuleFor(
                    p => p.TrayStatusID)
                .Must(pts =>
                {
                    // Tray status is required: null fails, and so does a value the lookup no
                    // longer knows, both with the same message.
                    if (!pts.HasValue)
                        return false;
                    return lookupValidator.DoesTrayStatusExist(pts.Value);
                })
                .WithMessage("The Pack must have a Tray Status");

            // The optional references below follow one pattern: null passes, and any set value
            // must still exist according to the lookup validator.
            RuleFor(p => p.PackSizeID).Must(p =>
                    !p.HasValue || lookupValidator.DoesPackSizeExist(p.Value))
                .WithMessage("The Pack Size selected does not exist any more in the database. Please select another one or restart the application if you want to remain with this Size");


            RuleFor(p => p.SealTypeID).Must(p =>
                    !p.HasValue || lookupValidator.DoesSealTypeExist(p.Value))
                .WithMessage("The Seal Type selected does not exist any more in the database. Please select another one or restart the application if you want to remain with this Seal Type");

            RuleFor(p => p.PackQADecisionID).Must(p =>
                    !p.HasValue || lookupValidator.DoesPackQADecisionExist(p.Value))
                .WithMessage("The Pack QA Decision selected does not exist any more in the database. Please select another one or restart the application if you want to remain with this QA Decision");


            RuleFor(p => p.LastPackQAReasonDescriptionID).Must(p =>
                    !p.HasValue ||
                    lookupValidator.DoesPackQAReasonDescriptionExist(p.Value))
                .WithMessage("The Pack QA Decision selected does not exist any more in the database. Please select another one or restart the application if you want to remain with this QA Decision");


            RuleFor(p => p.LastPackFIRDecisionID).Must(p =>
                    !p.HasValue || lookupValidator.DoesPackFIRDecisionExist(p.Value))
                .WithMessage("The Pack FIR  Decision selected does not exist any more in the database. Please select another one or restart the application if you want to remain with this FIR Decision");


            RuleFor(p => p.LastPackFIRReasonDescriptionID).Must(p =>
                    !p.HasValue ||
                    lookupValidator.DoesPackFIRReasonDescriptionExist(p.Value))
                .WithMessage("The Pack FIR Decision selected does not exist any more in the database. Please select another one or restart the application if you want to remain with this FIR Decision");

            // Zero is allowed here, unlike the measurements above, which must be strictly
            // positive.
            RuleFor(p => p.DesignatedSoakTime).Must(p => p >= 0)
                .WithMessage("The Pack Designated Soak Time cannot be negative");

            // Only null, 0, 2 and 4 pass; for example, 1 or 3 fails.
            RuleFor(p => p.IPPackSize)
                .Must(p => !p.HasValue || p.Value == 0 || p.Value == 2 || p.Value == 4)
                .WithMessage(
                    "The Isolation Pack Size is valid only if it has 0, 2 or 4 value. If you are not sure what to select as value then select 0");

            // For both location references, Guid.Empty is treated like null, so only a real,
            // non-empty ID is looked up.
            RuleFor(p => p.PrevPackDefaultLocationID)
                .Must(
                    p =>
                        !p.HasValue || p == Guid.Empty ||
                        lookupValidator.DoesLocationExist(p.Value))
                .WithMessage(
                    "The Pack Default Location selected does not exist any more in the database. Please select another one or restart the application if you want to remain with this Default Location");


            RuleFor(p => p.PrevPackForCaseLocationID).Must(p =>
                !p.HasValue ||
                (p.Value == Guid.Empty || lookupValidator.DoesLocationExist(p.Value)))
                .WithMessage("The Pack For Case Location selected does not exist any more in the database. Please select another one or restart the application if you want to remain with this Pack For Case Location");

            // A null UsedPackItemID passes; otherwise the referenced pack item must still exist.
            RuleFor(p => p).Must(
                    pfdto =>
                        !pfdto.UsedPackItemID.HasValue || pfdto.UsedPackItemID == null ||
                        lookupValidator.DoesPackItemIDExist(pfdto.UsedPackItemID.Value)).WithMessage(
                    "The Pack assigned as Used Pack does not exist any more in the database.");

            RuleFor(p => p).Must(pfdto =>
                {
                    // Null, Gray, Blue and Violet pass; any other value of the enum, including an
                    // undefined numeric value cast to it, fails.
                    if (!pfdto.ForwardephorColor.HasValue || pfdto.ForwardephorColor == null) return true;
                    if (pfdto.ForwardephorColor == ForwardephorColor.Gray || pfdto.ForwardephorColor == ForwardephorColor.Blue) return true;
                    return pfdto.ForwardephorColor == ForwardephorColor.Violet;
                })
                .WithMessage("The Forward Pack Color is not a valid one.");
        }
    }
}
