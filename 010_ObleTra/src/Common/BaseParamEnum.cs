namespace ObleTra.Common
{
    /// <summary>
    /// 门禁(MDZ)上传的字段名：每个名字就是它的字段名（ToString）
    /// </summary>
    public enum BaseParamEnum
    {
        protocol_code,
        mdz_info,
        v_info,
        data_info,
        v_remark,
        ID,
        Operator,
        err,
        success,
        msg,
        web_id,
        version
    }

    /// <summary>
    /// 门禁(MDZ)上传的接口路径：每个名字就是它的路径（ToString）
    /// </summary>
    public enum HttpUrlEnum
    {
        upload_data
    }
}
