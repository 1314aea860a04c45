/*
 * Textures model for the augmented-sky filter. Setting a texture also resets two related effects:
 * the blend type is taken from the texture's category and the corner option is set to 0. All of
 * this happens between BeginUpdate and EndUpdate on the document's layers manager. Custom files
 * get a category from their extension, the custom path has its own settings entry, and the
 * document can be replaced later through SetDocument.
 */
using Common.Core.DataModels;
using Common.Core.Helpers.Storages.Utilidades.Paths;
using Common.Core.Interfaces;
using Common.Core.Storages.Files;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Settings;
using Luminar4.Filters.DataModels;
using Luminar.Filters.Models;
using Luminar.Filters.Models.Effects;
using System.IO;
using System.Linq;

namespace Luminar4.Filters.Models.Textures
{
    internal class AugmentedSkyTexturesModel : TexturesModel
    {
        private IImageDocument _document;
        private readonly ComboBoxModel _blendTypeEffect;
        private readonly EffectModel _useCornersEffect;
        private readonly IPathsProvider _pathsProvider;

        public AugmentedSkyTexturesModel(OptionalDataModel<string> datamodel,
            IImageDocument document,
            ComboBoxModel blendTypeEffect,
            EffectModel useCornersEffect,
            ICommonSettings settings,
            IPathsProvider pathsProvider,
            IResourcesProvider resourcesProvider)
            : base(datamodel, settings, resourcesProvider)
        {
            _document = document;
            _blendTypeEffect = blendTypeEffect;
            _useCornersEffect = useCornersEffect;
            _pathsProvider = pathsProvider;
        }

        public override void SetTexture(ResourceInfo resourceInfo)
        {
            // Without a layers manager, the effects are still updated, just outside the update
            // bracket.
            _document.LayersManager?.BeginUpdate(_document);
            // A null resource or category gives the default blend value, 0.
            double blendTypeValue = GetBlendTypeValueFromTexture(resourceInfo?.Category);
            _blendTypeEffect.UpdateValue(blendTypeValue, false);
            _useCornersEffect.UpdateValue(0d, false);
            base.SetTexture(resourceInfo);
            _document.LayersManager?.EndUpdate(_document);
        }

        public override ResourceInfo CreateCustomResourceInfo(string pathToFile)
        {
            // A file whose extension is in the image-types list gets SCREEN, which
            // GetBlendTypeValueFromTexture maps to 4. Any other file keeps ALPHA BLEND, which maps
            // to 1.
            string category = AugmentedSkyBlendModes.AlphaBlend;
            string extension = Path.GetExtension(pathToFile);
            if (ImageFileTypes.GetExtensions(ImageFileTypeEnum.All).Contains(extension))
            {
                category = AugmentedSkyBlendModes.Screen;
            }

            return new ResourceInfo(pathToFile, category);
        }

        public override string GetCustomTextureFilePath()
        {
            return Settings.GetAugmentedSkyTexture();
        }

        public override void SaveToSettings(string pathToFile)
        {
            Settings.SetAugmentedSkyTexture(pathToFile);
        }

        /// <summary>
        /// Replaces the document whose layers manager brackets SetTexture.
        /// </summary>
        public void SetDocument(IImageDocument document)
        {
            _document = document;
        }

        private static double GetBlendTypeValueFromTexture(string textureCategory)
        {
            // The category is upper-cased with the invariant culture, so casing does not matter:
            // "Multiply" gives 2, while null or an unknown category gives 0, the same as LIGHTEN.
            var type = textureCategory?.ToUpperInvariant();
            switch (type)
            {
                case AugmentedSkyBlendModes.Lighten: return 0;
                case AugmentedSkyBlendModes.AlphaBlend: return 1;
                case AugmentedSkyBlendModes.Multiply: return 2;
                case AugmentedSkyBlendModes.Add: return 3;
                case AugmentedSkyBlendModes.Screen: return 4;
                default: return 0;
            }
        }
    }
}
