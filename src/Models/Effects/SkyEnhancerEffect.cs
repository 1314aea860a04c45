/*
 * A slider that starts disabled and is enabled only after the nearest background layer at or below
 * the current layer is reported to contain sky. The check reruns whenever the model is updated
 * from new effect data, resetting the slider to disabled first, so an earlier enabled state does
 * not persist while the new answer is pending.
 */
using Luminar.Filters.Models.Effects;
using System.Linq;
using Luminar.Filters.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;

namespace Luminar4.Filters.Models.Effects
{
	public class SkyEnhancerEffect : SliderModel
	{
		private readonly IDispatcher _dispatcher;
		public SkyEnhancerEffect(IFilterModel parent, IEffectDTO effect, IImageDocument document, IDispatcher dispatcher) : base(parent, effect)
		{
			_dispatcher = dispatcher;
			RaiseIsEnabledChanged(false);
			CheckHasSky(document);
		}
		public override void UpdateModel(IEffectDTO effect, IImageDocument document)
		{
			base.UpdateModel(effect, document);
			RaiseIsEnabledChanged(false);
			CheckHasSky(document);
		}
		private void CheckHasSky(IImageDocument document)
		{
			if(document?.Layers == null)
			{
				return;
			}

			var layers = document?.Layers.ToList();

			// Walks from the current layer's index down toward index 0 and stops at the first
			// background layer. If the current layer is not in the list, FindIndex returns -1, the
			// loop does not run and the slider stays disabled.
			for(int index = layers.FindIndex(x => x.ID == document.CurrentLayer.ID); index >= 0; index--)
			{
				var layer = layers[index];
				if(layer.LayerType == LayerTypeEnum.Background)
				{
					// The continuation can run on any thread, so the enabled change is raised
					// through the dispatcher.
					document.LayersManager.GetLayerHasSkyAsync(document, layer.ID).ContinueWith(r => _dispatcher.InvokeAsync(() => RaiseIsEnabledChanged(r.Result)));
					break;
				}
			}
		}
	}
}
