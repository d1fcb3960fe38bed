using System;

namespace VeltaVia.Modules
{
    /// <summary>
    /// 管理员的权限类型
    ///
    /// </summary>
    [Serializable]
    public enum ManagerType
    {
        /// <summary>
        /// Values start at 1, so zero never names a permission type.
        /// </summary>
        ManagerInsert = 1, //新增
        ManagerDelete = 2, //删除
        ManagerEdit = 3, //修改
        ManagerMember = 4, //会员
        ManagerOther = 5, //其他

    }
}
