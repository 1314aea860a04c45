/*
 * Portrait enhancer filter that can be enabled only when the last image layer before the current
 * one contains a portrait. CheckFilterEnable clears the flag, runs detection on a background task,
 * and sends the result back through the dispatcher. There, FilterApplicableChanged fires only if
 * the result differs from the stored flag.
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
    public class PortraitEnhancerFilterModel : FilterModel
    {
        private bool _hasPortrait;
        private IDispatcher _dispatcher;

        public override event Action<bool> FilterApplicableChanged;
        public override bool CanEnableFilter =>  _hasPortrait;

        public PortraitEnhancerFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory, IDispatcher dispatcher)
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
            _dispatcher = dispatcher;
        }

        public override void SetDocument(IImageDocument document)
        {
            // A newly set document starts as not applicable until CheckFilterEnable runs.
            _hasPortrait = false;
            base.SetDocument(document);
        }

        public override void CheckFilterEnable(IImageDocument document)
        {
            CheckHasPortrait(document);
        }

        protected override bool GetFilterApplicable()
        {
            return _hasPortrait;
        }

        /// <summary>
        /// проверяет наличие портрета на предыдущих слоях
        /// </summary>
        /// <param name="document"></param>
        private void CheckHasPortrait(IImageDocument document)
        {
            // The flag is cleared synchronously without raising the event, so a false result from
            // detection raises nothing. When no earlier image layer exists, the flag simply stays
            // false.
            _hasPortrait = false;
            // Cancelled with the document's token; a null document uses None and finds no layer.
            Task.Run(async () =>
            {
                var lastImageLayer = document?.LayersManager.GetLastImageLayerBeforeCurrent(document);
                if (lastImageLayer != null)
                {                    
                    var hasPortrait = await document.LayersManager.GetLayerHasPortraitAsync(document, lastImageLayer.ID).ConfigureAwait(false);                    
                    // The result is applied on the dispatcher rather than the worker thread, and
                    // that call is not awaited.
                    _dispatcher.InvokeAsync(() => RaiseIsApplicableChanged(hasPortrait)).DontAwait();
                }
            },  document?.CancellationToken  ?? System.Threading.CancellationToken.None);
        }

        private void RaiseIsApplicableChanged(bool result)
        {
            if (_hasPortrait != result)
            {
                _hasPortrait = result;
                FilterApplicableChanged?.Invoke(_hasPortrait);
            }
        }
    }
}
