/*
 * Avalonia behavior that moves keyboard focus to its control once the control has loaded. It
 * subscribes to Loaded on attach and unsubscribes on detach, so the detached behavior keeps no
 * handler on the control.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Xaml.Interactivity;

namespace Calculator.Common.Helpers.Behaviors
{
    internal sealed class ControlFocusBehavior : Behavior<Control>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            
            if (AssociatedObject is not null)
            {
                AssociatedObject.Loaded += AssociatedObject_Loaded;
            }
        }

        private void AssociatedObject_Loaded(object? sender, RoutedEventArgs e)
        {
            // Runs on every Loaded raised while attached, not only the first.
            AssociatedObject?.Focus();
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject is not null)
            {
                AssociatedObject.Loaded -= AssociatedObject_Loaded;
            }

            base.OnDetaching();
        }
    }
}
