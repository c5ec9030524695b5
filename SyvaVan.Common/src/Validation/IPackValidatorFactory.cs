/*
 * Validate yields an int, which FailureReasons takes back together with a location type and
 * status, returning a string.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Validation
{
    public interface IPackValidatorFactory
    {
        int Validate();
        string FailureReasons(int result, TrackedEntityTypeEnum locationType, TrackedEntityStatusEnum status);
    }
}
