/*
 * Wraps one shared FingerReader in static methods that enrol a finger into a base64 template or
 * identify a pressed finger, reporting results through caller-supplied delegates kept in static
 * fields. Collection, verification and device opening each re-read the member-manager settings
 * from the database first and stop unless a fingerprint option is on or m_bTestDevice is set. The
 * reader calls back into mCapturedFingerprintDataOK. Enrolment results are handled on the WPF
 * dispatcher thread, and identification results are matched against the database and passed to the
 * verification delegate. The device opens on first use when the stored open code is not success,
 * identification runs on a single separate thread at a time, and FreeFingerprintDevice closes the
 * device and resets the shared counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Drawing;
using System.Threading;
using QuaviNex.Device;
using ElmeVia;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Modules.DeviceInterface
{
    /// <summary>
    /// All state is static, so every caller shares one reader, one set of delegates and one set of
    /// counters; a new collection or verification request replaces the delegates of the previous
    /// one.
    /// </summary>
    public class FingerReaderManager
    {
        /// <summary>
        /// The second argument is the enrolled template, or null when enrolment ends after repeated
        /// capture failures.
        /// </summary>
        public delegate void FingerprintCollectionCompleteDelegate(bool bCollectionSuccess, string strCollectionBase64); //指纹采集完成时调用
        /// <summary>
        /// The score is -1 when the reader left it unset; the string is empty in the same case.
        /// </summary>
        public delegate void FingerprintVerificationCompleteDelegate(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore); //指纹识别完成时调用
        public delegate void FingerprintDeviceOpenDelegate(FingerprintDeviceOpenCode openCode);                                                             //打开指纹设备时调用

        /// <summary>
        /// The value is stored in mnFingerDeviceOpenCode and passed to the device-open delegate
        /// after each open attempt that gets past the settings check.
        /// </summary>
        public enum FingerprintDeviceOpenCode
        {
            DeviceOpenSuccess,          //指纹仪打开成功
            DeviceInitLibraryFail,      //指纹库初始化失败
            DeviceOpenFail              //指纹设备打开失败
        };

        /// <summary>
        /// Set by FingerprintCollection and cleared by FreeFingerprintDelegate; it is read at
        /// callback time, so the most recently registered delegate receives the result.
        /// </summary>
        private static FingerprintCollectionCompleteDelegate mpDelegateFingerprintCollection = null;   //指纹采集完成委托
        private static FingerprintVerificationCompleteDelegate mpDelegateFingerprintVerification = null;//指纹验证完成委托
        /// <summary>
        /// Set only by FingerprintVerification, so an open triggered from FingerprintCollection
        /// reports to whatever delegate the last verification left here; FreeFingerprintDelegate
        /// does not clear it.
        /// </summary>
        private static FingerprintDeviceOpenDelegate mpDelegateFingerprintDeviceOpen = null;//打开指纹设备委托

        /// <summary>
        /// The static method is converted to the reader's callback delegate here, so the reader
        /// exists as soon as the class is first used, before any device is opened.
        /// </summary>
        private static FingerReader mFingerReader = new FingerReader(mCapturedFingerprintDataOK);      //指纹阅读对象
        /// <summary>
        /// Starting at a failure value makes the first collection or identification call
        /// OpenFingerprintDevice.
        /// </summary>
        private static FingerprintDeviceOpenCode mnFingerDeviceOpenCode = FingerprintDeviceOpenCode.DeviceInitLibraryFail;//指纹设备的初使打开结果
        /// <summary>
        /// Cleared at the start of each enrolment and filled by reference in
        /// RegisteredFingerprints.
        /// </summary>
        private static string mstrRegModeFingerprintBase64 = null;      //注册指纹采集的特征，有可能和识别的结果不一样，识别的结果是从数据库中取的,所以需与注册态分开定义
        private static string mstrIdentifyFingerprintBase64 = "";       //识别成功后的指纹数据通过此变量返回
        /// <summary>
        /// Reset to -1, with the base64 field reset to "", after every report so one result is not
        /// carried into the next.
        /// </summary>
        private static int mnIdentifyScore = -1;                        //指纹匹配比分

        /// <summary>
        /// Counts presses for the log message; it starts at 1 and goes back to 1 whenever an
        /// enrolment ends.
        /// </summary>
        private static int mnFingerTryCount = 1;                        //注册指纹最大尝试次数
        /// <summary>
        /// Counts differing-finger results within one enrolment; reaching 3 ends it.
        /// </summary>
        private static int mnFingerOneTryCount = 0;                     //本次注册指纹采集次数
        /// <summary>
        /// Public so other code can turn fingerprint handling on for testing even when all settings
        /// are off; it is cleared when an enrolment ends or a settings check fails.
        /// </summary>
        public static bool m_bTestDevice = false;                       //指纹仪是否正在调试，调试指纹仪中不能进行会员登录

        /// <summary>
        /// Kept so that a second verification request can detect a running identification and not
        /// start another.
        /// </summary>
        private static Thread mpIdentifyFingerprintThread = null;       //用于指纹识别的线程

        /// <summary>
        /// 获取当前指纹操作，参数设置
        /// </summary>
        /// <returns></returns>
        public static bool GetCurrentFingerprintParameterSetting()
        {
            bool bRetResult = false;

            // Reloads the settings from the database on every call, so changes take effect without
            // a restart.
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();

            //检查开启时，是否要采集当前指纹的参数设置
            string strEnableIcCardAndFingerprint = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_ic_card_use_fingerprint_password);
            string strEnableMagcardAndFingerprint = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_use_fingerprint_password);
            string strEnableFingerprintCard = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_fingerprint_card);
            // Each setting counts only when present and parsing to 1; a value that int.Parse
            // cannot read throws rather than counting as off. Because && binds tighter than ||,
            // the parentheses around strEnableFingerprintCard give the same result as the other
            // two tests, and evaluation stops at the first enabled option.
            if ((strEnableIcCardAndFingerprint != null && int.Parse(strEnableIcCardAndFingerprint) == 1)
                || (strEnableMagcardAndFingerprint != null && int.Parse(strEnableMagcardAndFingerprint) == 1)
                || (strEnableFingerprintCard) != null && int.Parse(strEnableFingerprintCard) == 1 
                || m_bTestDevice)
            {
                bRetResult = true;
            }
            else
            {
                bRetResult = false; //指纹识别未开启，无需验证
            }
            return bRetResult;
        }

        /// <summary>
        /// 指纹采集完成时调用的回调
        /// </summary>
        private static void mCapturedFingerprintDataOK(bool bRegisterMode, bool bEnableMatchDialog)
        {
            //判断指纹设备状态
            if (bRegisterMode) //注册采集指纹的事件
            {
                // Enrolment results are pushed through the dispatcher; identification results
                // below are reported on the thread that raised this callback.
                mUpdateFingerprintImageInMainThread();
            }
            else if (bEnableMatchDialog) //识别指纹的事件
            {
                // The first argument is the only difference between this branch and the last one;
                // both fill the shared result fields by reference.
                bool bMatchFinger = mFingerReader.IdentifyFingerprintsInDB(true, ref mstrIdentifyFingerprintBase64, ref mnIdentifyScore);
                if (mpDelegateFingerprintVerification != null)
                {
                    mpDelegateFingerprintVerification(bMatchFinger, mstrIdentifyFingerprintBase64, mnIdentifyScore);
                }

                //释放
                mstrIdentifyFingerprintBase64 = "";
                mnIdentifyScore = -1;
            }
            else
            {
                bool bMatchFinger = mFingerReader.IdentifyFingerprintsInDB(false, ref mstrIdentifyFingerprintBase64, ref mnIdentifyScore);
                if (mpDelegateFingerprintVerification != null)
                {
                    mpDelegateFingerprintVerification(bMatchFinger, mstrIdentifyFingerprintBase64, mnIdentifyScore);
                }

                //释放
                mstrIdentifyFingerprintBase64 = "";
                mnIdentifyScore = -1;
            }
        }

        /// <summary>
        /// 在主线程中处理注册指纹的采集结果
        /// </summary>
        private static void mUpdateFingerprintImageInMainThread()
        {
            // Dispatcher.Invoke is synchronous, so the reader's callback thread waits here until
            // the UI thread has processed the result; this needs a running WPF Application.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                FingerReader.RegisteredReturnCode registeredCode = FingerReader.RegisteredReturnCode.RegisteredFail;
                // The initial failure value is always overwritten; return codes other than the
                // four cases below take no action.
                registeredCode = mFingerReader.RegisteredFingerprints(ref mstrRegModeFingerprintBase64);
                switch (registeredCode)
                {
                    case FingerReader.RegisteredReturnCode.RegisteredFail:       //注册失败
                        if (mpDelegateFingerprintCollection != null)
                        {
                            mpDelegateFingerprintCollection(false, mstrRegModeFingerprintBase64);
                        }
                        LogRecord.Info(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_register_fail"), //log_record_info_text
                            VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_title2"));           //log_record_info_title
                        // Resetting here and in the success branch prepares the counters for the
                        // next enrolment.
                        mnFingerTryCount = 1;
                        mnFingerOneTryCount = 0;
                        m_bTestDevice = false;
                        break;
                    case FingerReader.RegisteredReturnCode.RegisteredOK:    //注册成功
                        if (mpDelegateFingerprintCollection != null)
                        {
                            mpDelegateFingerprintCollection(true, mstrRegModeFingerprintBase64);
                        }
                        LogRecord.Info(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_register_success"), //log_record_info_text
                            VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_title2"));           //log_record_info_title
                        mnFingerTryCount = 1;
                        mnFingerOneTryCount = 0;
                        m_bTestDevice = false;
                        break;
                    // The reader reports no waiting-for-finger state, so that log line has no case.
                    // Three capture failures in one enrolment end it: the collection delegate gets
                    // false with a null template, and the counters and test flag go back to their
                    // start values.
                    case FingerReader.RegisteredReturnCode.RegisteredDifferentFingers: //本次采集失败，最多尝试3次
                        LogRecord.Info(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_register_capture_fail"), //log_record_info_text
                            VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_title2"));           //log_record_info_title
                        mnFingerOneTryCount++;
                        if (mnFingerOneTryCount >= 3)
                        {
                            if (mpDelegateFingerprintCollection != null)
                            {
                                mpDelegateFingerprintCollection(false, null);
                            }
                            LogRecord.Info(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_register_fail"), //log_record_info_text
                                VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_title2"));           //log_record_info_title
                            mnFingerTryCount = 1;
                            mnFingerOneTryCount = 0;
                            m_bTestDevice = false;
                        }
                        break;
                    case FingerReader.RegisteredReturnCode.RegisteredRegisterCountNotThreeTimes:  //需再次按压手指
                        // The message shows the count before it is incremented, so the first extra
                        // press logs 1 and the next logs 2.
                        string strFormatText = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_register_press_count"), mnFingerTryCount);
                        LogRecord.Info(strFormatText,
                            VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_title2"));           //log_record_info_title
                        mnFingerTryCount++;
                        break;
                }
            }));
        }

        /// <summary>
        /// 指纹采集——用于新建会员或修书会员时的采集,函数内部通过通道传到指纹阅读仪
        /// </summary>
        public static bool FingerprintCollection(FingerprintCollectionCompleteDelegate delegateFingerprintCollection)
        {
            bool bRet = false;
            // The delegate is stored before the checks, so it stays registered even when this call
            // returns false.
            mpDelegateFingerprintCollection = delegateFingerprintCollection;

            //检查开启时，是否要采集当前指纹
            bool bEnableCard = GetCurrentFingerprintParameterSetting();
            // With every fingerprint option off and no test flag, nothing is opened and false is
            // returned.
            if (!bEnableCard)
            {
                m_bTestDevice = false;
                LogRecord.Info(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_text19"), //log_record_info_text
                    VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_title2"));           //log_record_info_title
                return bRet;
            }

            //判断指纹设备是否打开，未打开则开启
            if (mnFingerDeviceOpenCode != FingerprintDeviceOpenCode.DeviceOpenSuccess)  //打开指纹设备
            {
                if (!OpenFingerprintDevice())
                {
                    // Only a library failure clears the test flag and logs; a device-open failure
                    // returns false silently apart from the device-open delegate.
                    if(mnFingerDeviceOpenCode == FingerprintDeviceOpenCode.DeviceInitLibraryFail)
                    {
                        m_bTestDevice = false;
                        LogRecord.Info(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_text33"), //log_record_info_text
                            VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_title2"));           //log_record_info_title
                    }
                    
                    return bRet;
                }
            }

            //开始注册一个指纹
            string strFormatText = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_text34_1") //log_record_info_text
                , new object[] { });
            LogRecord.Info(strFormatText,
                VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_title2"));           //log_record_info_title
            // Cleared so the callback cannot report a template left from an earlier enrolment.
            mstrRegModeFingerprintBase64 = null;
            // The return value only says whether enrolment started; the outcome arrives later
            // through the collection delegate.
            bRet = mFingerReader.EnrollFingerprint();
            return bRet;
        }

        /// <summary>
        /// 获取当前的指纹图象
        /// </summary>
        /// <returns></returns>
        public static Bitmap GetCurrentFingerprintsImage()
        {
            Bitmap bitmapFingerPrint2 = null;
            // Returns null only when the reader field is null; otherwise the reader's own image is
            // returned as is.
            if(mFingerReader != null)
            {
                return mFingerReader.GetCurrentFingerprintsImage();
            }
            return bitmapFingerPrint2;
        }

        /// <summary>
        /// 指纹验证
        /// </summary>
        public static bool FingerprintVerification(List<string> listStrRegBase64, 
            FingerprintVerificationCompleteDelegate delegateFingerprintVerification,
            FingerprintDeviceOpenDelegate delegateDeviceOpen)
        {
            bool bRet = false;
            // A null or empty template list returns false before any delegate or setting is
            // touched.
            if(listStrRegBase64 == null || listStrRegBase64.Count == 0)
            {
                return bRet;
            }

            string strFormatText = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_text35"), listStrRegBase64.Count, delegateFingerprintVerification);
            // Both delegates are replaced before the settings and thread checks, so even a call
            // that returns early changes who receives later results.
            mpDelegateFingerprintVerification = delegateFingerprintVerification;
            mpDelegateFingerprintDeviceOpen = delegateDeviceOpen;

            //检查开启时，是否要采集当前指纹的参数设置
            bool bEnableCard = GetCurrentFingerprintParameterSetting();
            if (!bEnableCard)
            {
                m_bTestDevice = false;
                LogRecord.Info(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_text36"), //log_record_info_text
                    VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_title2"));           //log_record_info_title
                return bRet;
            }

            //判断线程是否已经在运行
            if (mpIdentifyFingerprintThread != null && mpIdentifyFingerprintThread.IsAlive)
            {
                bRet = true;
                return bRet;
            }

            //用线程的方式去识别
            ParameterizedThreadStart pIdentifyFingerprintDelegate = new ParameterizedThreadStart(mIdentifyFingerprintThreadPro);
            mpIdentifyFingerprintThread = new Thread(pIdentifyFingerprintDelegate);
            // The list is passed as the thread's start argument and cast back in
            // mIdentifyFingerprintThreadPro.
            mpIdentifyFingerprintThread.Start(listStrRegBase64);
            bRet = true;
            return bRet;
        }

        /// <summary>
        /// 用于指纹识别的线程处理
        /// </summary>
        /// <param name="objListStrRegBase64"></param>
        private static void mIdentifyFingerprintThreadPro(object objListStrRegBase64)
        {
            bool bMatchFinger = false;
            // The cast expects the List<string> passed in by FingerprintVerification.
            List<string> listStrRegBase64 = (List<string>)objListStrRegBase64;

            if (mnFingerDeviceOpenCode != FingerprintDeviceOpenCode.DeviceOpenSuccess) //打开指纹设备
            {
                // On failure the thread ends without calling the verification delegate; the caller
                // learns of it only through the device-open delegate.
                if (!OpenFingerprintDevice())
                {
                    return;
                }
            }

            // Clears the shared result fields before the blocking call; the match itself is
            // reported from mCapturedFingerprintDataOK, not here.
            mstrIdentifyFingerprintBase64 = "";
            mnIdentifyScore = -1;
            bMatchFinger = mFingerReader.IdentifyFingerprint(listStrRegBase64); //识别指纹,阻塞
            string strFormatText = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FingerprintManager.m_log_record_info_text37"), listStrRegBase64.Count, bMatchFinger);
        }

        /// <summary>
        /// 打开指纹设备
        /// </summary>
        /// <returns></returns>
        public static bool OpenFingerprintDevice()
        {
            bool bRet = false;

            // When fingerprints are disabled, false is returned without changing the stored open
            // code or calling the device-open delegate.
            bool bEnableCard = GetCurrentFingerprintParameterSetting();
            if (!bEnableCard)
            {
                return bRet;
            }

            int nInitReGiLib = mFingerReader.InitLibrary();
            // Only a positive result from InitLibrary counts as success; zero or a negative value
            // records DeviceInitLibraryFail.
            if (nInitReGiLib > 0)
            {
                bRet = mFingerReader.OpenDevice(0); //打开指纹设备,阻塞
                if (bRet)
                {
                    mnFingerDeviceOpenCode = FingerprintDeviceOpenCode.DeviceOpenSuccess;
                    bRet = true;
                }
                else
                {
                    mnFingerDeviceOpenCode = FingerprintDeviceOpenCode.DeviceOpenFail;
                }
            }
            else
            {
                mnFingerDeviceOpenCode = FingerprintDeviceOpenCode.DeviceInitLibraryFail;
            }

            // Runs after every attempt that passed the settings check, success or failure, on the
            // calling thread, which for identification is the worker thread.
            if (mpDelegateFingerprintDeviceOpen != null)
            {
                mpDelegateFingerprintDeviceOpen(mnFingerDeviceOpenCode);
            }

            return bRet;
        }

        /// <summary>
        /// 释放指纹委托
        /// </summary>
        public static void FreeFingerprintDelegate()
        {
            // Clears only the collection and verification delegates; callbacks that arrive later
            // find null and skip reporting.
            mpDelegateFingerprintCollection = null;
            mpDelegateFingerprintVerification = null;
        }

        /// <summary>
        /// 释放指纹设备,应用程序关闭时使用
        /// </summary>
        /// <returns></returns>
        public static bool FreeFingerprintDevice()
        {
            if (mFingerReader == null)
            {
                return false;
            }

            // Closes the device and frees the library only when the reader says each is active, so
            // a second call does no further closing.
            if (mFingerReader.IsOpenDevice)
            {
                mFingerReader.CloseDevice(); //关闭USB通道
            }
            if (mFingerReader.IsInit)
            {
                mFingerReader.FreeLibrary();
            }

            //释放
            mnFingerTryCount = 1;            //注册指纹最大尝试次数
            mnFingerOneTryCount = 0;         //本次注册指纹采集次数
            m_bTestDevice = false;
            mstrIdentifyFingerprintBase64 = "";
            mnIdentifyScore = -1;
            return true;
        }

    }
}
