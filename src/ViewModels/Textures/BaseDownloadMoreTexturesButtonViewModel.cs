/*
 * An abstract popup menu entry whose DownloadMoreCommand, created on first access and then reused,
 * calls DownloadMoreTextures; derived classes supply that action and receive the URL provider
 * through OnlineUrls.
 */
using Common.Infrastructure.Interfaces;
using Luminar4.Filters.Interfaces;
using System.Windows.Input;
using Prism.Commands;

namespace Luminar4.Filters.ViewModels.Textures
{
    public abstract class BaseDownloadMoreTexturesButtonViewModel : IPopupItem
    {
        private ICommand _downloadMoreCommand;

        protected IOnlineUrls OnlineUrls { get; }

        public BaseDownloadMoreTexturesButtonViewModel(IOnlineUrls onlineUrls)
        {
            OnlineUrls = onlineUrls;
        }

        public ICommand DownloadMoreCommand => _downloadMoreCommand ?? (_downloadMoreCommand = new DelegateCommand(DownloadMoreTextures));

        protected abstract void DownloadMoreTextures();
    }
}
