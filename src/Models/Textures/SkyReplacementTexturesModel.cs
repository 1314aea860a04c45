/*
 * Textures model for sky replacement. It inherits selection, custom-folder checks and resource
 * listing from TexturesModel, and reads and stores the custom texture path in its own settings
 * entry, separate from the augmented-sky one.
 */
using Common.Core.Storages.Files;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Settings;
using Luminar.Filters.Models.Effects;

namespace Luminar4.Filters.Models.Textures
{
    internal class SkyReplacementTexturesModel : TexturesModel
    {
        /// <summary>
        /// Custom files keep the base class's null category, since CreateCustomResourceInfo is not
        /// overridden here.
        /// </summary>
        public SkyReplacementTexturesModel(OptionalDataModel<string> datamodel,
            ICommonSettings settings,
            IPathsProvider pathsProvider, 
            SkyReplacementResourcesProvider resourcesProvider)
            : base(datamodel, settings, resourcesProvider)
        {
        }

        public override void SaveToSettings(string pathToFile)
        {
            Settings.SetCustomSkyTexture(pathToFile);
        }

        public override string GetCustomTextureFilePath()
        {
            return Settings.GetCustomSkyTexture();
        }
    }
}
