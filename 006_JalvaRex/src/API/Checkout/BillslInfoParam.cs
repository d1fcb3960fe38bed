/*
 * Groups one bill's totals, a JBInfoParam, and its goods and payment lists into a single payload.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using JalvaRex.API.ShiftWork;

namespace JalvaRex.API.Checkout
{
    public class BillslInfoParam
    {
        public BillsParam bills;
        public JBInfoParam jbInfo;
        public List<GoodsParam> goods;//退菜历史存在
        public List<PaysParam> pays;//退菜历史存在
    }
}
