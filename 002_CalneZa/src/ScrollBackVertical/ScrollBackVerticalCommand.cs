using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace ScrollBackVertical
{
	/// <summary>
	/// Defines the <see cref="ScrollBackVerticalCommand">ScrollBackVerticalCommand</see>, scrolling a <see cref="ScrollViewer">ScrollViewer</see> back vertically.
	/// </summary>
	internal sealed class ScrollBackVerticalCommand : ICommand
	{
		/// <summary>
		/// Defines the event raised when CanExecute is changed.
		/// </summary>
#pragma warning disable 0067
		event EventHandler ICommand.CanExecuteChanged
		{
			add
			{
				// Subscribing to RequerySuggested means this command is requeried with every other
				// WPF command; this class keeps no handler list.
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
			// A null or non-ScrollViewer parameter does nothing.
			ScrollViewer viewer = e as ScrollViewer;
			if ( viewer == null )
			{
				return;
			}

			// Offsets under 20 go to 0 instead of below it: offset 8 goes to 0, offset 50 goes to
			// 30.
			bool canScroll = viewer.VerticalOffset >= 20;
			if ( canScroll )
			{
				viewer.ScrollToVerticalOffset( viewer.VerticalOffset - 20 );
			}
			else
			{
				viewer.ScrollToVerticalOffset( 0 );
			}
		} //Execute
	} //ScrollBackVerticalCommand
} //ScrollBackVertical
