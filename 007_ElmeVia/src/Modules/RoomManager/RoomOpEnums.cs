namespace ElmeVia.Modules.RoomManager
{
    /// <summary>
    /// 房台多台关系（base_room_Info.i_op_status）：0 无，1 主台，2 副台（v_gl_no 为主台编号）
    /// </summary>
    public enum RoomOpStatus
    {
        None = 0,
        Parent = 1,
        Child = 2
    }

    /// <summary>
    /// 房台多台操作类型（base_room_Info.i_op_type）：3 并台
    /// </summary>
    public enum RoomOpType
    {
        Merge = 3
    }
}
