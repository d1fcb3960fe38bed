/*
 * Represents one grid row as a bindable view model. Each property stores its value in a private
 * field, then calls the inherited OnPropertyChanged with the property's name so bound controls
 * refresh. Setters raise the notification even when the new value equals the old one, and none of
 * them validates or converts input. Changing one property never updates another, so related values
 * such as Amount and DefaultAmount stay in step only if callers keep them so.
 */
using GarviTro;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ElmeVia.Models.Model;

namespace VeltaVia.Models.Model
{
	public class DatagridModel : VallaNia.Models.Model.ViewModelBase
	{
		private mem_items_time_data dataSource;

		private decimal integral;

		private int amount;

		private int defaultAmount;

		private decimal price;

		private string delete;

		private int itemType;

		private List<VallaNia.Models.Model.StaffCommissionModel> staffModelCommissionList;

		private string guid;

		public int ItemType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return itemType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The field is assigned before the notification so that handlers reading ItemType
				// see the new value. Reversing the order would report stale data.
				itemType = value;
				OnPropertyChanged("ItemType");
			}
		}

		public mem_items_time_data DataSource
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return dataSource;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				dataSource = value;
				OnPropertyChanged("DataSource");
			}
		}

		public decimal Integral
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return integral;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				integral = value;
				OnPropertyChanged("Integral");
			}
		}

		public int Amount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return amount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				amount = value;
				OnPropertyChanged("Amount");
			}
		}

		public int DefaultAmount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return defaultAmount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				defaultAmount = value;
				OnPropertyChanged("DefaultAmount");
			}
		}

		public decimal Price
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return price;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				price = value;
				OnPropertyChanged("Price");
			}
		}

		public string Delete
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return delete;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				delete = value;
				OnPropertyChanged("Delete");
			}
		}

		public List<VallaNia.Models.Model.StaffCommissionModel> StaffModelCommissionList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return staffModelCommissionList;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				staffModelCommissionList = value;
				// The notification fires only when the whole list is replaced; adding to or
				// removing from the existing List<T> raises no event. The name passed here comes
				// from a call with 302 rather than a literal, so it will not follow a rename of
				// this property.
				OnPropertyChanged(VxD7baY7Ab3TZhuo4x8.fh9VKdYqUooUTNT3Tmd.fqVfoPEHkE(302));
			}
		}

		public string Guid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return guid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				guid = value;
				OnPropertyChanged("Guid");
			}
		}
	}
}
