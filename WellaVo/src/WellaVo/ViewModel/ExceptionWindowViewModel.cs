/*
 * Backs a window that shows an exception and offers either to close it or to forward the error to
 * support. Both commands are created on first read and reused. Each one raises OnCloseWindows for
 * the owning window, and the report command then hands the current Exception to
 * UIManager.ShowSendMessageToSupport.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Managers;

namespace WellaVo.ViewModel;

public class ExceptionWindowViewModel : INotifyPropertyChanged
{
    #region Define members.

    private ICommand _CloseCommand;
    private Exception _exception;
    private ICommand _SendErrorReportCommand;

    #endregion

    #region Public events.

    /// <summary>
    /// Define on close windows command.
    /// </summary>
    public event Action OnCloseWindows;

    /// <summary>
    /// Define a property changed action.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region Properties.

    /// <summary>
    /// Define close commando for close windows.
    /// </summary>
    public ICommand CloseCommand => _CloseCommand ?? (_CloseCommand = new CommandHandler(CloseWindows));

    /// <summary>
    /// Define Exception.
    /// </summary>
    public Exception Exception
    {
        get => _exception;
        // The setter raises PropertyChanged with the name Exception, which CallerMemberName
        // supplies, so bound views refresh.
        set
        {
            _exception = value;

            OnPropertyChanged();
        }
    }


    /// <summary>
    /// Define SendErrorReportCommand.
    /// </summary>
    public ICommand SendErrorReportCommand => _SendErrorReportCommand ?? (_SendErrorReportCommand = new CommandHandler(SendErrorReport));

    #endregion

    #region Private methods.

    /// <summary>
    /// Close windows.
    /// </summary>
    private void CloseWindows()
    {
        OnCloseWindows?.Invoke();
    }

    private void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private void SendErrorReport()
    {
        // The close request comes first. The support message is then shown with the exception this
        // view model still holds, because nothing here clears it.
        OnCloseWindows?.Invoke();

        UIManager.ShowSendMessageToSupport(Exception);
    }

    #endregion
}
