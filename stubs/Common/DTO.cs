/*
 * Stand-in for the host's DTOs: plain classes that the host (here the example and the tests)
 * fills. A filter DTO is also a layout, since a filter can carry a mask.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Enums;
using Common.Core.Interfaces.Filters;
using Common.Filters.DataModels;
using Common.Infrastructure.Enums;

namespace Common.Core.DTO
{
    public class MainFilterDTO : IFilterDTO
    {
        public FilterType FilterType { get; set; }
        public string Name { get; set; }
        public string NameOriginal { get; set; }
        public bool IsEnabled { get; set; } = true;
        public double Opacity { get; set; } = 100;
        public string BlendMode { get; set; }
        public object Mask { get; set; }
        public List<IEffectDTO> Effects { get; } = new List<IEffectDTO>();
        public List<EffectsGroup> EffectsGroups { get; } = new List<EffectsGroup>();
        public List<IFilterDTO> SubFilters { get; } = new List<IFilterDTO>();
        public Dictionary<string, object> ExpandedData { get; } = new Dictionary<string, object>();

        /// <summary>
        /// The effects that stand in a group of another type than the given one; with None, every
        /// effect that belongs to a tab or a panel.
        /// </summary>
        public IEnumerable<IEffectDTO> GetGroupedEffects(EffectsGroupType exceptGroupType)
        {
            return EffectsGroups.Where(x => x.GroupType != exceptGroupType).SelectMany(x => x.Effects);
        }
    }

    public class EffectDTO : IEffectDTO
    {
        public EffectType EffectType { get; set; }
        public string EffectName { get; set; }
        public string ParamName { get; set; }
        public string Name { get; set; }
        public bool IsHidden { get; set; }
        public double Value { get; set; }
        public double DefaultValue { get; set; }
        public double Min { get; set; }
        public double Max { get; set; } = 100;
        public object OptionalData { get; set; }
        public string OptionalDataInfo { get; set; }

        public bool IsEffectChanged()
        {
            return System.Math.Abs(Value - DefaultValue) > 1e-5;
        }
    }
}

namespace Common.Filters.DataModels
{
    public class EffectsGroup
    {
        public string GroupName { get; set; }
        public string Color { get; set; }
        public EffectsGroupType GroupType { get; set; }
        public bool IsAdvanced { get; set; }
        public List<IEffectDTO> Effects { get; } = new List<IEffectDTO>();
    }
}
