/*
 * Stand-in for the host's effect models. Each keeps its DTO: the value and the default are read
 * from it, UpdateValue writes it, raises ValueChanged and, when asked, hands the DTO to the parent
 * filter so that the document applies it. The enabled state is the model's own, set by the filter.
 */
using System;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Luminar.Filters.Models.Effects;

namespace Luminar.Filters.Models
{
    public class EffectModel : IEffectModel
    {
        protected readonly IFilterModel Parent;

        public EffectModel(IFilterModel parent, IEffectDTO effect)
        {
            Parent = parent;
            DTO = effect;
        }

        public event Action ValueChanged;
        public event Action<bool> IsEnabledChanged;

        public IEffectDTO DTO { get; private set; }
        public string ParamName => DTO.ParamName;
        public string Name => DTO.Name;
        public string EffectName => DTO.EffectName;
        public bool IsHidden => DTO.IsHidden;
        public bool IsEnabled { get; private set; } = true;
        public double Value => DTO.Value;
        public double DefaultValue => DTO.DefaultValue;

        /// <summary>
        /// With isNeedUpdate the parent filter passes the change on to the document; without it
        /// the value is only stored, for a change that a later update carries.
        /// </summary>
        public virtual void UpdateValue(double value, bool isNeedUpdate)
        {
            DTO.Value = value;
            RaiseValueChanged();
            if (isNeedUpdate)
            {
                Parent?.UpdateEffect(DTO);
            }
        }

        public virtual void Reset()
        {
            DTO.Value = DTO.DefaultValue;
            RaiseValueChanged();
        }

        /// <summary>
        /// Takes a new DTO, or re-reads the current one when given null.
        /// </summary>
        public virtual void UpdateModel(IEffectDTO effect, IImageDocument document)
        {
            if (effect != null)
            {
                DTO = effect;
            }
            RaiseValueChanged();
        }

        public void RaiseIsEnabledChanged(bool isEnabled)
        {
            IsEnabled = isEnabled;
            IsEnabledChanged?.Invoke(isEnabled);
        }

        protected void RaiseValueChanged()
        {
            ValueChanged?.Invoke();
        }
    }
}

namespace Luminar.Filters.Models.Effects
{
    public class SliderModel : EffectModel, ISliderEffectModel
    {
        private const string DefaultValueFormat = "{0:0}";

        public SliderModel(IFilterModel parent, IEffectDTO effect) : base(parent, effect)
        {
        }

        public double Min => DTO.Min;
        public double Max => DTO.Max;
        public virtual string ValueFormatString => DefaultValueFormat;
    }

    /// <summary>
    /// The value is the index of the chosen entry.
    /// </summary>
    public class ComboBoxModel : EffectModel
    {
        public ComboBoxModel(IFilterModel parent, IEffectDTO effect) : base(parent, effect)
        {
        }
    }

    public class CheckBoxModel : EffectModel
    {
        public CheckBoxModel(IFilterModel parent, IEffectDTO effect) : base(parent, effect)
        {
        }
    }

    public class ToggleButtonModel : EffectModel
    {
        public ToggleButtonModel(IFilterModel parent, IEffectDTO effect) : base(parent, effect)
        {
        }
    }

    /// <summary>
    /// An effect whose value is data of its own (a texture path, a curve) kept in the DTO's
    /// optional data, with a text beside it in the optional info.
    /// </summary>
    public class OptionalDataModel<T> : EffectModel
    {
        public OptionalDataModel(IFilterModel parent, IEffectDTO effect) : base(parent, effect)
        {
        }

        /// <summary>
        /// Raised when a reset replaces the data.
        /// </summary>
        public event Action ValueRecreated;

        public new T Value => DTO.OptionalData is T value ? value : default(T);

        public string OptionalDataInfo => DTO.OptionalDataInfo;

        public void SetOptionalDataInfo(string info)
        {
            DTO.OptionalDataInfo = info;
        }

        /// <summary>
        /// Stores the data without telling anyone.
        /// </summary>
        public void SetValue(T value)
        {
            DTO.OptionalData = value;
        }

        public void UpdateValue(T value, bool isNeedUpdate)
        {
            DTO.OptionalData = value;
            RaiseValueChanged();
            if (isNeedUpdate)
            {
                Parent?.UpdateEffect(DTO);
            }
        }

        /// <summary>
        /// Shows the data on the image without making a history step.
        /// </summary>
        public void PreviewUpdateValue(T value)
        {
            DTO.OptionalData = value;
            Parent?.PreviewEffect(DTO);
        }

        /// <summary>
        /// A texture resets to none and a curve to an empty list, read as the default curve, so that
        /// the same kind of model is made from the DTO again.
        /// </summary>
        public override void Reset()
        {
            DTO.OptionalData = typeof(T) == typeof(string) ? null : Activator.CreateInstance(typeof(T));
            DTO.OptionalDataInfo = null;
            ValueRecreated?.Invoke();
            RaiseValueChanged();
        }
    }
}
