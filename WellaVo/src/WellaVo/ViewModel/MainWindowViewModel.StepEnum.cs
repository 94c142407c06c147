/*
 * Declares the nested Step enumeration of the main window view model: five members, First through
 * Fifth, valued zero through four.
 */
using System.ComponentModel;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        internal enum Step
        {
            First = 0,
            Second = 1,
            Third = 2,
            Fourth = 3,
            Fifth = 4
        }
    }
}
