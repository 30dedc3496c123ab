/*
 * Abstract base that gives every view model property change notification through ObservableObject.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Calculator.ViewModels
{
    internal abstract class ViewModelBase : ObservableObject
    {
        protected ViewModelBase()
        {
        }
    }
}
