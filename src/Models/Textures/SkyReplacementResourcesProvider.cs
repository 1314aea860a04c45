/*
 * The skies that sky replacement offers: built-in ones and the user's own, from the "Skies"
 * folders of the host.
 */
using Common.Infrastructure.ApplicationEnvironment;

namespace Luminar4.Filters.Models.Textures
{
    internal class SkyReplacementResourcesProvider : TexturesResourcesProvider
    {
        public SkyReplacementResourcesProvider(IPathsProvider pathsProvider)
            : base(pathsProvider, "Skies")
        {
        }
    }
}
