/*
 * Holds the inputs for one payment operation as public fields: a barcode pay result, the
 * currentDDNo and returnDDNo strings, an amount, an option code, a pay type and three credential
 * strings. The constructor nulls every reference field, zeroes the amount and option, and starts
 * the pay type at checkout.
 */
using VeltaVia.Modules.ZenrarenPayManager;
using BelleRa.DelegateModel;
using System.Runtime.CompilerServices;

namespace VeltaVia.Modules.TzxPayManager
{
    public class TzxIndentParam
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TzxIndentParam()
        {
            this.barCodePayResultInfo = null;
            this.currentDDNo = null;
            this.returnDDNo = null;
            this.payMoney = 0M;
            this.tzxPayOpt = 0;
            this.tzxPayType = ZENRARENPayType.ZENRARENPayType_Checkout;
            this.strAccessToken = null;
            this.strTerminalId = null;
            this.strMerchantNo = null;
        }

        public BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo;


        public string currentDDNo;


        public string returnDDNo;


        public decimal payMoney;


        public int tzxPayOpt;


        public ZENRARENPayType tzxPayType;


        public string strAccessToken;


        public string strTerminalId;


        public string strMerchantNo;
    }
}
