/*
 * Creates a ResourceTypeBase subclass whose constructor passes the base its own type and nothing
 * else.
 */
using System.Resources;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    internal sealed class CommandListWindowResources : ResourceTypeBase
    {
        public CommandListWindowResources()
            : base(typeof(CommandListWindowResources))
        {
        }
    }
}
