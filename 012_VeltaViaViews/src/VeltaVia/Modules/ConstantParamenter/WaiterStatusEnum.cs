namespace VeltaVia.Modules.ConstantParamenter
{
    /// <summary>
    /// 技师上钟方式：名称写入 bill_prestore_item.v_waiter_status，顺序与 i_serve_state 1..6 相同
    /// </summary>
    public enum WaiterStatusEnum
    {
        无指定 = 1,
        点钟 = 2,
        加钟 = 3,
        叫钟 = 4,
        加钟指定新增钟 = 5,
        开钟指定新发牌 = 6
    }
}
