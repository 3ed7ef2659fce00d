/*
 * Marker interface: a view model is anything that raises PropertyChanged. It adds no members of
 * its own.
 */
using System.ComponentModel;

namespace Fluid.ViewModels
{
    public interface IViewModel : INotifyPropertyChanged
    {
    }
}
