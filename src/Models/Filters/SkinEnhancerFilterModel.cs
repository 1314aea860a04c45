/*
 * Skin enhancer filter that can be enabled only when the last image layer before the current one
 * contains skin. CheckFilterEnable starts detection on a background task, and the result is
 * applied on the dispatcher. FilterApplicableChanged is raised only when that result differs from
 * the stored flag.
 */
using System;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Luminar.Filters.Models;

namespace Luminar4.Filters.Models.Filters
{
    public class SkinEnhancerFilterModel : FilterModel
    {
        private bool _hasSkin;
        private IDispatcher _dispatcher;

        public override event Action<bool> FilterApplicableChanged;
        public override bool CanEnableFilter => _hasSkin;

        public SkinEnhancerFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory, IDispatcher dispatcher)
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
            _dispatcher = dispatcher;
        }

        public override void SetDocument(IImageDocument document)
        {
            // Switching documents resets applicability until the next check.
            _hasSkin = false;
            base.SetDocument(document);
        }

        public override void CheckFilterEnable(IImageDocument document)
        {
            CheckHasSkin(document);
        }

        protected override bool GetFilterApplicable()
        {
            return _hasSkin;
        }

        /// <summary>
        /// проверяет наличие кожи на предыдущих слоях
        /// </summary>
        /// <param name="document"></param>
        private void CheckHasSkin(IImageDocument document)
        {
            // Reset first, so CanEnableFilter reports false while detection runs; a false result
            // then raises no event.
            _hasSkin = false;
            // Uses the document's cancellation token, or None without a document. With no
            // document, no layer is found and nothing is raised.
            Task.Run(async () =>
            {
                var lastImageLayer = document?.LayersManager.GetLastImageLayerBeforeCurrent(document);
                if (lastImageLayer != null)
                {
                    var hasSkin = await document.LayersManager.GetLayerHasSkinAsync(document, lastImageLayer.ID).ConfigureAwait(false);
                    _dispatcher.InvokeAsync(() => RaiseIsApplicableChanged(hasSkin)).DontAwait();
                }
            }, document?.CancellationToken ?? System.Threading.CancellationToken.None);
        }

        private void RaiseIsApplicableChanged(bool result)
        {
            // Repeated identical results do not raise the event again.
            if (_hasSkin != result)
            {
                _hasSkin = result;
                FilterApplicableChanged?.Invoke(_hasSkin);
            }
        }
    }
}
