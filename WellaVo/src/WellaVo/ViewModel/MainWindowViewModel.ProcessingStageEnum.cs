/*
 * Nests a five-member enumeration in MainWindowViewModel, with explicit values from zero to four.
 */
namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        internal enum ProcessingStage
        {
            /// <summary>
            /// Being zero, Idle is the default of any uninitialized field of this type.
            /// </summary>
            Idle = 0,
            Starting = 1,
            Running = 2,
            Stopping = 3,
            Stopped = 4,
        }
    }
}
