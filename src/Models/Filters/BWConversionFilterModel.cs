/*
 * Adds an enable button to the filter's panel, built around the effect named "Apply", and keeps
 * that effect out of the effects that CheckCondition accepts. The button is created on first use
 * and the same instance is shared by every method. Effect edits and preparing for mask editing
 * switch it on, Delete switches it off, and document checks and resets call its Reinit.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar4.Filters.ViewModels;
using Luminar4.Filters.ViewModels.Buttons;

namespace Luminar4.Filters.Models.Filters
{
    internal class BWConversionFilterModel : FilterModel
    {
        /// <summary>
        /// Param name of the effect behind the enable button, and the name that CheckCondition
        /// rejects.
        /// </summary>
        private const string ApplyEffectName = "Apply";
        /// <summary>
        /// Cached result of GetEffect for the "Apply" effect, filled on the first read of
        /// ApplyModel.
        /// </summary>
        private EffectModel _applyModel;
        private EnableBWButtonViewModel _button;

        private EnableBWButtonViewModel EnableButton
        {
            // The first read looks up the "Apply" effect and stores the button, so later
            // SetEnabled and Reinit calls all act on that one instance.
            get { return _button ?? (_button = new EnableBWButtonViewModel(GetEffect(ApplyEffectName))); }
        }

        private EffectModel ApplyModel
        {
            get { return _applyModel ?? (_applyModel = GetEffect(ApplyEffectName)); }
        }

        public BWConversionFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager,
            IEffectsFactory effectsFactory) : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {

        }

        public override List<IFilterItem> GetFilterItems()
        {
            var filterItems = base.GetFilterItems();
            // Index 0 puts the button ahead of every item the base list returns.
            filterItems.Insert(0, EnableButton);
            return filterItems;
        }

        public override void CheckFilterEnable(IImageDocument document)
        {
            // The new document is set first, so the button's Reinit runs after the switch.
            base.SetDocument(document);
            EnableButton.Reinit();
        }

        public override void UpdateEffect(IEffectDTO effect)
        {
            effect.IsEffectChanged();

            // Any changed effect turns the button on before the base applies the update.
            if (effect.IsEffectChanged())
                EnableButton.SetEnabled(true);

            base.UpdateEffect(effect);
        }

        public override void PrepareModelForEditMask()
        {
            base.PrepareModelForEditMask();
            EnableButton.SetEnabled(true);
        }

        public override void Reset()
        {
            base.Reset();
            EnableButton.Reinit();
        }

        public override void Delete()
        {
            base.Delete();
            EnableButton?.SetEnabled(false);
        }

        protected override bool CheckCondition(IEffectModel effectModel)
        {
            // An effect passes only if the base accepts it and its param name is not "Apply".
            return base.CheckCondition(effectModel) && effectModel.ParamName != ApplyEffectName;
        }
    }
}
