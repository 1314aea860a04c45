/*
 * Base for check buttons that open an on-canvas editing view. A click either returns from that
 * view to Main, or it enters the view, adds the filter to the document if needed, lets the
 * subclass publish its start event and starts listening for Escape. IsChecked starts from whether
 * the view is already current and is cleared when the current layer changes or when navigation
 * goes to another view. Nothing in this class sets it to true after construction.
 */
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.KeyDownEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Luminar4.Filters.Models.Filters;
using Prism.Events;
using System.Windows.Input;

namespace Luminar4.Filters.ViewModels.Buttons
{
    public abstract class PaintButtonViewModel : CheckButtonViewModel
    {
        private readonly NavigationToViewEnum _paintViewType;
        /// <summary>
        /// Taken from the shared EventContainer; it must be assigned before the subscriptions in
        /// the constructor use it.
        /// </summary>
        protected readonly IEventAggregator EventAggregator;
        protected readonly FilterModel FilterModel;
        private SubscriptionToken _escapeKeyEventSubscription;

        protected abstract void StartPaint();

        protected PaintButtonViewModel(FilterModel filterModel, string buttonText, NavigationToViewEnum paintViewType)
            : base(buttonText)
        {
            FilterModel = filterModel;
            _paintViewType = paintViewType;
            // Restores the check mark when the button is created while its view is already open.
            IsChecked = GetStartPaintChecked();
            EventAggregator = EventContainer.EventInstance.EventAggregator;
            // Both handlers run on the UI thread. Passing false keeps only a weak reference, so
            // these subscriptions do not keep the button alive.
            EventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread, false);
        }

        private bool GetStartPaintChecked()
        {
            return NavigationManager.Instance.IsCurrentModule(_paintViewType);
        }

        protected override void CheckCommandExecute()
        {
            // The current module decides the branch, not IsChecked, so clicking again while in the
            // view leaves it.
            if (GetStartPaintChecked())
            {
                Uncheck();
            }
            else
            {
                // Navigating to this button's own view does not clear IsChecked, because
                // OnNavigationToModuleChanged ignores that view.
                NavigationManager.Instance.NavigateToModule(_paintViewType);
                FilterModel.AddToDocumentIfNeed();

                StartPaint();
                // The subscription token is kept so that Uncheck can remove the Escape handler.
                SubscribeEscapeKeyEvent();
            }
        }

        /// <summary>
        /// Returns to the Main view and stops listening for Escape; subclasses call it from their
        /// Escape handlers.
        /// </summary>
        public void Uncheck()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Main);
            UnsubscribeEscapeKeyEvent();
        }

        private void OnCurrentLayerChanged(ILayer layer)
        {
            // Any change of the current layer clears the check mark, whatever the new layer is.
            IsChecked = false;
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum view)
        {
            // Only navigation to a different view clears the check mark and stops listening for
            // Escape.
            if (view != _paintViewType)
            {
                IsChecked = false;
                UnsubscribeEscapeKeyEvent();
            }
        }

        protected abstract void OnEscapeKeyDownEvent(KeyEventArgs e);

        private void SubscribeEscapeKeyEvent()
        {
            _escapeKeyEventSubscription = EventAggregator.GetEvent<EscapeKeyDownEvent>().Subscribe(OnEscapeKeyDownEvent, ThreadOption.UIThread, false);            
        }

        private void UnsubscribeEscapeKeyEvent()
        {
            EventAggregator.GetEvent<EscapeKeyDownEvent>().Unsubscribe(_escapeKeyEventSubscription);
        }
    }
}
