/*
 * Lists the kinds of reply to a device command, numbered from 0 for no response up to 6 for
 * unknown.
 */
namespace CALLALIO.Device.Interface.Common
{
    public enum eCommandResponse : int
    {
        ecrNoResponse = 0,
        ecrACK,
        ecrNAK,
        ecrNCOMP,
        ecrDataCorrectLength,
        ecrDataIncorrectLength,
        ecrUnknown
    }
}
