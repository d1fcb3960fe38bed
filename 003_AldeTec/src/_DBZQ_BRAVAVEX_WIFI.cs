namespace AldeTec
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dispatch interface of the WiFi bell control (class id a72daa9f-b598-49bb-89e2-9e861d36b115).
    /// The wrappers in AxAldeTec and BribeRo cast the hosted control to it; the dispatch ids of the
    /// properties are the ones the wrappers give.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DBZQ_BRAVAVEX_WIFI
    {
        [DispId(1)]
        int localport { get; set; }

        [DispId(2)]
        string workset { get; set; }

        [DispId(3)]
        bool portopen { get; set; }

        [DispId(4)]
        int nowiserror { get; set; }

        [DispId(5)]
        string softpass { get; set; }

        int getdata(ref short data);

        int senddata(string strMsg, int nLen);

        int senderrordata(string strMsg, int nLen);

        int updatedata(int datatype, string doData, int dataLen);

        // Light-strip commands: each setting is staged on the control and SendMsgASC sends the
        // staged settings to the bell with the given number.
        int SetLedNo(string ledNo, int index);

        int SetCallType(int callType, int group, int channel);

        int SetLightType(int lightType, int group, int channel, int mode, int count);

        int SetLightValue(int value, int group, int mode, int channel);

        int SetDeviceType(int deviceType);

        int SetMsgMode(int msgMode);

        int SendMsgASC(int command, string ledNo);
    }
}
