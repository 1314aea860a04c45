/*
 * Ties a filter's effect to a List<float> value through OptionalDataModel and adds no behaviour of
 * its own.
 */
using System.Collections.Generic;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Luminar.Filters.Models.Effects;

namespace Luminar4.Filters.DataModels
{
    public class CurvesDataModel : OptionalDataModel<List<float>>
    {
        public CurvesDataModel(IFilterModel filter, IEffectDTO effect) : base(filter, effect)
        {
        }
    }
}
