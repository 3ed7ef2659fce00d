/*
 * Two access kinds with fixed values: File is 0 and Stream is 1.
 */
namespace Cydanor.Media.Provider
{
    public enum FileSourceAccessType
    {
        File = 0,
        Stream = 1,
    }
}
