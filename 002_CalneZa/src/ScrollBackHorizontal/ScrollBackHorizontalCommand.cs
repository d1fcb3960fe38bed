using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace ScrollBackHorizontal
{
	/// <summary>
	/// Defines the <see cref="ScrollBackHorizontalCommand">ScrollBackHorizontalCommand</see>, scrolling a <see cref="ScrollViewer">ScrollViewer</see> back horizontally.
	/// </summary>
	internal sealed class ScrollBackHorizontalCommand : ICommand
	{
		/// <summary>
		/// Defines the event raised when CanExecute is changed.
		/// </summary>
#pragma warning disable 0067
		event EventHandler ICommand.CanExecuteChanged
		{
			add
			{
				// Handlers go straight to the CommandManager, so WPF requeries CanExecute along
				// with every other command; nothing is stored here.
				CommandManager.RequerySuggested += value;
			}
			remove
			{
				CommandManager.RequerySuggested -= value;
			}
		}
#pragma warning restore 0067

		/// <summary>
		/// Defines the method to determine if the command can execute.
		/// </summary>
		/// <param name="e">The event data.</param>
		/// <returns>This method always returns True.</returns>
		public bool CanExecute( Object e )
		{
			return true;
		}

		/// <summary>
		/// Defines the method to be called when the command is invoked.
		/// </summary>
		/// <param name="e">The event data.</param>
		public void Execute( Object e )
		{
			// Any parameter other than a ScrollViewer, including null, makes this a no-op.
			ScrollViewer viewer = e as ScrollViewer;
			if ( viewer == null )
			{
				return;
			}

			// Below 20 the offset clamps to 0 rather than going negative: offset 12 goes to 0,
			// offset 35 goes to 15.
			bool canScroll = viewer.HorizontalOffset >= 20;
			if ( canScroll )
			{
				viewer.ScrollToHorizontalOffset( viewer.HorizontalOffset - 20 );
			}
			else
			{
				viewer.ScrollToHorizontalOffset( 0 );
			}
		} //Execute
	} //ScrollBackHorizontalCommand
} //ScrollBackHorizontal
