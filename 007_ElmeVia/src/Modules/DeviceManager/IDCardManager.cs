/*
 * Reads the personal data, photo and card details from an identity card reader through the native
 * CVRSDK calls and packs them into an IDCardModel. GetIDCardModel picks a reader routine by device
 * type. GetSAMDeviceModel opens a port, authenticates the card, reads its content and closes the
 * port. Between the read and the close, ReadIDCardModel pulls each field from the SDK buffers.
 */
using System;
using System.Text;
using ElmeVia.Models.Model;
using ElmeVia.Modules.DeviceManager.SDK;

namespace ElmeVia.Modules.DeviceManager
{
    public class IDCardManager
    {
        /// <summary>
        /// Nothing in this class assigns this field, so it keeps the enum's default value unless
        /// code elsewhere sets it.
        /// </summary>
        private static IDCardDeviceType type;
        /// <summary>
        /// Only HSCVR100UD reaches the hardware. Any other type returns an empty model with an
        /// empty message. The result can be null with an empty msg when the field read fails.
        /// </summary>
        public static IDCardModel GetIDCardModel(out string msg)
        {
            IDCardModel model = null;
            type = IDCardManager.type;
            switch(type)
            {
                case IDCardDeviceType.HSCVR100UD:
                    model = GetSAMDeviceModel(out msg);
                    break;
                default:
                    msg = "";
                    model = new IDCardModel();
                    break;

            }
            return model;
        }

        /// <summary>
        /// Returns null with msg set when opening the port, authentication or the content read
        /// fails. The SDK calls report success as 1.
        /// </summary>
        private static IDCardModel GetSAMDeviceModel(out string msg)
        {
            IDCardModel model = null;
            msg = "";
            // Scans ports 1001 through 1016, 16 in all, and stops at the first one whose init
            // returns 1. Ports after 1001 are only tried while the previous attempt failed.
            int port = 1001;
            int status = CVRSDK.CVR_InitComm(port);
            // Holds the first port tried, 1001, and this value is what every failure message
            // reports.
            int error = port;
            while (port < 1016 && status != 1)
            {
                port++;
                status = CVRSDK.CVR_InitComm(port);
            }
            if (status != 1)
            {
                msg = "端口：" + error + ",初始化通讯端口失败";
                return null;
            }
            model = new IDCardModel();
            status = CVRSDK.CVR_Authenticate();
            if (status != 1)
            {
                msg = "端口：" + error + ",验证失败";
                CVRSDK.CVR_CloseComm();
                return null;
            }
            int ret= CVRSDK.CVR_Read_FPContent();
            if (ret != 1)
            {
                msg = "端口：" + error + ",读取内容失败";
                CVRSDK.CVR_CloseComm();
                return null;
            }
            // CVR_CloseComm is called on every path once a port has been opened, including the
            // early returns above.
            model = ReadIDCardModel();
            CVRSDK.CVR_CloseComm();
            return model;
        }

        /// <summary>
        /// Performs no device call. It always returns false with an empty message.
        /// </summary>
        public static bool InitIDCardReader(out string msg)
        {
            msg = "";
            var result = false;
            return result;
        }
        /// <summary>
        /// Needs a card already read by CVR_Read_FPContent on an open port. Any exception,
        /// including one from decoding or the image, makes it return null.
        /// </summary>
        private static IDCardModel ReadIDCardModel()
        {
            try
            {
                IDCardModel sfzInfo = new IDCardModel();


                byte[] aucBMP = new byte[1024 * 40];
                unsafe
                {

                    // Each text field follows the same pattern. strLen is reset to the buffer size
                    // before the call. The whole 128-byte buffer, up to 64 UTF-16 characters, is
                    // decoded, and padding nulls and spaces are stripped. The length the SDK hands
                    // back is not used to cut the text.
                    int strLen = 128;
                    byte[] pucManageMsg_Name = new byte[128];
                    CVRSDK.GetPeopleName(ref pucManageMsg_Name[0], ref strLen);
                    sfzInfo.Name = Encoding.GetEncoding("UTF-16").GetString(pucManageMsg_Name).Replace("\0", "").Trim();


                    strLen = 128;

                    byte[] pucManageMsgSex = new byte[128];
                    CVRSDK.GetPeopleSex(ref pucManageMsgSex[0], ref strLen);
                    sfzInfo.Sex = Encoding.GetEncoding("UTF-16").GetString(pucManageMsgSex).Replace("\0", "").Trim();


                    strLen = 128;

                    byte[] pucManageMsg_Nation = new byte[128];
                    CVRSDK.GetPeopleNation(ref pucManageMsg_Nation[0], ref strLen);
                    sfzInfo.PeopleNation = Encoding.GetEncoding("UTF-16").GetString(pucManageMsg_Nation).Replace("\0", "").Trim();

                    strLen = 128;

                    byte[] pucManageMsg_CertNumber = new byte[128];
                    CVRSDK.GetNationCode(ref pucManageMsg_CertNumber[0], ref strLen);
                    sfzInfo.PeopleNationCode = Encoding.GetEncoding("UTF-16").GetString(pucManageMsg_CertNumber).Replace("\0", "").Trim();


                    strLen = 128;

                    byte[] pucManageMsg_Birday = new byte[128];
                    CVRSDK.GetPeopleBirthday(ref pucManageMsg_Birday[0], ref strLen);
                    sfzInfo.Birthday = Encoding.GetEncoding("UTF-16").GetString(pucManageMsg_Birday).Replace("\0", "").Trim();



                    strLen = 128;

                    byte[] pucManageMsg_LICComeFrom = new byte[128];
                    CVRSDK.GetPeopleAddress(ref pucManageMsg_LICComeFrom[0], ref strLen);
                    sfzInfo.Address = Encoding.GetEncoding("UTF-16").GetString(pucManageMsg_LICComeFrom).Replace("\0", "").Trim();


                    strLen = 128;

                    byte[] pucManageMsg_disQulification = new byte[128];
                    CVRSDK.GetPeopleIDCode(ref pucManageMsg_disQulification[0], ref strLen);
                    sfzInfo.Number = Encoding.GetEncoding("UTF-16").GetString(pucManageMsg_disQulification).Replace("\0", "").Trim();


                    strLen = 128;

                    byte[] pucManageMsg_LICValperiodStart = new byte[128];
                    CVRSDK.GetDepartment(ref pucManageMsg_LICValperiodStart[0], ref strLen);
                    sfzInfo.Signdate = Encoding.GetEncoding("UTF-16").GetString(pucManageMsg_LICValperiodStart).Replace("\0", "").Trim();


                    strLen = 128;

                    byte[] pucManageMsg_LICGetDate = new byte[128];
                    CVRSDK.GetStartDate(ref pucManageMsg_LICGetDate[0], ref strLen);
                    sfzInfo.ValidtermOfStart = Encoding.GetEncoding("UTF-16").GetString(pucManageMsg_LICGetDate).Replace("\0", "").Trim();



                    strLen = 128;

                    byte[] pucManageMsg_VERValperiodEnd = new byte[128];
                    CVRSDK.GetEndDate(ref pucManageMsg_VERValperiodEnd[0], ref strLen);
                    sfzInfo.ValidtermOfEnd = Encoding.GetEncoding("UTF-16").GetString(pucManageMsg_VERValperiodEnd).Replace("\0", "").Trim();

                    byte[] pucManageMsg_VERValperiodDate = new byte[32];
                    // Joins the start and end strings with no separator, so "X" and "Y" give "XY".
                    sfzInfo.ValidtermOfDate = sfzInfo.ValidtermOfStart + sfzInfo.ValidtermOfEnd + "";


                    // Here the returned strLen matters. Only that many bytes go into the stream. A
                    // value above 40960 would overrun aucBMP and end in the catch.
                    strLen = 1024 * 40;
                    CVRSDK.GetBMPData(ref aucBMP[0], ref strLen);
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();


                    for (int i = 0; i < strLen; i++)
                    {
                        ms.WriteByte(aucBMP[i]);
                    }
                    System.Drawing.Image img;
                    // Copying into a new Bitmap gives an image that no longer depends on the
                    // source image, so the source can be disposed at once.
                    using (System.Drawing.Image src = System.Drawing.Image.FromStream(ms))
                        img = new System.Drawing.Bitmap(src);
                    sfzInfo.PhotoSnapshot = img;
                    // Stores the full 40 KB buffer, not just the strLen bytes written to the
                    // stream.
                    sfzInfo.PhotoSnapshotByte = aucBMP;


                    // Reuses the 32-byte buffer allocated earlier. It is decoded as ASCII because
                    // the check looks for an ASCII marker.
                    strLen = 32;
                    ElmeVia.Modules.DeviceManager.SDK.CVRSDK.GetCertType(ref pucManageMsg_VERValperiodDate[0], ref strLen);
                    string s = System.Text.Encoding.ASCII.GetString(pucManageMsg_VERValperiodDate);
                    int n;
                    n = s.IndexOf("CERT_TYPE_MARKER");

                    // The card counts as an ID card when the marker is absent, and as another
                    // certificate type when it is present.
                    sfzInfo.IsIdCard = n == -1;


                    byte[] SAMID = new byte[128];
                    // Unlike the other reads, this call gets no length argument. The 128-byte
                    // buffer is decoded the same way.
                    CVRSDK.CVR_GetSAMID(ref SAMID[0]);
                    sfzInfo.Samid = Encoding.GetEncoding("UTF-16").GetString(SAMID).Replace("\0", "").Trim();


                    strLen = 128;
                    byte[] pucManageMsg_VERValperiodDates = new byte[128];
                    // The Chinese name is read for every card but stored only when IsIdCard is
                    // false. For ID cards, CnName keeps its initial value.
                    CVRSDK.GetPeopleChineseName(ref pucManageMsg_VERValperiodDates[0], ref strLen);
                    if (!sfzInfo.IsIdCard)
                        sfzInfo.CnName = Encoding.GetEncoding("UTF-16").GetString(pucManageMsg_VERValperiodDates).Replace("\0", "").Trim();

                    ms.Close();
                    return sfzInfo;

                }
            }
            catch
            {
                return null;
            }
        }
       
    }
}
