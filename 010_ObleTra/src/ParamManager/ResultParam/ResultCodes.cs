namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 接口返回码：成功为 0（员工业绩提成接口）
    /// </summary>
    public static class ResultCodes
    {
        public const int SUCCESS = 0;
    }
}
