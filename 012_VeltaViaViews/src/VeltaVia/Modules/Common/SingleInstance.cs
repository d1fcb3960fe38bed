/*
 * Keeps one running copy each of a background, a front and a login program, using named auto-reset
 * EventWaitHandle objects. Each Is*Continue method builds a handle name from the current software
 * version (the login name also from App.m_formArgs) and opens or creates that named event. The
 * first process gets true; a later one finds the event already there, signals it and gets false.
 * The first process then calls the matching Set*Callback, so its callback runs on the thread pool
 * whenever a later copy signals. The name fields are static and changed in place, so call count
 * and order affect the names.
 */
using System.Threading;
using System.Windows.Forms;
using rx3yOOWEHP65iZQubr8;

namespace VeltaVia.Modules.Common
{
    /// <summary>
    /// 确保一个应用程序始终只被实例化一次 
    /// </summary>
    public static class SingleInstance
    {
        /// <summary>
        /// Holds the handle created by IsBackGroundContinue. It stays null until that call, and
        /// SetBackgroundCallback waits on whatever is stored here.
        /// </summary>
        private static EventWaitHandle _backgroundProgramStarted;
        public static EventWaitHandle BackgroundProgramStarted
        {
            get { return _backgroundProgramStarted; }
            set { _backgroundProgramStarted = value; }
        }

        /// <summary>
        /// IsFrontContinue sets this handle and SetFrontCallback waits on it. The public setter
        /// lets other code replace the handle before the wait is registered.
        /// </summary>
        private static EventWaitHandle _frontProgramStarted;
        public static EventWaitHandle FrontProgramStarted
        {
            get { return _frontProgramStarted; }
            set { _frontProgramStarted = value; }
        }

        /// <summary>
        /// IsLoginContinue sets this handle and SetLoginCallback waits on it.
        /// </summary>
        private static EventWaitHandle _loginProgramStarted;
        public static EventWaitHandle LoginProgramStarted
        {
            get { return _loginProgramStarted; }
            set { _loginProgramStarted = value; }
        }

        /// <summary>
        /// These are the base event names. The Is*Continue methods add version suffixes with +=, so
        /// a second call appends the suffix again and gives a different name, which no longer finds
        /// the first process's event.
        /// </summary>
        public static string backExeName = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485882);
        /// <summary>
        /// frontExeName starts from the application's product name. For each version matched in
        /// IsFrontContinue, it is replaced by a name built from backExeName.
        /// </summary>
        public static string frontExeName = System.Windows.Forms.Application.ProductName + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(4714);
        public static string loginExeName = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485922);

        public static bool IsBackGroundContinue()
        {
            // Versions not listed here leave backExeName at its current value.
            switch(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.GoldFishLocalHotPlayWithPrint:
                    backExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485422);
                    break;
                case GarviTro.VersionManager.SoftVersionType.FishPackedThirdRuleMachine:
                    backExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485432);
                    break;
                case GarviTro.VersionManager.SoftVersionType.NewStarFishTrader:
                    backExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485448);
                    break;
                case GarviTro.VersionManager.SoftVersionType.FastSpeedFishTrader:
                    backExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485464);
                    break;
                case GarviTro.VersionManager.SoftVersionType.FastSpeedPlusBetTrader:
                    backExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485480);
                    break;
                case GarviTro.VersionManager.SoftVersionType.FormalLocalOfflineVersionWithTableFlow:
                    backExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485496);
                    break;
            }
            
            // it is important that the name be unique!
            // note also: events may not work correctly across sessions.
            bool createdNew;
            // The event starts unsignaled and resets automatically: each Set from a later copy
            // releases one wait in the first process, then the event resets. Repeated launches
            // therefore trigger the callback once each.
            BackgroundProgramStarted = new EventWaitHandle(false, EventResetMode.AutoReset, backExeName, out createdNew);
            if (!createdNew)
            {
                // singal the other instance.
                BackgroundProgramStarted.Set();
                // In this branch the event was opened rather than created, so Set signals the
                // first process's handle. The false result tells the caller another copy is
                // running.
                return false;
            }
            return true;
        }

        public static bool IsFrontContinue()
        {
            switch(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.GoldFishLocalHotPlayWithPrint:
                    // The front name is built from backExeName as it stands now. It includes the
                    // background suffix only if IsBackGroundContinue already ran in this process,
                    // so two processes that differ in that order compute different front names.
                    frontExeName = backExeName + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485514);
                    break;
                case GarviTro.VersionManager.SoftVersionType.FishPackedThirdRuleMachine:
                    frontExeName = backExeName + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485524);
                    break;
                case GarviTro.VersionManager.SoftVersionType.NewStarFishTrader:
                    frontExeName = backExeName + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485540);
                break;
                case GarviTro.VersionManager.SoftVersionType.FastSpeedPlusBetTrader:
                    frontExeName = backExeName + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485556);
                break;
                case GarviTro.VersionManager.SoftVersionType.FastSpeedFishTrader:
                    frontExeName = backExeName + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485572);
                    break;
                case GarviTro.VersionManager.SoftVersionType.FormalLocalOfflineVersionWithTableFlow:
                    frontExeName = backExeName + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485588);
                    break;
            }
            // it is important that the name be unique!
            // note also: events may not work correctly across sessions.
            bool createdNew;
            // This is the same handshake as the background event, using the front name. A version
            // not matched above keeps frontExeName at its current value.
            FrontProgramStarted = new EventWaitHandle(false, EventResetMode.AutoReset, frontExeName, out createdNew);
            if (!createdNew)
            {
                // singal the other instance.
                FrontProgramStarted.Set();
                return false;
            }
            return true;
        }

        public static bool IsLoginContinue()
        {
            switch(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.GoldFishLocalHotPlayWithPrint:
                    loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485606);
                    break;
                case GarviTro.VersionManager.SoftVersionType.FishPackedThirdRuleMachine:
                    // For these versions the suffix also depends on App.m_formArgs, so two login
                    // copies started with different arguments get different events and can run
                    // side by side.
                    if (App.m_formArgs == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2918))
                    {
                        loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485616);
                    }
                    else if (App.m_formArgs == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2904))
                    {
                        loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485636);
                    }
                    else
                    {
                        loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485656);
                    }
                    break;
                case GarviTro.VersionManager.SoftVersionType.NewStarFishTrader:
                    loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485672);
                break;
                case GarviTro.VersionManager.SoftVersionType.FastSpeedFishTrader:
                    if (App.m_formArgs == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2918))
                    {
                        loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485688);
                    }
                    else if (App.m_formArgs == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2904))
                    {
                        loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485708);
                    }
                    else if (App.m_formArgs == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2946))
                    {
                        loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485728);
                    }
                    else
                    {
                        loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485748);
                    }
                    break;
                // This case has no final else, so an App.m_formArgs value outside the listed ones
                // leaves loginExeName unchanged.
                case GarviTro.VersionManager.SoftVersionType.FastSpeedPlusBetTrader:
                    if (App.m_formArgs == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2918))
                    {
                        loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485764);
                    }
                    else if (App.m_formArgs == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2904))
                    {
                        loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485784);
                    }
                    else if (App.m_formArgs == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2960))
                    {
                        loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485804);
                    }
                    else if (App.m_formArgs == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2974))
                    {
                        loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485824);
                    }
                    else if (App.m_formArgs == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2988))
                    {
                        loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485844);
                    }
                    break;
                case GarviTro.VersionManager.SoftVersionType.FormalLocalOfflineVersionWithTableFlow:
                    loginExeName += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485864);
                break;
            }
            // it is important that the name be unique!
            // note also: events may not work correctly across sessions.
            bool createdNew;
            // This is the same create-or-signal handshake as the other two events, using the
            // composed login name.
            LoginProgramStarted = new EventWaitHandle(false, EventResetMode.AutoReset, loginExeName, out createdNew);
            if (!createdNew)
            {
                // singal the other instance.
                LoginProgramStarted.Set();
                return false;
            }
            return true;
        }

        public static void SetBackgroundCallback(WaitOrTimerCallback callback, object state)
        {
            // A timeout of -1 waits forever, and executeOnlyOnce false keeps the wait registered,
            // so the callback runs on a thread-pool thread, not the UI thread, for every signal.
            // The returned RegisteredWaitHandle is discarded. Call this only after
            // IsBackGroundContinue, since until then the handle is null.
            ThreadPool.RegisterWaitForSingleObject(BackgroundProgramStarted, callback, state, -1, false);
        }
        public static void SetFrontCallback(WaitOrTimerCallback callback, object state)
        {
            // Works like SetBackgroundCallback for the front event; call it only after
            // IsFrontContinue has stored the handle.
            ThreadPool.RegisterWaitForSingleObject(FrontProgramStarted, callback, state, -1, false);
        }
        public static void SetLoginCallback(WaitOrTimerCallback callback, object state)
        {
            // Works like SetBackgroundCallback for the login event; call it only after
            // IsLoginContinue has stored the handle.
            ThreadPool.RegisterWaitForSingleObject(LoginProgramStarted, callback, state, -1, false);
        }
    }
}
