namespace VeltaVia
{
    /// <summary>
    /// 预存款充值行的状态（bill_prestore_item.v_operation_state 以数字文字保存）
    /// </summary>
    public enum PrestoreOrderStatusEnum
    {
        RechargeSuccess,    //充值成功
        ReceivePreRefund    //已收预退款
    }
}
