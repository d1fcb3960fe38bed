/*
 * Filters emp_commission_record rows down to the goods held by the iwCgoubReAL field, each
 * internal method answering yes or no for one record. Every test first requires the record's goods
 * key and goods type to match iwCgoubReAL. It then narrows further, either by commission type
 * alone or by operation type plus commission type. The operation-bound tests pair operation 2 with
 * commission 4 or 5, and operation 3 with commission 0 through 5, while the commission-only tests
 * cover 0 through 5. iwCgoubReAL must be set before any test runs, because every path reads it,
 * and several methods share identical bodies, so they always agree on the same record.
 */
using System.Runtime.CompilerServices;
using FenteTia.Template;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    public partial class AllCollectEmpComStatement : WindowBase
    {
        private sealed partial class zYCywuYJFd9fCUnD1VE
        {
            /// <summary>
            /// Shared base of every test: true only when the record's goods key equals Lk5cqtpgh()
            /// on iwCgoubReAL and its goods type equals that object's i_good_type. A null
            /// iwCgoubReAL throws rather than returning false.
            /// </summary>
            private bool IsSameGoods(emp_commission_record e)
            {
                // Lk5cqtpgh() is called on every evaluation, not cached, and because &&
                // short-circuits, i_good_type is read only when the keys match.
                return e.i_goods_pk == this.iwCgoubReAL.Lk5cqtpgh()
                    && e.i_good_type == this.iwCgoubReAL.i_good_type;
            }

            /// <summary>
            /// Adds one commission-type check after the goods match. For example, a matching record
            /// with i_commission_type 3 passes for commissionType 3 and fails for 2, whatever its
            /// operation type.
            /// </summary>
            private bool IsSameGoodsWithCommission(emp_commission_record e, int commissionType)
            {
                return IsSameGoods(e) && e.i_commission_type == commissionType;
            }

            /// <summary>
            /// Strictest form, where goods, operation type and commission type must all match, so
            /// it accepts a subset of what IsSameGoodsWithCommission accepts for the same
            /// commission type.
            /// </summary>
            private bool IsSameGoodsWithOperationAndCommission(emp_commission_record e, int operationType, int commissionType)
            {
                // A record for other goods is rejected before its operation and commission fields
                // are compared.
                return IsSameGoods(e) && e.i_operation_type == operationType && e.i_commission_type == commissionType;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool MEfgHCswlJA(emp_commission_record e)
            {
                // Operation 2 with commission 4, one of only two pairs that use operation 2.
                return IsSameGoodsWithOperationAndCommission(e, 2, 4);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool NCQgHXFbyQO(emp_commission_record e)
            {
                // Operation 2 with commission 5.
                return IsSameGoodsWithOperationAndCommission(e, 2, 5);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool TVmgHpI4bMw(emp_commission_record e)
            {
                // Operation 3 with commission 0, so a record with operation 2 and commission 0
                // fails here but passes eu8gHuLNIAW.
                return IsSameGoodsWithOperationAndCommission(e, 3, 0);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool eu8gHuLNIAW(emp_commission_record e)
            {
                // Commission 0 for any operation type, identical to cjGgHgCNHNC.
                return IsSameGoodsWithCommission(e, 0);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool cjGgHgCNHNC(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 0);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool WDYgHYSTc2p(emp_commission_record e)
            {
                // Operation 3 with commission 1, the same test as S6LgHkqKmJh.
                return IsSameGoodsWithOperationAndCommission(e, 3, 1);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool txrgHGDfZfn(emp_commission_record e)
            {
                // Commission 1 regardless of operation, and txrgHGDfZfn, us2gHHW9kqo, CAygHsfPUas
                // and W17gHhVK9OB all return the same result for a given record.
                return IsSameGoodsWithCommission(e, 1);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool us2gHHW9kqo(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 1);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool FCTgHoUuTWu(emp_commission_record e)
            {
                // Operation 3 with commission 2, repeated by bf8gHFG12Qs.
                return IsSameGoodsWithOperationAndCommission(e, 3, 2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool hAcgH3HYZ2Q(emp_commission_record e)
            {
                // Commission 2 only, a body shared with AjFgHvtsDGr, WS3gHDjQXT4 and XoWgHI2y9Ix.
                return IsSameGoodsWithCommission(e, 2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool AjFgHvtsDGr(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool HifgHeLpiBx(emp_commission_record e)
            {
                // Operation 3 with commission 3, the same check as NBfgHnyTiKi.
                return IsSameGoodsWithOperationAndCommission(e, 3, 3);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool GZTgHB59JOK(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 3);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool iJNgHKc23Wh(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 3);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool IXogH9pdcMR(emp_commission_record e)
            {
                // Operation 3 with commission 4, repeated by xvTgHd4tmAW. Unlike MEfgHCswlJA, it
                // fails an operation-2 record.
                return IsSameGoodsWithOperationAndCommission(e, 3, 4);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool s3qgH5YjQuy(emp_commission_record e)
            {
                // Commission 4 for any operation, so it accepts everything MEfgHCswlJA or
                // IXogH9pdcMR accepts.
                return IsSameGoodsWithCommission(e, 4);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool sTIgHAqEu2h(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 4);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool t4bgH86rb03(emp_commission_record e)
            {
                // Operation 3 with commission 5, matched again by FsvgHMU5ySp.
                return IsSameGoodsWithOperationAndCommission(e, 3, 5);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool SuagHmu2OSX(emp_commission_record e)
            {
                // Commission 5 for any operation, so it also accepts whatever NCQgHXFbyQO and
                // t4bgH86rb03 accept.
                return IsSameGoodsWithCommission(e, 5);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool uDfgHOfARDf(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 5);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool S6LgHkqKmJh(emp_commission_record e)
            {
                // From here on the methods repeat the operation-3 and commission-only tests above
                // in the same order, for commission 1 through 5.
                return IsSameGoodsWithOperationAndCommission(e, 3, 1);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool CAygHsfPUas(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 1);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool W17gHhVK9OB(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 1);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool bf8gHFG12Qs(emp_commission_record e)
            {
                // Same as FCTgHoUuTWu, requiring operation 3 and commission 2.
                return IsSameGoodsWithOperationAndCommission(e, 3, 2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool WS3gHDjQXT4(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool XoWgHI2y9Ix(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool NBfgHnyTiKi(emp_commission_record e)
            {
                // Same as HifgHeLpiBx, requiring operation 3 and commission 3.
                return IsSameGoodsWithOperationAndCommission(e, 3, 3);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool seWgHPDwNYB(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 3);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool MATgHUskhtf(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 3);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool xvTgHd4tmAW(emp_commission_record e)
            {
                // Same as IXogH9pdcMR, requiring operation 3 and commission 4.
                return IsSameGoodsWithOperationAndCommission(e, 3, 4);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool jVqgH1IH3lj(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 4);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool SPqgH7R3Wy2(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 4);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool FsvgHMU5ySp(emp_commission_record e)
            {
                // Same as t4bgH86rb03, requiring operation 3 and commission 5.
                return IsSameGoodsWithOperationAndCommission(e, 3, 5);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool HvKgHaZIQAL(emp_commission_record e)
            {
                return IsSameGoodsWithCommission(e, 5);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool sjygHQuMs5Q(emp_commission_record e)
            {
                // Last of the commission-5 tests, with four methods in all sharing this body.
                return IsSameGoodsWithCommission(e, 5);
            }
        }
    }
}
