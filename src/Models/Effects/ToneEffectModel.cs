/*
 * A slider whose value is shown with exactly two decimal places, so 0.5 displays as "0.50"; in
 * every other respect it behaves as a plain slider.
 */
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Luminar.Filters.Models.Effects;

namespace Luminar4.Filters.Models.Effects
{
	public class ToneEffectModel : SliderModel
	{
		private const string DefaultValueFormat = "{0:0.00}";

		public override string ValueFormatString => DefaultValueFormat;

		public ToneEffectModel(IFilterModel filter, IEffectDTO effect) : base(filter, effect)
		{
		}
	}
}
