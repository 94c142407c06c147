/*
 * Wraps a parameterless Action as a WPF ICommand, so Execute ignores its parameter and just runs
 * the stored action.
 */
using System.Windows.Input;
using a;

namespace WellaVo.Command;

public class CommandHandler : ICommand
{
    private readonly Action execute;

    public CommandHandler(Action action)
    {
        execute = action;
    }

    /// <summary>
    /// Handlers are dropped on subscribe, so this command never notifies the UI to re-query
    /// CanExecute.
    /// </summary>
    public event EventHandler CanExecuteChanged
    {
        add { }
        remove { }
    }

    public bool CanExecute(object parameter)
    {
        return f.ciz(1) != 0;
    }

    public void Execute(object parameter)
    {
        execute();
    }
}
