/*
 * Lists the two tool kinds. DiskDefrag has the value zero, so it is also the value of any unset
 * field.
 */
namespace Tooling
{
    internal enum ToolKind
    {
        DiskDefrag,

        ProgramAccelerator
    }
}
