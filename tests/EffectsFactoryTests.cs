/*
 * Tests how EffectsFactory turns an effect description into a model: by EffectType, by the runtime
 * type of the optional data, or by name for special effects such as exposure and sky enhancer.
 * Unknown kinds throw. The sky enhancer's enabled state is settled through the dispatcher, and
 * depends on whether the background layer at or below the current layer has sky.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Common.Core.Documents;
using Common.Core.DTO;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Luminar.Filters.Models;
using Luminar.Filters.Models.Effects;
using Luminar4.Filters.DataModels;
using Luminar4.Filters.Factories;
using Luminar4.Filters.Models.Effects;
using Xunit;

namespace Luminar4.Filters.Tests
{
    public class EffectsFactoryTests
    {
        /// <summary>
        /// TakeNext hands back the next action the models post, which the test then runs itself.
        /// </summary>
        private readonly QueueDispatcher _dispatcher = new QueueDispatcher();

        private IEffectModel Create(EffectDTO effect, ImageDocument document = null)
        {
            // Each call makes a new factory but shares one dispatcher, so posted work can be
            // pulled from _dispatcher; without a document, one with a single plain layer is used.
            return new EffectsFactory(_dispatcher).CreateEffect(effect, document ?? new ImageDocument(new Layer()), null);
        }

        [Theory]
        [InlineData(EffectType.Slider, typeof(SliderModel))]
        [InlineData(EffectType.ComboBox, typeof(ComboBoxModel))]
        [InlineData(EffectType.CheckBox, typeof(CheckBoxModel))]
        [InlineData(EffectType.ToggleButton, typeof(ToggleButtonModel))]
        public void CreateEffect_GivesModelOfEffectType(EffectType effectType, Type expectedType)
        {
            var model = Create(new EffectDTO { EffectType = effectType, EffectName = "MIPLSomeEffect" });

            Assert.IsType(expectedType, model);
        }

        /// <summary>
        /// A float list gives the curves model; a string, and also null, gives the string model.
        /// </summary>
        public static IEnumerable<object[]> OptionalDataCases => new[]
        {
            new object[] { new List<float> { 0f, 1f }, typeof(CurvesDataModel) },
            new object[] { "sky.jpg", typeof(OptionalDataModel<string>) },
            new object[] { null, typeof(OptionalDataModel<string>) },
        };

        [Theory]
        [MemberData(nameof(OptionalDataCases))]
        public void CreateEffect_OptionalData_GivesModelOfDataType(object data, Type expectedType)
        {
            var model = Create(new EffectDTO { EffectType = EffectType.OptionalData, OptionalData = data });

            Assert.IsType(expectedType, model);
        }

        [Fact]
        public void CreateEffect_Exposure_FormatsWithTwoDecimals()
        {
            var model = (ISliderEffectModel)Create(new EffectDTO { EffectType = EffectType.Slider, EffectName = "MIPLExposureEffect" });

            // Formatting 1.234 gives 1.23; the invariant culture fixes the decimal separator.
            Assert.Equal("1.23", string.Format(CultureInfo.InvariantCulture, model.ValueFormatString, 1.234));
        }

        /// <summary>
        /// An int payload for OptionalData and an EffectType outside the enum must both throw
        /// rather than give a model.
        /// </summary>
        public static IEnumerable<object[]> UnknownEffects => new[]
        {
            new object[] { new EffectDTO { EffectType = EffectType.OptionalData, OptionalData = 5 } },
            new object[] { new EffectDTO { EffectType = (EffectType)99 } },
        };

        [Theory]
        [MemberData(nameof(UnknownEffects))]
        public void CreateEffect_UnknownEffect_Throws(EffectDTO effect)
        {
            Assert.Throws<NotImplementedException>(() => Create(effect));
        }

        [Theory]
        [InlineData(false, true, true)]
        [InlineData(true, true, true)]
        [InlineData(true, false, false)]
        public void SkyEnhancer_FollowsSkyOfBackgroundAtOrBelowCurrentLayer(bool currentIsAbove, bool hasSky, bool expectedEnabled)
        {
            var background = new Layer { LayerType = LayerTypeEnum.Background, HasSky = hasSky };
            var document = currentIsAbove ? new ImageDocument(background, new Layer()) : new ImageDocument(background);
            var raised = new List<bool>();

            // In both layouts the background's HasSky alone decides the result.
            var model = Create(new EffectDTO { EffectType = EffectType.Slider, EffectName = "MIPLSkyEnhancerEffect" }, document);
            // The handler is attached before the posted action runs, so the one raised value comes
            // from that action.
            model.IsEnabledChanged += raised.Add;
            _dispatcher.TakeNext()();

            Assert.IsType<SkyEnhancerEffect>(model);
            Assert.Equal(new[] { expectedEnabled }, raised);
            Assert.Equal(expectedEnabled, model.IsEnabled);
        }

        [Fact]
        public void SkyEnhancer_WithoutBackgroundAtOrBelowCurrentLayer_StaysDisabled()
        {
            var skyBelow = new Layer { LayerType = LayerTypeEnum.Image, HasSky = true };
            var current = new Layer { LayerType = LayerTypeEnum.Adjustment };
            var backgroundAbove = new Layer { LayerType = LayerTypeEnum.Background, HasSky = true };
            // The middle layer is made current: an image layer with sky lies below it and a
            // background with sky lies above, and neither may enable the effect.
            var document = new ImageDocument(skyBelow, current, backgroundAbove) { CurrentLayer = current };

            var model = Create(new EffectDTO { EffectType = EffectType.Slider, EffectName = "MIPLSkyEnhancerEffect" }, document);

            // A null result means nothing was posted, so IsEnabled keeps its initial false.
            Assert.Null(_dispatcher.TakeNext(300));
            Assert.False(model.IsEnabled);
        }
    }
}
