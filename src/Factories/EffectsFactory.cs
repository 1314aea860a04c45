/*
 * Builds the effect model for one effect record by switching on its effect type, and for optional
 * data on the runtime type of the payload; slider effects are further specialized by effect name.
 * The dispatcher given at construction is handed only to the sky enhancer slider, which uses it to
 * report its result on the dispatcher's thread. Any type that matches no case ends at the
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Luminar.Filters.Models.Effects;
using Luminar4.Filters.DataModels;
using Luminar4.Filters.Models.Effects;

namespace Luminar4.Filters.Factories
{
	public class EffectsFactory : IEffectsFactory
	{
		private readonly IDispatcher _dispatcher;

		public EffectsFactory(IDispatcher dispatcher)
		{
			_dispatcher = dispatcher;
		}

		public IEffectModel CreateEffect(IEffectDTO effect, IImageDocument document, IFilterModel parent)
		{
			switch (effect.EffectType)
			{
				case EffectType.Slider:
					return CreateSliderModel(parent, effect, document);
				case EffectType.ComboBox:
					return new ComboBoxModel(parent, effect);
				case EffectType.CheckBox:
					return new CheckBoxModel(parent, effect);
				case EffectType.ToggleButton:
					return new ToggleButtonModel(parent, effect);
				case EffectType.OptionalData:
					{
						// A string payload or a null payload both get a string optional-data model
						// and a List<float> gets a curves model; any other payload type breaks out
						// of the switch and reaches the throw below.
						switch (effect.OptionalData)
						{
							case string _:
								return new OptionalDataModel<string>(parent, effect);
							case List<float> _:
								return new CurvesDataModel(parent, effect);
							case null:
								return new OptionalDataModel<string>(parent, effect);
						}
						break;
					}
			}
			throw new NotImplementedException("Type effect not implemented.");
		}

		private SliderModel CreateSliderModel(IFilterModel parent, IEffectDTO effect, IImageDocument document)
		{
			// Names are compared exactly and case-sensitively; every other slider name becomes a
			// plain SliderModel.
			if (effect.EffectName == "MIPLSkyEnhancerEffect")
			{
				return new SkyEnhancerEffect(parent, effect, document, _dispatcher);
			}
			if(effect.EffectName == "MIPLExposureEffect")
			{
				return new ToneEffectModel(parent, effect);
			}
			return new SliderModel(parent, effect);
		}
	}

}
