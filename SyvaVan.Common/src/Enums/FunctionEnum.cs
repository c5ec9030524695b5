/*
 * Three functions numbered 0 to 2, with SetChecking as default.
 */
namespace SyvaVan.Common.Enums
{
    public enum FunctionEnum
    {
        SetChecking = 0,
        Implant = 1,
        MachineProgram = 2
    }
}
