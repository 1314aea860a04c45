/*
 * The sky objects that augmented sky offers: built-in ones and the user's own, from the
 * "Sky Objects" folders of the host. A built-in object's folder names its blend mode (see
 * AugmentedSkyBlendModes).
 */
using Common.Infrastructure.ApplicationEnvironment;

namespace Luminar4.Filters.Models.Textures
{
    internal class AugmentedSkyResourcesProvider : TexturesResourcesProvider
    {
        public AugmentedSkyResourcesProvider(IPathsProvider pathsProvider)
            : base(pathsProvider, "Sky Objects")
        {
        }
    }
}
