/*
 * Plain field holders for the device commands person_add, person_del, person_list, wiegand_gateway
 * and dev_file_request, plus a class for replies. Each request class's constructor presets the
 * version string and, except for DeviceControlParams, the cmd value, so callers set only the
 * remaining fields. Fields left unset keep their defaults: null for strings and objects, zero for
 * numbers.
 */
namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class FaceData
    {
        // 协议版本（必填）
        public string version;
        // 命令类型，person_add,人员添加（必填）
        public string cmd;

        // 人员ID（必填）
        public string per_id;
        // 人脸ID（必填）
        public string face_id;
        // 人员姓名
        public string per_name;
        // 身份证号
        public string idcardNum;
        // 预留字段
        public string img_data;
        // 身份证人员
        public string idcardper;
        // 时间范围，开始时间
        public ulong s_time;
        // 时间范围，结束时间
        public ulong e_time;
        // 人员类型（必填）
        public uint per_type;
        // 用户类型（必填）
        public uint usr_type;
        // 权限类型（必填）
        public uint auth_type;

        /// <summary>
        /// Presets the person_add command; the fields marked required, such as per_id, face_id and
        /// the type codes, stay null or zero until the caller sets them.
        /// </summary>
        public FaceData()
        {
            version = "v2.0.0.1.1";
            cmd = "person_add";
        }
    }

    public class DeviceControlParams
    {
        public string version;
        public string cmd;

        /// <summary>
        /// cmd starts as an empty string, so the caller must assign a command before the object is
        /// used.
        /// </summary>
        public DeviceControlParams()
        {
            version = "v2.0.0.1.1";
            cmd = "";
        }
    }

    public class DeleteFaceParams
    {
        public string version;
        public string cmd;
        public string per_id;
        public uint type;

        /// <summary>
        /// per_id starts as an empty string rather than null, and type keeps its zero default.
        /// </summary>
        public DeleteFaceParams()
        {
            version = "v2.0.0.1.1";
            cmd = "person_del";
            per_id = "";
        }
    }

    public class GetFaceParams
    {
        public string version;
        public string cmd;
        public string per_id;

        /// <summary>
        /// An empty per_id is the default here, so a caller that wants one person must overwrite
        /// it.
        /// </summary>
        public GetFaceParams()
        {
            version = "v2.0.0.1.1";
            cmd = "person_list";
            per_id = "";
        }
   
    }

    public class FaceDataReult
    {
        // 返回命令(如<person_add>)
        public string cmd;
        // 人员ID
        public string per_id;
        // 人脸ID
        public string face_id;
        // 人员姓名
        public string name;
        // 身份证号
        public string idcardNum;
        // 身份证人员
        public string idcardper;
        // 预留字段
        public string img_data;
        // 开始时间
        public uint s_time;
        // 结束时间
        public uint e_time;
        // 人员类型
        public uint per_type;
        // 用户类型
        public uint usr_type;
        // 权限类型
        public uint auth_type;
        // 返回错误码
        public uint code;
        public uint face_ver;
        
        public uint id;

        public string reply;

        //  查询存储的人员数量
        public uint count;
        /// <summary>
        /// cmd defaults to person_list, and the string fields start empty so reading them gives ""
        /// instead of null. The numeric fields, including code and count, start at zero until a
        /// reply sets them.
        /// </summary>
        public FaceDataReult()
        {
            cmd = "person_list";
            per_id = "";
            face_id = "";
            name = "";
            idcardNum = "";
            idcardper = "";
            img_data = "";
        }
    }

    /// <summary>
    /// body is left null by the constructor; the caller must assign a PublicParams whose data
    /// string carries the payload.
    /// </summary>
    public class FaceWGParams
    {
        public string version;
        public string cmd;
        public PublicParams body;

        public FaceWGParams()
        {
            version = "v2.0.0.1.1";
            cmd = "wiegand_gateway";
        }
    }

    public class PublicParams
    {
        public string data;
        public PublicParams()
        {
        }
    }

    public class DeviceImageParams
    {
        public string version;
        public string cmd;
        public string module;
        public DeviceImage body;

        /// <summary>
        /// Presets both cmd and module; body stays null until assigned.
        /// </summary>
        public DeviceImageParams()
        {
            version = "v2.0.0.1.1";
            cmd = "dev_file_request";
            module = "facedev_upgrade";
        }
    }

}
