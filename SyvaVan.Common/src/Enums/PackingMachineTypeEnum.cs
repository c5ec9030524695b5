/*
 * Packing machine kinds: VacuumPackMachine is 0 and TyphoonPackMachine is 1.
 */
namespace SyvaVan.Common.Enums
{
    public enum PackingMachineTypeEnum
    {
        VacuumPackMachine,
        TyphoonPackMachine
    }
}
