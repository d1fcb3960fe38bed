/*
 * Two bindable data models, one for list items and one for tree items. Each holds a header and an
 * arbitrary value, and raises PropertyChanged with the property's name whenever a setter runs. On
 * construction each gets an empty header and a fresh hyphenated GUID string as its internal name.
 * The tree model adds a child list, a tooltip and padding, so nested items can be built
 * recursively.
 */
using System.Windows;
using System.Windows.Controls;
using CalneZa.UI;
using System.Windows.Media.Animation;
using System;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Interop;
namespace CalneZa.UI
{
	public class PUListBoxItemModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public PUListBoxItemModel()
		{
			headerValue = "";
			// The GUID gives each new item a distinct internal name; SetName can overwrite it
			// later, and duplicate names are not checked.
			SetName(System.Guid.NewGuid().ToString("D"));
		}

		public object Header
		{
			get
			{
				return headerValue;
			}
			set
			{
				headerValue = value;
				// Setters raise the event even when the new value equals the old one.
				OnPropertyChanged("Header");
			}
		}

		public object Value
		{
			get
			{
				return valueValue;
			}
			set
			{
				valueValue = value;
				OnPropertyChanged("Value");
			}
		}

		private string guid;

		internal string GetName()
		{
			return guid;
		}

		internal void SetName(string value)
		{
			guid = value;
		}

		private object valueValue;

		private object headerValue;

		protected internal virtual void OnPropertyChanged(string propertyName)
		{
			// Raising with no subscribers does nothing.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	/// <summary>
	/// Tree控件项的数据模型
	/// </summary>
	public class PUTreeViewItemModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public PUTreeViewItemModel()
		{
			headerValue = "";
			SetName(System.Guid.NewGuid().ToString("D"));
			// The default indent is 10 on the left and zero on the top, right and bottom.
			Padding = new Thickness(10, 0, 0, 0);
		}

		private string headerValue;

		private object valueValue;

		private List<PUTreeViewItemModel> items;

		private Thickness padding;

		private object toolTip;

		public string Header
		{
			get
			{
				return headerValue;
			}
			set
			{
				headerValue = value;
				OnPropertyChanged("Header");
			}
		}

		public object Value
		{
			get
			{
				return valueValue;
			}
			set
			{
				valueValue = value;
				OnPropertyChanged("Value");
			}
		}

		private string guid;

		internal string GetName()
		{
			return guid;
		}

		internal void SetName(string value)
		{
			guid = value;
		}

		public List<PUTreeViewItemModel> Items
		{
			get { return items; }
			set
			{
				// Only replacing the whole list notifies; adding to or removing from the current
				// List raises no event.
				items = value;
				OnPropertyChanged("Items");
			}
		}

		public Thickness Padding
		{
			get { return padding; }
			set
			{
				padding = value;
				OnPropertyChanged("Padding");
			}
		}

		public object ToolTip
		{
			get { return toolTip; }
			set
			{
				toolTip = value;
				OnPropertyChanged("ToolTip");
			}
		}

		protected internal virtual void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
