/*
 * Holds one line of a purchase entry as bindable state: product identity, units, quantities,
 * prices, gift amounts, a remark and a staff selection. Each setter stores its value, then calls
 * OnPropertyChanged, inherited from ViewModelBase, with the property's own name. BaseTotalNumber
 * is the one setter that stores without that call. No property computes from another, so totals,
 * gift amounts and unit choices stay consistent only through whatever code assigns them.
 */
using System;
using System.Collections.ObjectModel;
using VallaNia.Models.Model;
using GarviTro;

namespace ElmeVia.Models.Model
{
    /// <summary> 
    /// 采购录入明细ViewModel 
    /// </summary> 
    public class PurchaseInputModel : ViewModelBase
    {
		private int _pk;
        private string _guid;
		private string _barcode;
		private string _name;
		private string _unitname;
		private base_goods_info _currentobject;
		/// <summary>
		/// The decimal fields start at zero and the reference fields start at null until a setter
		/// runs.
		/// </summary>
		private decimal _inputnum;
		private decimal _retailprice;
		private decimal _purchasepirce;
		private decimal _totalmoney;
		private decimal _givenum;
		private decimal _givemoney;
		private decimal _baseconversionrate;
		private base_goods_unit_relation _relationobject;
		/// <summary>
		/// The purchase side and the gift side each pair a selected unit relation with a list of
		/// choices. Nothing here checks that the selected relation is a member of its list.
		/// </summary>
		private ObservableCollection<base_goods_unit_relation> _goodsMultiUnits;
		private ObservableCollection<base_goods_info> _goodsInfoDataSource;
		private base_goods_unit_relation _giveRelationObject;
		private ObservableCollection<base_goods_unit_relation> _giveGoodsMultiUnits;
		private Decimal tbaseUnitTotalNumber;
		private ObservableCollection<emp_staff_info> _empStaffList;
		private string _remake;
		private emp_staff_info _staffModel;

        public emp_staff_info StaffModel
        {
            get { return _staffModel; }
            set 
            { 
                _staffModel = value;
                // The string literal is the name announced to listeners, so renaming the property
                // means changing this string to match.
                OnPropertyChanged("StaffModel");
            }
        }

        public string Remake
        {
            get { return _remake; }
            set 
            { 
                _remake = value;
                OnPropertyChanged("Remake");
            }
        }

        /// <summary>
        /// 操作员列表--只绑定显示用
        /// </summary>
        public ObservableCollection<emp_staff_info> EmpStaffList
        {
            get { return _empStaffList; }
            // Replacing the collection announces the new instance. Additions and removals inside
            // an ObservableCollection raise that collection's own change events and do not go
            // through this setter.
            set { _empStaffList = value;
            OnPropertyChanged("EmpStaffList");
            }
        }

        public ObservableCollection<base_goods_info> GoodsInfoDataSource
        {
            get
            {
                return _goodsInfoDataSource;
            }
            set
            {
                _goodsInfoDataSource = value;
                OnPropertyChanged("GoodsInfoDataSource");
            }
        }
        
		/// <summary> 
		/// 序号 
		/// </summary> 
		public int Pk
		{
			get { return _pk; }
			set
			{
				_pk = value;
				OnPropertyChanged("Pk");
			}
		}
		/// <summary> 
		/// 标识 
		/// </summary> 
		public string Guid
		{
			get { return _guid; }
			set
			{
				_guid = value;
				OnPropertyChanged("Guid");
			}
		}
		/// <summary> 
		/// 商品条码 
		/// </summary> 
		public string Barcode
		{
			get { return _barcode; }
			set
			{
				_barcode = value;
				OnPropertyChanged("Barcode");
			}
		}
		/// <summary> 
		/// 商品名称 
		/// </summary> 
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				OnPropertyChanged("Name");
			}
		}
		/// <summary> 
		/// 采购单位 
		/// </summary> 
		public string UnitName
		{
			get { return _unitname; }
			set
			{
				_unitname = value;
				OnPropertyChanged("UnitName");
			}
		}
		/// <summary> 
		/// 当前单位对象 
		/// </summary> 
		public base_goods_info CurrentObject
		{
			get { return _currentobject; }
			set
			{
				_currentobject = value;
				OnPropertyChanged("CurrentObject");
			}
		}
		/// <summary> 
		/// 采购数量 
		/// </summary> 
		public decimal InputNum
		{
			get { return _inputnum; }
			set
			{
				// Assigning a quantity does not recompute TotalMoney or BaseTotalNumber. Callers
				// must update those values after changing it.
				_inputnum = value;
				OnPropertyChanged("InputNum");
			}
		}
		/// <summary> 
		/// 零售价格 
		/// </summary> 
		public decimal RetailPrice
		{
			get { return _retailprice; }
			set
			{
				_retailprice = value;
				OnPropertyChanged("RetailPrice");
			}
		}
		/// <summary> 
		/// 采购价格 
		/// </summary> 
		public decimal PurchasePirce
		{
			get { return _purchasepirce; }
			set
			{
				// The property name is passed exactly as declared, including its spelling, so
				// listeners must use "PurchasePirce".
				_purchasepirce = value;
				OnPropertyChanged("PurchasePirce");
			}
		}
		/// <summary> 
		/// 总金额 
		/// </summary> 
		public decimal TotalMoney
		{
			get { return _totalmoney; }
			set
			{
				// TotalMoney is stored as given. For example, a quantity of 3 at a purchase price
				// of 2.50 shows 7.50 only if the caller assigns 7.50 here.
				_totalmoney = value;
				OnPropertyChanged("TotalMoney");
			}
		}
		/// <summary> 
		/// 赠送数量 
		/// </summary> 
		public decimal GiveNum
		{
			get { return _givenum; }
			set
			{
				_givenum = value;
				OnPropertyChanged("GiveNum");
			}
		}
		/// <summary> 
		/// 赠送的金额 
		/// </summary> 
		public decimal GiveMoney
		{
			get { return _givemoney; }
			set
			{
				// GiveMoney is independent of GiveNum and of GiveRelationObject, so each must be
				// set by the caller.
				_givemoney = value;
				OnPropertyChanged("GiveMoney");
			}
		}
		/// <summary> 
		/// 基本售价 
		/// </summary> 
		public decimal BaseConversionRate
		{
			get { return _baseconversionrate; }
			set
			{
				_baseconversionrate = value;
				OnPropertyChanged("BaseConversionRate");
			}
		}
		/// <summary> 
		/// 当前转换的单位 
		/// </summary> 
		public base_goods_unit_relation RelationObject
		{
			get { return _relationobject; }
			set
			{
				// Switching the purchase unit announces only RelationObject. UnitName, the prices
				// and BaseConversionRate keep their old values until they are set separately.
				_relationobject = value;
				OnPropertyChanged("RelationObject");
			}
		}
		/// <summary> 
		/// 商品的多元化单位 
		/// </summary> 
		public ObservableCollection<base_goods_unit_relation> GoodsMultiUnits
		{
			get { return _goodsMultiUnits; }
			set
			{
				_goodsMultiUnits = value;
				OnPropertyChanged("GoodsMultiUnits");
			}
		}
		/// <summary> 
		/// 赠送的商品单位 
		/// </summary> 
		public base_goods_unit_relation GiveRelationObject
		{
			get { return _giveRelationObject; }
			set
			{
				_giveRelationObject = value;
				OnPropertyChanged("GiveRelationObject");
			}
		}
		/// <summary> 
		/// 赠送商品的多元化单位 
		/// </summary> 
		public ObservableCollection<base_goods_unit_relation> GiveGoodsMultiUnits
		{
			get { return _giveGoodsMultiUnits; }
			set
			{
				_giveGoodsMultiUnits = value;
				OnPropertyChanged("GiveGoodsMultiUnits");
			}
		}
		/// <summary> 
		/// 基本单位总数 
		/// </summary> 
		public Decimal BaseTotalNumber
		{
			get { return tbaseUnitTotalNumber; }
			set
			{
				// This setter raises no change notification, so a view bound to BaseTotalNumber
				// does not refresh when only this value is assigned.
				tbaseUnitTotalNumber = value;
			}
		}
	}
}
