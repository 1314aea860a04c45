/*
 * Tests the texture models for Augmented Sky and Sky Replacement. For Augmented Sky, SetTexture
 * must pick the blend type from the resource category, clear the corners checkbox and set the path
 * and name, all inside one LayersManager update. A null resource or one with an empty path must
 * leave things unchanged, custom files get a category by extension, and saved custom paths must
 * stay apart from Sky Replacement's. For Sky Replacement, the tests cover change detection on a
 * real custom folder, LoadOriginal, and the name built for a history step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Documents;
using Common.Core.DTO;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Settings;
using Luminar.Filters.Models.Effects;
using Luminar4.Filters.History;
using Luminar4.Filters.Models.Textures;
using Xunit;

namespace Luminar4.Filters.Tests
{
    public class AugmentedSkyTexturesModelTests
    {
        private const string OldPath = "/old/Old.png";

        private readonly ImageDocument _document = new ImageDocument(new Layer());
        /// <summary>
        /// The blend type starts at 9 and the corners checkbox at 1, values SetTexture is expected
        /// to overwrite.
        /// </summary>
        private readonly ComboBoxModel _blendType = new ComboBoxModel(null, new EffectDTO { Value = 9 });
        private readonly CheckBoxModel _useCorners = new CheckBoxModel(null, new EffectDTO { Value = 1 });
        private readonly OptionalDataModel<string> _texture = new OptionalDataModel<string>(null, new EffectDTO { OptionalData = OldPath, OptionalDataInfo = "Old.png" });
        /// <summary>
        /// One settings instance is shared, so the save test can show that two models store their
        /// paths under separate entries.
        /// </summary>
        private readonly ICommonSettings _settings = new CommonSettings();
        private readonly AugmentedSkyTexturesModel _model;

        public AugmentedSkyTexturesModelTests()
        {
            var paths = new PathsProvider("/resources", "/user");
            _model = new AugmentedSkyTexturesModel(_texture, _document, _blendType, _useCorners, _settings, paths, new AugmentedSkyResourcesProvider(paths));
        }

        [Fact]
        public void SetTexture_UpdatesEffectsThenNameAndPathInsideUpdateBracket()
        {
            var manager = (LayersManager)_document.LayersManager;
            var log = new List<string>();
            // Each handler logs whether the layers manager is mid-update at the moment its value
            // changes.
            _blendType.ValueChanged += () => log.Add("blend, updating " + manager.IsUpdating);
            _useCorners.ValueChanged += () => log.Add("corners, updating " + manager.IsUpdating);
            _texture.ValueChanged += () => log.Add("texture named " + _texture.OptionalDataInfo + ", updating " + manager.IsUpdating);

            _model.SetTexture(new ResourceInfo("/sky/Moon.png", "MULTIPLY"));

            // The order must be blend type, then corners, then texture, with the name already set
            // when the texture changes. All three happen inside the update, which has ended by the
            // time SetTexture returns.
            Assert.Equal(new[] { "blend, updating True", "corners, updating True", "texture named Moon.png, updating True" }, log);
            Assert.False(manager.IsUpdating);
            // The MULTIPLY category gives blend type 2, and the corners checkbox drops from 1 to
            // 0.
            Assert.Equal(2, _blendType.Value);
            Assert.Equal(0, _useCorners.Value);
            Assert.Equal("/sky/Moon.png", _texture.Value);
            Assert.Equal("Moon.png", _model.TextureName);
        }

        /// <summary>
        /// Lighten gives 0, alpha blend 1, Multiply 2, add 3 and screen 4, in any letter case.
        /// Overlay and a null category both give 0.
        /// </summary>
        [Theory]
        [InlineData("Lighten", 0)]
        [InlineData("alpha blend", 1)]
        [InlineData("Multiply", 2)]
        [InlineData("add", 3)]
        [InlineData("sCrEeN", 4)]
        [InlineData("Overlay", 0)]
        [InlineData(null, 0)]
        public void SetTexture_TakesBlendTypeFromCategoryInAnyCasing(string category, double expectedBlendType)
        {
            _model.SetTexture(new ResourceInfo("/sky/Moon.png", category));

            Assert.Equal(expectedBlendType, _blendType.Value);
        }

        /// <summary>
        /// One case passes no resource at all, and the other passes a resource whose path is an
        /// empty string.
        /// </summary>
        public static IEnumerable<object[]> ResourcesWithoutPath => new[]
        {
            new object[] { null },
            new object[] { new ResourceInfo("", "SCREEN") },
        };

        [Theory]
        [MemberData(nameof(ResourcesWithoutPath))]
        public void SetTexture_WithoutResourceOrPath_KeepsTexture(ResourceInfo resource)
        {
            bool changed = false;
            _model.ValueChanged += () => changed = true;

            _model.SetTexture(resource);

            // The model must raise no ValueChanged and keep both the old path and the old name.
            Assert.False(changed);
            Assert.Equal(OldPath, _texture.Value);
            Assert.Equal("Old.png", _model.TextureName);
        }

        /// <summary>
        /// A .jpg file must get SCREEN (4) and a .png file ALPHA BLEND (1), both as categories and
        /// once applied through SetTexture.
        /// </summary>
        [Theory]
        [InlineData("/mine/Moon.jpg", "SCREEN", 4)]
        [InlineData("/mine/Moon.png", "ALPHA BLEND", 1)]
        public void CreateCustomResourceInfo_ImageFileGetsScreenOtherFileAlphaBlend(string path, string expectedCategory, double expectedBlendType)
        {
            var info = _model.CreateCustomResourceInfo(path);
            _model.SetTexture(info);

            Assert.Equal(expectedCategory, info.Category);
            Assert.Equal(expectedBlendType, _blendType.Value);
        }

        [Fact]
        public void SaveToSettings_KeepsCustomPathApartFromSkyReplacement()
        {
            var paths = new PathsProvider("/resources", "/user");
            // Both models share the same texture and settings, so only their own settings entries
            // keep the two paths apart.
            var skyModel = new SkyReplacementTexturesModel(_texture, _settings, paths, new SkyReplacementResourcesProvider(paths));

            _model.SaveToSettings("/mine/Moon.png");
            skyModel.SaveToSettings("/mine/Sunset.jpg");

            Assert.Equal("/mine/Moon.png", _model.GetCustomTextureFilePath());
            Assert.Equal("/mine/Sunset.jpg", skyModel.GetCustomTextureFilePath());
        }
    }

    public class SkyReplacementTexturesModelTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance gives each test its own root, and Dispose deletes it after
        /// the test.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "filters-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string _customFolder;
        private readonly OptionalDataModel<string> _texture = new OptionalDataModel<string>(null, new EffectDTO { OptionalData = "/sky/Old.jpg", OptionalDataInfo = "Old.jpg" });
        private readonly SkyReplacementTexturesModel _model;

        public SkyReplacementTexturesModelTests()
        {
            var paths = new PathsProvider(Path.Combine(_root, "resources"), Path.Combine(_root, "user"));
            // The custom folder is the Skies folder under the user path, where the model looks for
            // custom items.
            _customFolder = Path.Combine(_root, "user", "Skies");
            _model = new SkyReplacementTexturesModel(_texture, new CommonSettings(), paths, new SkyReplacementResourcesProvider(paths));
        }

        public void Dispose()
        {
            if (Directory.Exists(_root))
            {
                Directory.Delete(_root, true);
            }
        }

        private void AddCustomFile(string name)
        {
            Directory.CreateDirectory(_customFolder);
            File.WriteAllText(Path.Combine(_customFolder, name), name);
        }

        [Fact]
        public async Task CheckIsCustomItemsChanged_FirstCheck_ReportsChange()
        {
            AddCustomFile("a.jpg");

            // The very first check must report a change when the folder holds a file.
            Assert.True(await _model.CheckIsCustomItemsChangedAsync());
        }

        [Fact]
        public async Task CheckIsCustomItemsChanged_UnchangedFolder_ReportsNoChange()
        {
            AddCustomFile("a.jpg");
            await _model.CheckIsCustomItemsChangedAsync();

            // A second check with nothing changed on disk must report no change.
            Assert.False(await _model.CheckIsCustomItemsChangedAsync());
        }

        [Fact]
        public async Task CheckIsCustomItemsChanged_AddedFile_ReportsChange()
        {
            AddCustomFile("a.jpg");
            await _model.CheckIsCustomItemsChangedAsync();
            AddCustomFile("b.jpg");

            // A file added after the first check must be reported as a change.
            Assert.True(await _model.CheckIsCustomItemsChangedAsync());
        }

        [Fact]
        public async Task CheckIsCustomItemsChanged_RemovedFolder_ReportsNoChange()
        {
            AddCustomFile("a.jpg");
            await _model.CheckIsCustomItemsChangedAsync();
            Directory.Delete(_customFolder, true);

            // Deleting the whole custom folder after a check must report no change.
            Assert.False(await _model.CheckIsCustomItemsChangedAsync());
        }

        [Fact]
        public void LoadOriginal_ClearsPathAndKeepsName()
        {
            string nameOnChange = null;
            _model.ValueChanged += () => nameOnChange = _model.TextureName;

            // LoadOriginal must set the texture path to an empty string and the name to the given
            // text. The name is already in place when ValueChanged fires.
            _model.LoadOriginal("Original");

            Assert.Equal(string.Empty, _texture.Value);
            Assert.Equal("Original", _model.TextureName);
            Assert.Equal("Original", nameOnChange);
        }

        /// <summary>
        /// "Sunset.jpg" gives "Sky: Sunset", dropping the extension, and a null name gives just
        /// "Sky".
        /// </summary>
        [Theory]
        [InlineData("Sunset.jpg", "Sky: Sunset")]
        [InlineData(null, "Sky")]
        public void TextureHistoryName_IsFilterAndTextureWithoutExtensionOrFilterAlone(string textureName, string expected)
        {
            // The name is set on the shared texture model, and the builder must read it back
            // through _model.
            _texture.SetOptionalDataInfo(textureName);

            Assert.Equal(expected, new TextureHistoryNameBuilder("Sky", _model).GetStepName());
        }
    }
}
