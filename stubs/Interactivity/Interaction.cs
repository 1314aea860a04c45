/*
 * Stand-in for System.Windows.Interactivity (an outside library that no registry here serves):
 * Behavior<T> and the Interaction.Behaviors attached collection, enough for XAML to attach a
 * behavior to an element and bind the behavior's properties to the element's data context.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : Animatable
    {
        public DependencyObject AssociatedObjectBase { get; private set; }

        internal void Attach(DependencyObject associatedObject)
        {
            AssociatedObjectBase = associatedObject;
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            AssociatedObjectBase = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject => (T)AssociatedObjectBase;
    }

    /// <summary>
    /// A freezable collection, so that the behaviors in it take the element's data context for
    /// their bindings. Behaviors are attached as they are added, or, on an element that is not
    /// loaded yet, once it is loaded and has its template; they are detached as they are removed.
    /// </summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private DependencyObject _associatedObject;

        internal BehaviorCollection(DependencyObject associatedObject)
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
            if (associatedObject is FrameworkElement element && !element.IsLoaded)
            {
                element.Loaded += OnElementLoaded;
            }
            else
            {
                _associatedObject = associatedObject;
            }
        }

        private void OnElementLoaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            element.Loaded -= OnElementLoaded;
            _associatedObject = element;
            foreach (var behavior in this)
            {
                behavior.Attach(element);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null && _associatedObject != null)
            {
                foreach (Behavior behavior in e.OldItems)
                {
                    behavior.Detach();
                }
            }
            if (e.NewItems != null && _associatedObject != null)
            {
                foreach (Behavior behavior in e.NewItems)
                {
                    behavior.Attach(_associatedObject);
                }
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection(null);
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
