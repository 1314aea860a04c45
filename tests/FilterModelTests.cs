/*
 * Exercises filter models built straight from a MainFilterDTO. Remove Color Cast must enable its
 * Color effect only for removal method 2, both when it is built and after a later change. B&W
 * Conversion ties its Apply checkbox to effect edits, to deletion and to its one toggle button,
 * which also drives navigation. Lens Geometry filters its shown effects by the document's current
 * layer, and a plain FilterModel reports its NameOriginal with the document Guid when advanced
 * settings open. Each model gets a fresh FiltersGroupModel, a null fourth argument and an
 * EffectsFactory over a QueueDispatcher, which these tests never drain.
 */
using System.Linq;
using Common.Core.Documents;
using Common.Core.DTO;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Luminar.Filters.Models;
using FilterModel = Luminar4.Filters.Models.Filters.FilterModel;
using Luminar4.Filters.Factories;
using Luminar4.Filters.Models.Filters;
using Luminar4.Filters.ViewModels.Buttons;
using Xunit;

namespace Luminar4.Filters.Tests
{
    public class RemoveColorCastModelTests
    {
        /// <summary>
        /// The ComboBox RemovalMethod effect goes in first and the Color slider second. The slider
        /// carries no value, because only its IsEnabled state is checked.
        /// </summary>
        private static RemoveColorCastModel Create(double removalMethod)
        {
            var dto = new MainFilterDTO { Name = "Remove Color Cast" };
            dto.Effects.Add(new EffectDTO { EffectType = EffectType.ComboBox, ParamName = "RemovalMethod", Value = removalMethod });
            dto.Effects.Add(new EffectDTO { EffectType = EffectType.Slider, ParamName = "Color" });
            return new RemoveColorCastModel(new FiltersGroupModel(), dto, new ImageDocument(new Layer()), null, new EffectsFactory(new QueueDispatcher()));
        }

        /// <summary>
        /// Methods 0 and 1 leave Color disabled and method 2 enables it.
        /// </summary>
        [Theory]
        [InlineData(0, false)]
        [InlineData(1, false)]
        [InlineData(2, true)]
        public void Construction_EnablesColorOnlyForThirdMethod(double removalMethod, bool expectedEnabled)
        {
            var model = Create(removalMethod);

            Assert.Equal(expectedEnabled, model.Color.IsEnabled);
        }

        /// <summary>
        /// Each case starts from the opposite state, so a pass proves the change did the work.
        /// Moving from 2 (enabled) to 0 or 1 must disable Color, and moving from 0 to 2 must enable
        /// it.
        /// </summary>
        [Theory]
        [InlineData(2, 0, false)]
        [InlineData(2, 1, false)]
        [InlineData(0, 2, true)]
        public void RemovalMethodChange_EnablesColorOnlyForThirdMethod(double initialMethod, double newMethod, bool expectedEnabled)
        {
            var model = Create(initialMethod);

            // The new value goes through the model's own RemovalMethod effect, so it is the
            // model's reaction to that change that must set Color.IsEnabled.
            model.RemovalMethod.UpdateValue(newMethod, false);

            Assert.Equal(expectedEnabled, model.Color.IsEnabled);
        }
    }

    public class BWConversionFilterModelTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so these DTOs and this document start
        /// fresh every time.
        /// </summary>
        private readonly ImageDocument _document = new ImageDocument(new Layer());
        private readonly EffectDTO _apply = new EffectDTO { EffectType = EffectType.CheckBox, ParamName = "Apply", Name = "Apply" };
        private readonly EffectDTO _amount = new EffectDTO { EffectType = EffectType.Slider, ParamName = "Amount", Name = "Amount", IsHidden = true };

        /// <summary>
        /// The apply value is written into the shared _apply DTO. Assertions on _apply.Value then
        /// read the very object the model changes.
        /// </summary>
        private BWConversionFilterModel Create(double apply)
        {
            _apply.Value = apply;
            var dto = new MainFilterDTO { Name = "B&W Conversion" };
            dto.Effects.Add(_apply);
            dto.Effects.Add(_amount);
            return new BWConversionFilterModel(new FiltersGroupModel(), dto, _document, null, new EffectsFactory(new QueueDispatcher()));
        }

        /// <summary>
        /// The model must expose exactly one filter item, and that item must be the
        /// EnableBWButtonViewModel.
        /// </summary>
        private static EnableBWButtonViewModel GetButton(BWConversionFilterModel model)
        {
            return Assert.IsType<EnableBWButtonViewModel>(Assert.Single(model.GetFilterItems()));
        }

        /// <summary>
        /// Apply starts at 0. Editing Amount to 20 must switch it to 1, while an Amount of 0 leaves
        /// it at 0. In both cases the amount effect must reach the document's FiltersService.
        /// </summary>
        [Theory]
        [InlineData(20, 1)]
        [InlineData(0, 0)]
        public void UpdateEffect_ChangedEffectSwitchesApplyOn(double amount, double expectedApply)
        {
            var model = Create(0);
            _amount.Value = amount;

            model.UpdateEffect(_amount);

            Assert.Equal(expectedApply, _apply.Value);
            Assert.Contains(_amount, ((FiltersService)_document.FiltersService).UpdatedEffects);
        }

        /// <summary>
        /// Apply starts at 1, and the button is fetched before Delete so the test can check that
        /// the same button gets unchecked.
        /// </summary>
        [Fact]
        public void Delete_SwitchesApplyAndButtonOff()
        {
            var model = Create(1);
            var button = GetButton(model);

            model.Delete();

            Assert.Equal(0, _apply.Value);
            Assert.False(button.IsChecked);
        }

        /// <summary>
        /// Switching on (Apply 0 to 1) must leave navigation at MoveTexture, and switching off (1
        /// to 0) must go to Main.
        /// </summary>
        [Theory]
        [InlineData(0, 1, NavigationToViewEnum.MoveTexture)]
        [InlineData(1, 0, NavigationToViewEnum.Main)]
        public void ConvertButton_FlipsApplyAndNavigatesToMainOnlyWhenSwitchingOff(double apply, double expectedApply, NavigationToViewEnum expectedModule)
        {
            var button = GetButton(Create(apply));
            // Setting the module before the command makes the result independent of where an
            // earlier test left the singleton.
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.MoveTexture);

            button.CheckCommand.Execute();

            Assert.Equal(expectedApply, _apply.Value);
            // IsChecked must follow Apply: it is checked only when Apply is 1.
            Assert.Equal(expectedApply == 1, button.IsChecked);
            Assert.Equal(expectedModule, NavigationManager.Instance.CurrentModule);
        }
    }

    public class LensGeometryFilterModelTests
    {
        /// <summary>
        /// Asks the model which of its effects the panel shows.
        /// </summary>
        private class ShownEffectsModel : LensGeometryFilterModel
        {
            public ShownEffectsModel(MainFilterDTO filter, ImageDocument document)
                : base(new FiltersGroupModel(), filter, document, null, new EffectsFactory(new QueueDispatcher()))
            {
            }

            /// <summary>
            /// Runs each effect through CheckCondition and keeps the ParamNames of those that pass,
            /// in Effects order.
            /// </summary>
            public string[] ShownEffects => Effects.Where(CheckCondition).Select(x => x.ParamName).ToArray();
        }

        // Raw image layers show every effect, other image layers all but the raw-only ones, and a
        // lens blur layer none.
        [Theory]
        [InlineData(LayerTypeEnum.Image, true, new[] { "Distortion", "AutoLensCorrectionOn" })]
        [InlineData(LayerTypeEnum.Image, false, new[] { "Distortion" })]
        [InlineData(LayerTypeEnum.LensBlur, true, new string[0])]
        public void ShownEffects_FollowTheCurrentLayer(LayerTypeEnum layerType, bool isRaw, string[] expectedEffects)
        {
            var layer = new Layer { LayerType = layerType, ImageSource = new LayerImageSource { IsRaw = isRaw } };
            var filter = TestFilters.Create(FilterType.LensGeometry, TestFilters.Slider("Distortion"), TestFilters.Slider("AutoLensCorrectionOn"));

            var model = new ShownEffectsModel(filter, new ImageDocument(layer));

            // The arrays are compared in order, so the expected names must appear as they do in
            // the DTO.
            Assert.Equal(expectedEffects, model.ShownEffects);
        }
    }

    public class AdvancedSettingsTests
    {
        [Fact]
        public void AdvancedSettingsOpened_ReportsOriginalNameAndDocument()
        {
            var document = new ImageDocument(new Layer());
            var dto = new MainFilterDTO { Name = "Shown Name", NameOriginal = "OriginalName" };
            // This FilterModel is the Luminar4 type picked by the using alias, not the one in
            // Luminar.Filters.Models.
            var model = new FilterModel(new FiltersGroupModel(), dto, document, null, new EffectsFactory(new QueueDispatcher()));

            model.AdvancedSettingsOpened();

            // The recorded tuple must hold NameOriginal, not the shown Name, together with the
            // document's Guid.
            Assert.Equal(new[] { ("OriginalName", document.Guid) }, ((FiltersService)document.FiltersService).OpenedAdvancedSettings);
        }
    }
}
