/*
 * A download-more button whose action opens the online address for new augmented sky objects and
 * sends the matching analytics event. The address source reaches the base class through the
 * injected IOnlineUrls.
 */
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Web.Helpers;

namespace Luminar4.Filters.ViewModels.Textures
{
    public class DownloadAugmentedSkyButtonViewModel : BaseDownloadMoreTexturesButtonViewModel
    {
        public DownloadAugmentedSkyButtonViewModel(IOnlineUrls onlineUrls)
            : base(onlineUrls)
        {
        }

        protected override void DownloadMoreTextures()
        {
            UrlManager.OpenUrl(OnlineUrls.GetNewAugmentedSkyObjects);
            Analytics.Send(AnalyticsEventsEnum.FILTERS_SKY_CLICK_DOWNLOAD_NEW_SKIES_ADD_OBJECTS, null, "");
        }
    }
}
