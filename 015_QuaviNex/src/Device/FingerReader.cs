/*
 * Drives a fingerprint reader through the zkfp2 library. InitLibrary must succeed first.
 * OpenDevice then opens the device and a template cache, reads the image size, and starts a
 * background loop that stores each capture in shared image and template buffers and invokes the
 * callback with the current mode flags. The mode is chosen by EnrollFingerprint,
 * IdentifyFingerprint (loads many Base64 templates) or VerifyFingerprint (holds one template).
 * RegisteredFingerprints and IdentifyFingerprintsInDB work on whatever template the loop stored
 * last, and CloseDevice stops the loop before it releases the handles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;

using libzkfpcsharp;
using QuaviNex.Log;

namespace QuaviNex.Device
{
    public class FingerReader
    {
        /// <summary>
        /// 指纹注册返回码
        /// </summary>
        public enum RegisteredReturnCode
        {
            RegisteredFail = -1,                        // 注册失败
            RegisteredOK = 0,                           // 注册成功
            RegisteredAlreadyRegister = 1,              // 注册时失败，已注册过
            RegisteredDifferentFingers = 2,             // 注册失败，请按同一个指头3次进行指纹采集
            RegisteredRegisterCountNotThreeTimes = 3,   // 进行了1-2次指纹注册
        }

        /// <summary>
        /// Invoked on the capture thread with the values of m_bIsRegister and m_bIdentify as they
        /// stand at the moment of capture.
        /// </summary>
        public delegate void CapturedFingerprintDataOKDelegate(bool bIsRegister, bool bIdentify);

        public FingerReader(CapturedFingerprintDataOKDelegate delegateCapturedData)
        {
            mDevHandle = System.IntPtr.Zero;
            mHDBCacheHandle = System.IntPtr.Zero;
            m_Library_bIsInit = false;
            m_Library_bIsTimeToDie = false;
            m_bIsRegister = false;

            m_iRegisterIndex = 0;
            m_bIdentify = true;

            m_cbRegTmp = 0;
            m_iFid = 1;

            // Capacity of m_FPBuffer, passed by ref to AcquireFingerprint; DoCapture sets it back
            // to 2048 before each call.
            m_cbCapTmp = 2048;
            // One slot per enrollment press; the arrays themselves are allocated in OpenDevice.
            m_RegTmps = new Byte[3][];

            m_FPBuffer = new Byte[2048];
            m_szBase64 = new Byte[2048];
            delegateCapturedFingerprintDataOK = null;

            m_nFPWidth = 0;
            m_nFPHeight = 0;
            m_listStrFingerprintBase64 = new List<string>();

            delegateCapturedFingerprintDataOK = delegateCapturedData;
        }

        public Boolean IsInit
        {
            get
            {
                return m_Library_bIsInit;
            }
        }

        public Boolean IsOpenDevice
        {
            get
            {
                return m_Reader_bIsOpened;
            }
        }

        /// <summary>
        /// Returns the number of connected devices, or 0 when initialisation fails or no device is
        /// found. IsInit becomes true only when at least one device exists.
        /// </summary>
        public int InitLibrary()
        {
            LogHelper.WriteDebugLog(typeof(FingerReader), "InitLibrary()");

            int iRet = 0;

            int ret = zkfperrdef.ZKFP_ERR_OK;
            if (zkfperrdef.ZKFP_ERR_OK == (ret = zkfp2.Init()))
            {
                int nCount = zkfp2.GetDeviceCount();
                if (nCount > 0)
                {
                    iRet = nCount;
                    m_Library_bIsInit = true;
                }
                else
                {
                    // Init succeeded but there is nothing to open, so the library is shut down
                    // again and m_Library_bIsInit stays false.
                    zkfp2.Terminate();
                    System.Windows.Forms.MessageBox.Show("No device connected!");
                }
            }
            else
            {
                LogHelper.WriteInfoLog(typeof(FingerReader), "Initialize fail, ret=" + ret + " !");
            }

            LogHelper.WriteInfoLog(typeof(FingerReader), "Init Library GetDeviceCount = " + iRet);
            return iRet;
        }

        /// <summary>
        /// Only terminates the library and resets template state. The capture thread and the device
        /// and cache handles are released only in CloseDevice.
        /// </summary>
        public void FreeLibrary()
        {
            LogHelper.WriteInfoLog(typeof(FingerReader), "Free Library");
            if (m_Library_bIsInit)
            {
                zkfp2.Terminate();

                m_cbRegTmp = 0;
                m_listStrFingerprintBase64.Clear();
                m_Library_bIsInit = false;
            }
        }

        public bool OpenDevice(Int32 indexDevice)
        {
            LogHelper.WriteDebugLog(typeof(FingerReader), "OpenDevice(indexDevice = " + indexDevice + ")");

            bool bIsOK = false;
            // The device cannot be opened before a successful InitLibrary.
            if (!m_Library_bIsInit)
            {
                return bIsOK;
            }

            int ret = zkfp.ZKFP_ERR_OK;
            IntPtr zero = IntPtr.Zero;
            if (zero == (mDevHandle = zkfp2.OpenDevice(indexDevice)))
            {
                System.Windows.Forms.MessageBox.Show("OpenDevice fail");
                return bIsOK;
            }

            zero = IntPtr.Zero;
            if (zero == (mHDBCacheHandle = zkfp2.DBInit()))
            {
                System.Windows.Forms.MessageBox.Show("Init DB fail");
                // Closing the device when the cache cannot be created means the method never
                // leaves a half-open state behind.
                zkfp2.CloseDevice(mDevHandle);
                mDevHandle = IntPtr.Zero;
                return bIsOK;
            }

            bIsOK = true;
            m_Reader_bIsOpened = true;
            m_iRegisterIndex = 0;
            m_cbRegTmp = 0;
            m_iFid = 1;
            // The three enrollment slots are recreated on every open, so a new session starts
            // without old presses.
            for (int i = 0; i < 3; i++)
            {
                m_RegTmps[i] = new Byte[2048];
            }
            Byte[] paramValue = new byte[4];
            int size = 4;
            // Parameter 1 is read into the width and parameter 2 into the height, each as a 4-byte
            // integer. size is set back to 4 before the second read because it is passed by ref.
            zkfp2.GetParameters(mDevHandle, 1, paramValue, ref size);
            zkfp2.ByteArray2Int(paramValue, ref m_nFPWidth);

            size = 4;
            zkfp2.GetParameters(mDevHandle, 2, paramValue, ref size);
            zkfp2.ByteArray2Int(paramValue, ref m_nFPHeight);

            // One byte per pixel, so a 300 x 400 sensor gives a 120000-byte buffer.
            imgbuf = new Byte[m_nFPWidth * m_nFPHeight];

            // A background thread does not keep the process alive when the application exits.
            Thread captureThread = new Thread(new ThreadStart(DoCapture));
            captureThread.IsBackground = true;
            captureThread.Start();
            m_Library_bIsTimeToDie = false;
            LogHelper.WriteInfoLog(typeof(FingerReader), "Open succ");

            return bIsOK;
        }

        /// <summary>
        /// Polls the reader every 200 ms until m_Library_bIsTimeToDie is set. Failed acquisitions
        /// are ignored and retried on the next pass. The callback runs before the beep, and on this
        /// thread.
        /// </summary>
        private void DoCapture()
        {
            while (!m_Library_bIsTimeToDie)
            {
                LogHelper.WriteInfoLog(typeof (FingerReader), "Do Capture...");

                m_cbCapTmp = 2048;
                int ret = zkfp2.AcquireFingerprint(mDevHandle, imgbuf, m_FPBuffer, ref m_cbCapTmp);
                if (ret == zkfp.ZKFP_ERR_OK)
                {
                    if (delegateCapturedFingerprintDataOK != null)
                    {
                        delegateCapturedFingerprintDataOK(m_bIsRegister, m_bIdentify);
                    }
                    System.Media.SystemSounds.Beep.Play();
                }

                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Processes one enrollment press using the template in m_FPBuffer. Three accepted presses
        /// of the same finger are merged into one template, which is added to the cache under
        /// m_iFid. Only that final step returns RegisteredOK and sets strRegBase64.
        /// </summary>
        public RegisteredReturnCode RegisteredFingerprints(ref string strRegBase64)
        {
            LogHelper.WriteDebugLog(typeof (FingerReader), "RegisteredFingerprints(...)");
            RegisteredReturnCode iRet = RegisteredReturnCode.RegisteredFail;

            int ret = zkfp.ZKFP_ERR_OK;
            int fid = 0, score = 0;
            // A press that already matches a template in the cache is rejected. EnrollFingerprint
            // clears the cache, so here this checks against templates enrolled since then.
            ret = zkfp2.DBIdentify(mHDBCacheHandle, m_FPBuffer, ref fid, ref score);
            if (zkfp.ZKFP_ERR_OK == ret)
            {
                LogHelper.WriteInfoLog(typeof(FingerReader), "This finger was already register by " + fid + "!");
                iRet = RegisteredReturnCode.RegisteredAlreadyRegister;
                return iRet;
            }
            // From the second press on, the new template must score above 0 against the previous
            // press. Otherwise the index is not advanced, so the user can simply press again.
            if (m_iRegisterIndex > 0 && (zkfp2.DBMatch(mHDBCacheHandle, m_FPBuffer, m_RegTmps[m_iRegisterIndex - 1]) <= 0))
            {
                LogHelper.WriteInfoLog(typeof(FingerReader), "Please press the same finger 3 times for the enrollment");
                iRet = RegisteredReturnCode.RegisteredDifferentFingers;
                return iRet;
            }

            Array.Copy(m_FPBuffer, m_RegTmps[m_iRegisterIndex], m_cbCapTmp);
            m_iRegisterIndex++;
            // On the third press the index goes back to 0 before the merge, so the next enrollment
            // starts fresh whatever the outcome.
            if (m_iRegisterIndex >= 3)
            {
                m_iRegisterIndex = 0;

                int ret1 = zkfp.ZKFP_ERR_OK;
                int ret2 = zkfp2.DBMerge(mHDBCacheHandle, m_RegTmps[0], m_RegTmps[1], m_RegTmps[2], m_szBase64, ref m_cbRegTmp);
                ret = ret2;
                // ret1 is always ZKFP_ERR_OK, so this tests that the merge succeeded and then that
                // the add succeeded.
                if (ret1 == ret2 && zkfp.ZKFP_ERR_OK == (ret = zkfp2.DBAdd(mHDBCacheHandle, m_iFid, m_szBase64)))
                {
                    m_iFid++;
                    LogHelper.WriteInfoLog(typeof(FingerReader), "enroll succ");
                    iRet = RegisteredReturnCode.RegisteredOK;
                    strRegBase64 = zkfp2.BlobToBase64(m_szBase64, m_cbRegTmp);
                }
                else
                {
                    LogHelper.WriteInfoLog(typeof(FingerReader), "enroll fail, error code=" + ret);
                    iRet = RegisteredReturnCode.RegisteredFail;
                }
                // Register mode ends after the third press whether the enrollment succeeded or
                // failed.
                m_bIsRegister = false;
                return iRet;
            }

            // Example: after the first accepted press m_iRegisterIndex is 1, so the log asks for 2
            // more presses.
            LogHelper.WriteInfoLog(typeof(FingerReader), "You need to press the " + (3 - m_iRegisterIndex) + " times fingerprint");
            iRet = RegisteredReturnCode.RegisteredRegisterCountNotThreeTimes;

            return iRet;
        }

        /// <summary>
        /// Returns false when no templates are loaded. When bIdentify is true it searches the whole
        /// cache (1:N). When it is false it compares against the single template set by
        /// VerifyFingerprint (1:1), and strFingerprintBase64 is left untouched.
        /// </summary>
        public Boolean IdentifyFingerprintsInDB(Boolean bIdentify, ref string strFingerprintBase64, ref int alignmentScore)
        {
            if (m_listStrFingerprintBase64 == null || m_listStrFingerprintBase64.Count==0)
            {
                return false;
            }
            LogHelper.WriteDebugLog(typeof(FingerReader), "IdentifyFingerprintsInDB(bIdentify = " + bIdentify + ", ...)");
            bool retValue = false;
            if (bIdentify)
            {
                int ret = zkfp.ZKFP_ERR_OK;
                int fid = 1, score = 0;
                ret = zkfp2.DBIdentify(mHDBCacheHandle, m_FPBuffer, ref fid, ref score);
                if (zkfp.ZKFP_ERR_OK == ret)
                {
                    LogHelper.WriteInfoLog(typeof(FingerReader), "Identify succ, fid= " + fid + ",score=" + score + "!");
                    // IdentifyFingerprint gives fids 1, 2, ... only to templates it actually
                    // added, and appends only those to the list. So fid maps to list index fid-1.
                    // Example: inputs A, undecodable, C give A fid 1 and C fid 2, and fid 2
                    // returns C.
                    if ((fid>0) && (fid<=m_listStrFingerprintBase64.Count))
                    {
                        strFingerprintBase64 = m_listStrFingerprintBase64[fid - 1];
                        alignmentScore = score;
                        retValue = true;
                    }
                }
                else
                {
                    LogHelper.WriteInfoLog(typeof(FingerReader), "Identify fail, ret= " + ret);
                    retValue = false;
                }
            }
            else
            {
                int ret = zkfp2.DBMatch(mHDBCacheHandle, m_FPBuffer, m_szBase64);
                // DBMatch returns a score here, and only a positive score counts as a match.
                if (0 < ret)
                {
                    LogHelper.WriteInfoLog(typeof(FingerReader), "Match finger succ, score=" + ret + "!");
                    alignmentScore = ret;
                    retValue = true;
                }
                else
                {
                    LogHelper.WriteInfoLog(typeof(FingerReader), "Match finger fail, ret= " + ret);
                    retValue = false;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Renders the most recent captured image and returns null before OpenDevice has allocated
        /// the buffer. The stream is not disposed here, since a Bitmap built from a stream needs
        /// that stream for the bitmap's lifetime.
        /// </summary>
        public Bitmap GetCurrentFingerprintsImage()
        {
            LogHelper.WriteDebugLog(typeof(FingerReader), "GetCurrentFingerprintsImage()");

            if (imgbuf == null)
            {
                return null;
            }

            MemoryStream ms = new MemoryStream();
            BitmapFormat.GetBitmap(imgbuf, m_nFPWidth, m_nFPHeight, ref ms);
            Bitmap myBitmap = new Bitmap(ms);

            return myBitmap;
        }

        public void CloseDevice()
        {
            LogHelper.WriteDebugLog(typeof(FingerReader), "CloseDevice()");
            if (m_Reader_bIsOpened)
            {
                // Signals the capture loop to stop. The one-second sleep gives it time to leave
                // AcquireFingerprint and its 200 ms sleep before the cache and device handles it
                // uses are freed. The thread is not joined.
                m_Library_bIsTimeToDie = true;
                m_iFid = 1;
                m_iRegisterIndex = 0;

                Thread.Sleep(1000);
                
                zkfp2.DBClear(mHDBCacheHandle);
                zkfp2.DBFree(mHDBCacheHandle);

                zkfp2.CloseDevice(mDevHandle);
                m_Reader_bIsOpened = false;
            }
        }

        /// <summary>
        /// 进行指纹注册
        /// </summary>
        public Boolean EnrollFingerprint()
        {
            // Only the first call starts enrollment. Calling again while m_bIsRegister is true
            // keeps the presses already collected. The cache is cleared, which drops any templates
            // loaded for identification, but m_iFid keeps counting.
            LogHelper.WriteDebugLog(typeof(FingerReader), "EnrollFingerprint()");
            if (m_bIsRegister == false)
            {
                m_bIsRegister = true;
                m_iRegisterIndex = 0;
                m_cbRegTmp = 0;

                IntPtr dbHandle = mHDBCacheHandle;
                zkfp2.DBClear(mHDBCacheHandle);

                LogHelper.WriteInfoLog(typeof (FingerReader), "Please press your finger 3 times!");
            }

            return m_bIsRegister;
        }

        /// <summary>
        /// 识别输入的指纹库列表
        /// </summary>
        public Boolean IdentifyFingerprint(List<string> listStrFingerprintBase64)
        {
            // Replaces the cache with the given templates and switches to 1:N mode. Entries that
            // fail to decode or add are skipped and make the result false, but the remaining
            // entries are still loaded.
            LogHelper.WriteDebugLog(typeof(FingerReader), "IdentifyFingerprint(listStrFingerprintBase64 = " + listStrFingerprintBase64+")");
            if (listStrFingerprintBase64 == null || listStrFingerprintBase64.Count==0)
            {
                return false;
            }
            m_bIdentify = true;
            m_bIsRegister = false;

            Boolean retValue = true;

            int ret = zkfp.ZKFP_ERR_OK;
            m_iFid = 1;
            m_listStrFingerprintBase64.Clear();
            IntPtr dbHandle = mHDBCacheHandle;
            zkfp2.DBClear(mHDBCacheHandle);
            foreach (var item in listStrFingerprintBase64)
            {
                Byte[] ret1 = zkfp2.Base64ToBlob(item);
                if (ret1 != null)
                {
                    if (zkfp.ZKFP_ERR_OK == (ret = zkfp2.DBAdd(mHDBCacheHandle, m_iFid, ret1)))
                    {
                        m_iFid++;
                        m_listStrFingerprintBase64.Add(item);
                    }
                    else
                    {
                        retValue = false;
                    }
                }
                else
                {
                    retValue = false;
                }
            }

            string strLog = string.Format("IdentifyFingerprint(listStrFingerprintBase64.Count = {0}), m_listStrFingerprintBase64.Count = {1}, return {2}", listStrFingerprintBase64.Count, m_listStrFingerprintBase64.Count, retValue);
            LogHelper.WriteDebugLog(typeof (FingerReader), strLog);

            LogHelper.WriteInfoLog(typeof(FingerReader), "Please press your finger!");
            return retValue;
        }

        /// <summary>
        /// Switches to 1:1 mode against one template. The mode flags are changed and the list is
        /// cleared before decoding, so on a decode failure IdentifyFingerprintsInDB afterwards
        /// returns false.
        /// </summary>
        public void VerifyFingerprint(string strFingerprintBase64)
        {
            LogHelper.WriteDebugLog(typeof (FingerReader), "IdentifyFingerprint(strFingerprintBase64.Length = "+(strFingerprintBase64 == null ? 0 : strFingerprintBase64.Length)+")");
            if (strFingerprintBase64 == null || strFingerprintBase64.Length==0)
            {
                return;
            }
            m_bIdentify = false;
            m_bIsRegister = false;

            m_listStrFingerprintBase64.Clear();
            IntPtr dbHandle = mHDBCacheHandle;
            zkfp2.DBClear(mHDBCacheHandle);
            Byte[] blob = zkfp2.Base64ToBlob(strFingerprintBase64);
            if (blob == null)
            {
                return;
            }
            // The decoded blob replaces the 2048-byte buffer, so m_szBase64 now has the blob's
            // length.
            m_szBase64 = blob;
            m_listStrFingerprintBase64.Add(strFingerprintBase64);

            LogHelper.WriteInfoLog(typeof(FingerReader), "Please press your finger!");
        }

        /// <summary>
        /// 指纹设备句柄
        /// </summary>
        private IntPtr mDevHandle = System.IntPtr.Zero;
        /// <summary>
        /// 指纹库数据句柄
        /// </summary>
        private IntPtr mHDBCacheHandle = System.IntPtr.Zero;

        /// <summary>
        /// True only between a successful InitLibrary and FreeLibrary.
        /// </summary>
        private Boolean m_Library_bIsInit = false;

        /// <summary>
        /// Stop flag read by the capture loop on each pass.
        /// </summary>
        private Boolean m_Library_bIsTimeToDie = false;

        /// <summary>
        /// 指纹设备是否打开
        /// </summary>
        private Boolean m_Reader_bIsOpened = false;

        /// <summary>
        /// m_bIdentify：识别 -- 真，比对-- 假
        /// </summary>
        private Boolean m_bIdentify = true;

        /// <summary>
        /// Set by EnrollFingerprint. Cleared after the third press and by IdentifyFingerprint and
        /// VerifyFingerprint.
        /// </summary>
        private Boolean m_bIsRegister = false;

        /// <summary>
        /// Number of presses stored so far in the current enrollment, from 0 to 2.
        /// </summary>
        private int m_iRegisterIndex = 0;

        /// <summary>
        /// Length in bytes of the template last captured, used by the Array.Copy in
        /// RegisteredFingerprints.
        /// </summary>
        private int m_cbCapTmp = 2048;

        /// <summary>
        /// Length of the merged template, used when converting it to Base64.
        /// </summary>
        private int m_cbRegTmp = 0;

        private Byte[][] m_RegTmps = new Byte[3][];

        /// <summary>
        /// Holds the merged enrollment template, or the template loaded by VerifyFingerprint.
        /// </summary>
        private Byte[] m_szBase64 = new Byte[2048];

        /// <summary>
        /// Template from the most recent successful capture, overwritten by the capture thread.
        /// </summary>
        private Byte[] m_FPBuffer = new Byte[2048];

        /// <summary>
        /// Next fid passed to DBAdd, starting at 1.
        /// </summary>
        private int m_iFid = 1;

        private int m_nFPWidth = 0;

        private int m_nFPHeight = 0;

        private Byte[] imgbuf = null;

        /// <summary>
        /// Base64 templates in the order of their fids, so fid n is at index n-1.
        /// </summary>
        private List<string> m_listStrFingerprintBase64;

        /// <summary>
        /// 回调注册指纹函数
        /// </summary>
        public CapturedFingerprintDataOKDelegate delegateCapturedFingerprintDataOK = null;
    }
}
