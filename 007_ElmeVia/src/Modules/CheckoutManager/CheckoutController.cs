/*
 * Holds a product row model whose Type, BarCodes and IsChecked setters raise change notifications,
 * a static manager for bill serial numbers, and a parameter bag for web checkout. The manager
 * builds bill numbers from the current date, a device prefix and a ten-digit counter.
 * createOrderNo reads the day's highest number, moves past counters already in use, records the
 * chosen counter as a type-0 deposit number, and then formats the string. Setting CurrentBillsNo
 * to null passes the number it held to deleteSerialNumber.
 */
using System;
using System.Collections.Generic;

namespace ElmeVia.Modules.CheckoutManager
{
    /// <summary>
    /// Model
    /// </summary>
    public class AllProductInfoModel : VallaNia.Models.Model.ViewModelBase
    {
        public object Productinfo { get; set; }
        public string Name { get; set; }
        public string No { get; set; }
        public string ShortCode { get; set; }
        public decimal Price { get; set; }
        public string TypeName { get; set; }
        public string TypeNo { get; set; }
        public string Unit { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int ShotNum { get; set; }

        /// <summary>
        /// 0 表示菜品,1挂账 2营销随机赠送
        /// </summary>
        public int type;
        public string ServerTime;
        /// <summary>
        /// 0 表示菜品,1挂账
        /// </summary>
        public int Type
        {
            get { return type; }
            // Raises the notification on every assignment, even when the value does not change;
            // the BarCodes and IsChecked setters behave the same way.
            set
            {
                type = value;
                OnPropertyChanged("Type");
            }
        }
        private string barCodes;
        public string BarCodes
        {
            get
            {
                return barCodes;
            }
            set
            {
                barCodes = value;

                OnPropertyChanged("BarCodes");
            }
        }
        private bool isChecked;
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            { 
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
    }
    /// <summary>
    /// 结账管理器
    /// </summary>
    public class OrderBillManager
    {
        
        static OrderBillManager()
        {
            // Starts with an empty device prefix, so a bill number is the date followed directly
            // by the ten-digit counter.
            SetOperatorNo = "";
            currentBillsNo = null;
        }
        private static string currentBillsNo;
         
        public static string CurrentBillsNo
        {
            get
            {

                return currentBillsNo;
            }
            set
            {
                // Only a null assignment releases the previous number, and only when one was held;
                // assigning a new non-null value replaces the old one without releasing it.
                if (value == null)
                {
                    if (currentBillsNo != null)
                    {
                       
                        deleteSerialNumber(0, currentBillsNo);//释放 流水单号
                    }
                    
                }
                
                    currentBillsNo = value;
                
            }
        }
        /// <summary>
        /// 生成订单号
        /// </summary>
        /// <returns></returns>
        public static string createOrderNo()
        {
		
            // If the day has no highest number yet, the counter stays at 1, nothing is recorded,
            // and 1 goes straight to formatting.
            int currentCount = 1;
            string resultCount;
            resultCount = GarviTro.BLL.BillsManagement.BillsManager.Instance.getMaxDNoOfCurrentDay();
            if (!string.IsNullOrEmpty(resultCount))
            {
                currentCount = QuaviNex.Common.ToolsFunction.stringToInt(resultCount);
                // The do-while always advances at least once. For example, a highest value of "7"
                // gives 8 if 8 is not in use, otherwise 9, and so on.
                do
                {
                    currentCount += 1;
                }
                while (GarviTro.BLL.BillsManagement.BillsManager.Instance.isExistSerialNumber(currentCount.ToString(), 0, null));
                // Records the chosen counter as a type-0 deposit number through AddDepositNo; the
                // returned success flag is not checked.
                addSerialNumber(0, currentCount);
            }
            return getCurrentBillsNoString(currentCount);
        }
        
        /// <summary>
        /// Builds the candidate date plus prefix plus counter, padded by {1:d10} to ten digits (8
        /// becomes "0000000008"). It keeps incrementing the counter until GetBillOrderDataModel
        /// finds no existing order with that number. The increment is local, so the caller's
        /// counter is not changed.
        /// </summary>
        public static string getCurrentBillsNoString(int currentCount)
        {
            string serialNumber = "";
            string SerialNumber;
            int sCount = 0;
            DateTime now = DateTime.Now;
            
          
            GarviTro.bill_order_data by = null;
            currentCount += sCount;
            do
            {
                // Every pass formats the same captured time, so all candidates share one date even
                // if the loop runs past midnight.
                SerialNumber = now.ToString("yyyyMMdd") + SetOperatorNo;
                serialNumber = string.Format("{0}{1:d10}", SerialNumber, currentCount);
                currentCount++;
               
            }
            while ((by = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(serialNumber)) != null)
            ;           
            return serialNumber;
        }
        /// <summary>
        /// 新增编码
        /// </summary>
        /// <param name="type"></param>
        /// <param name="serialNumber"></param>
        private static void addSerialNumber(int type, int serialNumber)
        {
            GarviTro.bill_deposit_no zenraren_d = new GarviTro.bill_deposit_no();
            zenraren_d.i_type = type;
            zenraren_d.v_value = serialNumber.ToString();
            zenraren_d.t_create_time = DateTime.Now;
            bool blAdd = GarviTro.BLL.BillsManagement.BillsManager.Instance.AddDepositNo(zenraren_d);//保存流水单号
        }
        /// <summary>
        /// 删除流水号
        /// </summary>
        /// <param name="type"></param>
        /// <param name="serialNumber"></param>
        public static void deleteSerialNumber(int type,string serialNumber)
        {
            // Null or empty input deletes nothing.
            if (serialNumber == null)
            {
                return;
            }
            if (serialNumber.Length == 0)
            {
                return;
            }
            string newSerialNumber = serialNumber;
            if(type==0)
            { 
                // For type 0, the last five characters are parsed as an integer and appended to
                // "SET0000000000", so a number ending in "00042" becomes "SET000000000042".
                // Numbers of five characters or fewer delete nothing.
                if (serialNumber.Length > 5)
                {
                    newSerialNumber = serialNumber.Substring(serialNumber.Length - 5);
                    newSerialNumber = string.Format("SET0000000000{0}", QuaviNex.Common.ToolsFunction.stringToInt(newSerialNumber));
                }
                else
                {
                    return;
                }
            }
            // Other types are deleted with the number passed in unchanged.
            GarviTro.BLL.BillsManagement.BillsManager.Instance.DeleteDepositNo(type, newSerialNumber);//删除流水号        
        }
        /// <summary>
        /// 当前设备号
        /// </summary>
        static string SetOperatorNo;

    }
    /// <summary>
    /// 网页结账传入额外参数
    /// </summary>
    public class WebCheckoutManagerParam
    {
        /// <summary>
        /// 消费model
        /// </summary>
        public GarviTro.bill_order_data ddModel;
        /// <summary>
        /// 批次
        /// </summary>
        public int batch;
        /// <summary>
        /// 包厢model
        /// </summary>
        public GarviTro.base_room_Info roomInfo;
        /// <summary>
        /// 操作人
        /// </summary>
        public int i_operator_pk;
        /// <summary>
        /// Display name paired with i_operator_pk; v_jb_name pairs with i_jb_pk in the same way.
        /// </summary>
        public string v_operator_name;
        /// <summary>
        /// 交班人
        /// </summary>
        public int i_jb_pk;
        public string v_jb_name;
        /// <summary>
        /// 混合支付
        /// </summary>
        public List<GarviTro.zenraren_pay_orders> payOthersList;
        /// <summary>
        /// 优惠劵
        /// </summary>
        public List<GarviTro.sale_coupons_use_record> couponsRecordModelList;
        /// <summary>
        /// 会员账户
        /// </summary>
        public GarviTro.mem_data zlModel;
        /// <summary>
        /// 积分值定
        /// </summary>
        public GarviTro.bill_order_data_jfzd jfzdModel;

        #region 结账签单参数
        /// <summary>
        /// 结账信息
        /// </summary>
        public GarviTro.bill_checkout_info billCheckOutInfo;
        /// <summary>
        /// 副单
        /// </summary>
        public List<GarviTro.bill_order_item> billItemList;
        /// <summary>
        /// 员工点计时计费
        /// </summary>
        public List<GarviTro.bill_order_emp_time_rules> plTimeRuleList;
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public WebCheckoutManagerParam()
        {
            // Only the two name strings are set to empty; every list and model field stays null
            // and the numeric fields stay zero until the caller fills them in.
            v_operator_name ="";
            v_jb_name ="";
        }
    }
}
