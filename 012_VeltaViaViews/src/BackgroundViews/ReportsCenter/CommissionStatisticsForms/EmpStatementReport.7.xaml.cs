/*
 * Per-record filters select employee commission records that belong to the goods item held by the
 * enclosing helper's M78gKRxPWnc member. IsSameGoods compares goods key and goods type; each other
 * predicate adds a commission type check for one of the values 2 to 5, and the Operation variants
 * also require operation type 3. Every internal Match method takes one record and returns a bool,
 * so it can be passed straight to a collection filter. Nothing here changes state, so a result
 * follows whatever M78gKRxPWnc holds when the filter runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using FenteTia.Template;
using GarviTro;
using VeltaVia.Models;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// EmpStatementReport.xaml 的交互逻辑
    /// </summary>
    public partial class EmpStatementReport : WindowBase
    {
        private sealed partial class COisY3Y8jQ7wItlcLQM
        {
            /// <summary>
            /// Shared base test for every predicate below, so changing how goods are matched here
            /// changes all of them at once.
            /// </summary>
            private bool IsSameGoods(emp_commission_record e)
            {
                // Lk5cqtpgh() is called again for each record tested rather than read once.
                // Because && short-circuits, the goods type is compared only when the goods key
                // already matches.
                return e.i_goods_pk == M78gKRxPWnc.Lk5cqtpgh() && e.i_good_type == M78gKRxPWnc.i_good_type;
            }

            /// <summary>
            /// Example: a record for the same goods with i_commission_type 4 passes when
            /// commissionType is 4 and fails when it is 2, 3 or 5.
            /// </summary>
            private bool IsSameGoodsCommission(emp_commission_record e, int commissionType)
            {
                return IsSameGoods(e) && e.i_commission_type == commissionType;
            }

            /// <summary>
            /// Narrower than IsSameGoodsCommission: any record passing here also passes
            /// IsSameGoodsCommission with the same commissionType, but not the reverse.
            /// </summary>
            private bool IsSameGoodsOperationCommission(emp_commission_record e, int commissionType)
            {
                // The operation value 3 is fixed for every Operation predicate and does not follow
                // commissionType. For example, a same-goods record with operation type 1 and
                // commission type 4 passes MatchCommission4First but fails
                // MatchOperationCommission4First.
                return IsSameGoods(e) && e.i_operation_type == 3 && e.i_commission_type == commissionType;
            }

            /// <summary>
            /// Same goods plus commission type 2; the ordinal suffix in the name does not alter the
            /// test.
            /// </summary>
            internal bool MatchCommission2First(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 2);
            }

            internal bool MatchCommission2Second(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 2);
            }

            /// <summary>
            /// Operation variant: same goods, operation type 3 and commission type 3.
            /// </summary>
            internal bool MatchOperationCommission3First(emp_commission_record e)
            {
                return IsSameGoodsOperationCommission(e, 3);
            }

            internal bool MatchCommission3First(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 3);
            }

            internal bool MatchCommission3Second(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 3);
            }

            /// <summary>
            /// Same goods, operation type 3 and commission type 4.
            /// </summary>
            internal bool MatchOperationCommission4First(emp_commission_record e)
            {
                return IsSameGoodsOperationCommission(e, 4);
            }

            internal bool MatchCommission4First(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 4);
            }

            internal bool MatchCommission4Second(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 4);
            }

            /// <summary>
            /// Same goods, operation type 3 and commission type 5.
            /// </summary>
            internal bool MatchOperationCommission5First(emp_commission_record e)
            {
                return IsSameGoodsOperationCommission(e, 5);
            }

            internal bool MatchCommission5First(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 5);
            }

            internal bool MatchCommission5Second(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 5);
            }

            /// <summary>
            /// Second Operation variant for commission type 2; it makes the same test as calling
            /// IsSameGoodsOperationCommission with 2.
            /// </summary>
            internal bool MatchOperationCommission2Second(emp_commission_record e)
            {
                return IsSameGoodsOperationCommission(e, 2);
            }

            internal bool MatchCommission2Third(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 2);
            }

            internal bool MatchCommission2Fourth(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 2);
            }

            internal bool MatchOperationCommission3Second(emp_commission_record e)
            {
                return IsSameGoodsOperationCommission(e, 3);
            }

            internal bool MatchCommission3Third(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 3);
            }

            internal bool MatchCommission3Fourth(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 3);
            }

            internal bool MatchOperationCommission4Second(emp_commission_record e)
            {
                return IsSameGoodsOperationCommission(e, 4);
            }

            internal bool MatchCommission4Third(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 4);
            }

            internal bool MatchCommission4Fourth(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 4);
            }

            internal bool MatchOperationCommission5Second(emp_commission_record e)
            {
                return IsSameGoodsOperationCommission(e, 5);
            }

            internal bool MatchCommission5Third(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 5);
            }

            internal bool MatchCommission5Fourth(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 5);
            }

            /// <summary>
            /// Third Operation variant for commission type 3; its body matches
            /// MatchOperationCommission3First and MatchOperationCommission3Second.
            /// </summary>
            internal bool MatchOperationCommission3Third(emp_commission_record e)
            {
                return IsSameGoodsOperationCommission(e, 3);
            }

            internal bool MatchCommission3Fifth(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 3);
            }

            internal bool MatchCommission3Sixth(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 3);
            }

            /// <summary>
            /// Operation test for commission type 4, with the same result as the other Operation
            /// predicates for type 4.
            /// </summary>
            internal bool MatchOperationCommission4Third(emp_commission_record e)
            {
                return IsSameGoodsOperationCommission(e, 4);
            }

            internal bool MatchCommission4Fifth(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 4);
            }

            internal bool MatchCommission4Sixth(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 4);
            }

            internal bool MatchOperationCommission5Third(emp_commission_record e)
            {
                return IsSameGoodsOperationCommission(e, 5);
            }

            internal bool MatchCommission5Fifth(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 5);
            }

            internal bool MatchCommission5Sixth(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 5);
            }

            /// <summary>
            /// Fourth Operation variant for commission type 4, again requiring operation type 3.
            /// </summary>
            internal bool MatchOperationCommission4Fourth(emp_commission_record e)
            {
                return IsSameGoodsOperationCommission(e, 4);
            }

            /// <summary>
            /// Plain commission type 4 test with no operation check, so records of any operation
            /// type for this goods item pass.
            /// </summary>
            internal bool MatchCommission4Seventh(emp_commission_record e)
            {
                return IsSameGoodsCommission(e, 4);
            }

            internal bool MatchCommission4Eighth(emp_commission_record e)
            {
                // Returns the same result as every other non-Operation predicate for commission
                // type 4.
                return IsSameGoodsCommission(e, 4);
            }
        }
    }
}
