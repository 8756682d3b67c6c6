using System;
using System.Windows;

namespace Telvonex.UI
{
    /// <summary>
    /// Base of the part's behaviors: <see cref="Attach"/> binds the behavior to its element and calls
    /// <see cref="Initialize"/>, <see cref="Detach"/> calls <see cref="Uninitialize"/> and lets it go.
    /// </summary>
    /// <typeparam name="T">The type of element the behavior attaches to.</typeparam>
    public abstract class BehaviorBase<T> : DependencyObject where T : DependencyObject
    {
        public T AssociatedObject { get; private set; }

        public void Attach(T associatedObject)
        {
            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("The behavior is already attached.");
            }

            AssociatedObject = associatedObject ?? throw new ArgumentNullException(nameof(associatedObject));
            Initialize();
        }

        public void Detach()
        {
            if (AssociatedObject != null)
            {
                Uninitialize();
                AssociatedObject = null;
            }
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void Uninitialize()
        {
        }
    }
}
