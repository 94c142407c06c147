/*
 * Wraps a parameterless action as a WPF ICommand that is always executable and ignores the command
 * parameter.
 */
using System;
using System.Windows.Input;

namespace WellaVo.Command
{
	public class CommandHandler : ICommand
	{
		private readonly Action execute;

		/// <summary>
		/// Subscriptions are dropped, since CanExecute never changes.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add
			{
			}
			remove
			{
			}
		}

		public CommandHandler(Action action)
		{
			execute = action;
		}

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public void Execute(object parameter)
		{
			execute();
		}
	}
}
