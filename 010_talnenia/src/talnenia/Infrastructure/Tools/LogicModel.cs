/*
 * The engine profiles the PC status page runs the memory and storage tools with. Their names are
 * not in the tree, so each holds its own name.
 */
namespace talnenia.Infrastructure.Tools
{
    public static class LogicModel
    {
        public const string _STORAGEINFO = nameof(_STORAGEINFO);
        public const string _MEMINFO = nameof(_MEMINFO);
    }
}
