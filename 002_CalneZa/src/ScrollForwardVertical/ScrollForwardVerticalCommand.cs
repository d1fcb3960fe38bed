using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace ScrollForwardVertical
{
	/// <summary>
	/// Defines the <see cref="ScrollForwardVerticalCommand">ScrollForwardVerticalCommand</see>, scrolling a <see cref="ScrollViewer">ScrollViewer</see> forward vertically.
	/// </summary>
	internal sealed class ScrollForwardVerticalCommand : ICommand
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
				// Removal must mirror the add so the static RequerySuggested event lets go of the
				// handler.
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
			// The parameter is ignored, so bound controls stay enabled; Execute does the checking.
			return true;
		}

		/// <summary>
		/// Defines the method to be called when the command is invoked.
		/// </summary>
		/// <param name="e">The event data.</param>
		public void Execute( Object e )
		{
			// A null or non-ScrollViewer parameter does nothing.
			ScrollViewer viewer = e as ScrollViewer;
			if ( viewer == null )
			{
				return;
			}

			bool canScroll = viewer.VerticalOffset <= viewer.ScrollableHeight - 20;
			if ( canScroll )
			{
				viewer.ScrollToVerticalOffset( viewer.VerticalOffset + 20 );
			}
			else
			{
				viewer.ScrollToVerticalOffset( viewer.ScrollableHeight );
			}
		} //Execute
	} //ScrollForwardVerticalCommand
} //ScrollForwardVertical
