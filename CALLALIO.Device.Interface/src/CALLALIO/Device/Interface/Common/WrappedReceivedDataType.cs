/*
 * Declares DataReceivedType, a parameterless void delegate for callbacks that carry no data.
 */
namespace CALLALIO.Device.Interface.Common
{
    public delegate void DataReceivedType();
}
