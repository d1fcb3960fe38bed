/*
 * Holds the per-operation asynchronous plumbing for a client of ILocalService, a class that
 * derives from ClientBase<ILocalService> for its channel and also implements ILocalService itself.
 * For each operation name shown, it keeps three fields: a BeginOperationDelegate, an
 * EndOperationDelegate and a SendOrPostCallback. These match the three delegate arguments of
 * ClientBase.InvokeAsync, which starts a call, collects its outputs and then posts a completion
 * notice, in that order. Some operations also get a private completion handler field typed with
 * AsyncCompletedEventArgs. All of these are reference-type fields without initializers, so each
 * starts out null on every new client instance.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;

namespace QuaviNex.ZenrarenMemLocalServiceProxy {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class LocalServiceClient : System.ServiceModel.ClientBase<ILocalService>, ILocalService
    {

        /// <summary>
        /// A BeginOperationDelegate takes the operation's inputs as an object array, plus an
        /// AsyncCallback and a state object, and returns the IAsyncResult for the pending call.
        /// When this field is passed to ClientBase.InvokeAsync, InvokeAsync calls it on the calling
        /// thread with the inValues it was given for GetLicense, and supplies its own callback.
        /// </summary>
        private BeginOperationDelegate onBeginGetLicenseDelegate;

        /// <summary>
        /// An EndOperationDelegate takes the IAsyncResult from the matching begin delegate and
        /// returns the call's outputs as an object array. InvokeAsync calls it only after the begin
        /// side signals completion. An exception thrown here is caught by InvokeAsync and reported
        /// as Error in the completion arguments, so it does not escape to the caller.
        /// </summary>
        private EndOperationDelegate onEndGetLicenseDelegate;

        /// <summary>
        /// InvokeAsync posts this callback through the AsyncOperation it creates for the call. It
        /// therefore runs on the synchronization context that was current when the call started,
        /// such as a UI thread, and not on the thread that finished the I/O. Its single object
        /// argument is the completion object built from the end delegate's outputs.
        /// </summary>
        private System.Threading.SendOrPostCallback onGetLicenseCompletedDelegate;

        /// <summary>
        /// ClearLicense is among the names that also have a handler field below,
        /// ClearLicenseCompleted. That handler and the three fields here are separate fields:
        /// assigning one fills in none of the others.
        /// </summary>
        private BeginOperationDelegate onBeginClearLicenseDelegate;

        private EndOperationDelegate onEndClearLicenseDelegate;

        /// <summary>
        /// The three fields of a triple are tied together only by their names, because every triple
        /// uses the same three delegate types. The compiler will not catch a begin delegate for one
        /// operation being passed to InvokeAsync together with another operation's end delegate or
        /// callback.
        /// </summary>
        private System.Threading.SendOrPostCallback onClearLicenseCompletedDelegate;

        /// <summary>
        /// Every begin field here has the same non-specific type. The order and number of values in
        /// the object array are therefore a convention between whoever builds the array and the
        /// begin delegate, and casts check that convention only at run time.
        /// </summary>
        private BeginOperationDelegate onBeginLoginServerDelegate;

        /// <summary>
        /// Outputs come back as object[], so code reading a result has to cast or unbox each
        /// element to its expected type. If the contract changes, the mismatch shows up as an
        /// InvalidCastException at run time rather than as a compile error.
        /// </summary>
        private EndOperationDelegate onEndLoginServerDelegate;

        private System.Threading.SendOrPostCallback onLoginServerCompletedDelegate;

        private BeginOperationDelegate onBeginWriteServerLogDelegate;

        private EndOperationDelegate onEndWriteServerLogDelegate;

        /// <summary>
        /// This callback receives a plain object, while WriteServerLogCompleted expects
        /// AsyncCompletedEventArgs. Forwarding one to the other needs a cast. That cast works for
        /// the InvokeAsyncCompletedEventArgs that InvokeAsync posts, because that type derives from
        /// AsyncCompletedEventArgs.
        /// </summary>
        private System.Threading.SendOrPostCallback onWriteServerLogCompletedDelegate;

        /// <summary>
        /// These are instance fields, so two LocalServiceClient objects do not share them. Within
        /// one instance, a single stored delegate can serve any number of calls. InvokeAsync keeps
        /// per-call state in a new AsyncOperation and the userState argument, not in the delegate.
        /// </summary>
        private BeginOperationDelegate onBeginKeepLiveToServerDelegate;

        private EndOperationDelegate onEndKeepLiveToServerDelegate;

        private System.Threading.SendOrPostCallback onKeepLiveToServerCompletedDelegate;

        /// <summary>
        /// A SendOrPostCallback takes only an object. The callback must cast its argument back to
        /// the completion-args type before it can read Error, Cancelled, UserState or results. Any
        /// other object posted through this slot would fail at that cast.
        /// </summary>
        private BeginOperationDelegate onBeginGetOnlineClientDelegate;

        private EndOperationDelegate onEndGetOnlineClientDelegate;

        private System.Threading.SendOrPostCallback onGetOnlineClientCompletedDelegate;

        private BeginOperationDelegate onBeginAddShopToZenrarenCloudDelegate;

        private EndOperationDelegate onEndAddShopToZenrarenCloudDelegate;

        private System.Threading.SendOrPostCallback onAddShopToZenrarenCloudCompletedDelegate;

        private BeginOperationDelegate onBeginBingdingShopInfoDelegate;

        private EndOperationDelegate onEndBingdingShopInfoDelegate;

        private System.Threading.SendOrPostCallback onBingdingShopInfoCompletedDelegate;

        private BeginOperationDelegate onBeginRemoveBingdingShopDelegate;

        private EndOperationDelegate onEndRemoveBingdingShopDelegate;

        private System.Threading.SendOrPostCallback onRemoveBingdingShopCompletedDelegate;

        private BeginOperationDelegate onBeginGetTimeDelegate;

        private EndOperationDelegate onEndGetTimeDelegate;

        private System.Threading.SendOrPostCallback onGetTimeCompletedDelegate;

        private BeginOperationDelegate onBeginGetShopAgentInfoDelegate;

        private EndOperationDelegate onEndGetShopAgentInfoDelegate;

        private System.Threading.SendOrPostCallback onGetShopAgentInfoCompletedDelegate;

        private BeginOperationDelegate onBeginIsLocalCacheBackupDelegate;

        private EndOperationDelegate onEndIsLocalCacheBackupDelegate;

        private System.Threading.SendOrPostCallback onIsLocalCacheBackupCompletedDelegate;

        /// <summary>
        /// The userState handed to InvokeAsync comes back as UserState in the completion arguments.
        /// These fields serve every call of the operation, so when several StartLocalCacheBackup
        /// calls are in flight, that value is the only part of the arguments that tells them apart.
        /// </summary>
        private BeginOperationDelegate onBeginStartLocalCacheBackupDelegate;

        private EndOperationDelegate onEndStartLocalCacheBackupDelegate;

        private System.Threading.SendOrPostCallback onStartLocalCacheBackupCompletedDelegate;

        private BeginOperationDelegate onBeginLocalCacheBackupCompleteDelegate;

        private EndOperationDelegate onEndLocalCacheBackupCompleteDelegate;

        private System.Threading.SendOrPostCallback onLocalCacheBackupCompleteCompletedDelegate;

        private BeginOperationDelegate onBeginGetCurrentUserWorkDelegate;

        private EndOperationDelegate onEndGetCurrentUserWorkDelegate;

        private System.Threading.SendOrPostCallback onGetCurrentUserWorkCompletedDelegate;

        /// <summary>
        /// ClientBase.InvokeAsync throws ArgumentNullException for a null begin or end delegate.
        /// The begin and end fields of a triple therefore have to hold delegates before they are
        /// passed to it, since they start out null.
        /// </summary>
        private BeginOperationDelegate onBeginAddWorkDelegate;

        private EndOperationDelegate onEndAddWorkDelegate;

        private System.Threading.SendOrPostCallback onAddWorkCompletedDelegate;

        private BeginOperationDelegate onBeginGetServerWordUserSortDelegate;

        private EndOperationDelegate onEndGetServerWordUserSortDelegate;

        private System.Threading.SendOrPostCallback onGetServerWordUserSortCompletedDelegate;

        private BeginOperationDelegate onBeginGetNextWordUserDelegate;

        private EndOperationDelegate onEndGetNextWordUserDelegate;

        private System.Threading.SendOrPostCallback onGetNextWordUserCompletedDelegate;

        private BeginOperationDelegate onBeginRingWordUserBellDelegate;

        private EndOperationDelegate onEndRingWordUserBellDelegate;

        private System.Threading.SendOrPostCallback onRingWordUserBellCompletedDelegate;

        private BeginOperationDelegate onBeginResetWordUserBellDelegate;

        private EndOperationDelegate onEndResetWordUserBellDelegate;

        private System.Threading.SendOrPostCallback onResetWordUserBellCompletedDelegate;

        private BeginOperationDelegate onBeginAdjustmentWordUserQueueDelegate;

        private EndOperationDelegate onEndAdjustmentWordUserQueueDelegate;

        private System.Threading.SendOrPostCallback onAdjustmentWordUserQueueCompletedDelegate;

        private BeginOperationDelegate onBeginInstallBellDeviceDelegate;

        private EndOperationDelegate onEndInstallBellDeviceDelegate;

        private System.Threading.SendOrPostCallback onInstallBellDeviceCompletedDelegate;

        private BeginOperationDelegate onBeginUnInstallBellDeviceDelegate;

        private EndOperationDelegate onEndUnInstallBellDeviceDelegate;

        private System.Threading.SendOrPostCallback onUnInstallBellDeviceCompletedDelegate;

        private BeginOperationDelegate onBeginConnectionBellDeviceDelegate;

        private EndOperationDelegate onEndConnectionBellDeviceDelegate;

        private System.Threading.SendOrPostCallback onConnectionBellDeviceCompletedDelegate;

        private BeginOperationDelegate onBeginGetConnBellDeviceIdDelegate;

        private EndOperationDelegate onEndGetConnBellDeviceIdDelegate;

        private System.Threading.SendOrPostCallback onGetConnBellDeviceIdCompletedDelegate;

        private BeginOperationDelegate onBeginGetConnBellDeviceNameDelegate;

        private EndOperationDelegate onEndGetConnBellDeviceNameDelegate;

        private System.Threading.SendOrPostCallback onGetConnBellDeviceNameCompletedDelegate;

        private BeginOperationDelegate onBeginDisconnectBellDeviceDelegate;

        private EndOperationDelegate onEndDisconnectBellDeviceDelegate;

        private System.Threading.SendOrPostCallback onDisconnectBellDeviceCompletedDelegate;

        /// <summary>
        /// If a begin delegate reads its inputs by position, an array built as { "a", 5 } yields
        /// "a" as the first argument and 5 as the second. Building it as { 5, "a" } swaps them, and
        /// the mismatch fails only when a cast runs.
        /// </summary>
        private BeginOperationDelegate onBeginSendTextDelegate;

        private EndOperationDelegate onEndSendTextDelegate;

        private System.Threading.SendOrPostCallback onSendTextCompletedDelegate;

        private BeginOperationDelegate onBeginSendSoundDelegate;

        private EndOperationDelegate onEndSendSoundDelegate;

        private System.Threading.SendOrPostCallback onSendSoundCompletedDelegate;

        private BeginOperationDelegate onBeginGetBellDrviceDataDownloadResDelegate;

        private EndOperationDelegate onEndGetBellDrviceDataDownloadResDelegate;

        private System.Threading.SendOrPostCallback onGetBellDrviceDataDownloadResCompletedDelegate;

        private BeginOperationDelegate onBeginNewInstallationPackDelegate;

        private EndOperationDelegate onEndNewInstallationPackDelegate;

        private System.Threading.SendOrPostCallback onNewInstallationPackCompletedDelegate;

        private BeginOperationDelegate onBeginGetSvrClientVersionDelegate;

        private EndOperationDelegate onEndGetSvrClientVersionDelegate;

        private System.Threading.SendOrPostCallback onGetSvrClientVersionCompletedDelegate;

        private BeginOperationDelegate onBeginTransferFileByteDelegate;

        private EndOperationDelegate onEndTransferFileByteDelegate;

        private System.Threading.SendOrPostCallback onTransferFileByteCompletedDelegate;

        private BeginOperationDelegate onBeginNoticeSiteOperateDelegate;

        private EndOperationDelegate onEndNoticeSiteOperateDelegate;

        private System.Threading.SendOrPostCallback onNoticeSiteOperateCompletedDelegate;

        private BeginOperationDelegate onBeginStartAutoServeBackupThreadDelegate;

        private EndOperationDelegate onEndStartAutoServeBackupThreadDelegate;

        private System.Threading.SendOrPostCallback onStartAutoServeBackupThreadCompletedDelegate;

        private BeginOperationDelegate onBeginGetSiteBillsDelegate;

        private EndOperationDelegate onEndGetSiteBillsDelegate;

        private System.Threading.SendOrPostCallback onGetSiteBillsCompletedDelegate;

        private BeginOperationDelegate onBeginGetSiteMemberDelegate;

        private EndOperationDelegate onEndGetSiteMemberDelegate;

        private System.Threading.SendOrPostCallback onGetSiteMemberCompletedDelegate;

        private BeginOperationDelegate onBeginGetSiteMemberCountDelegate;

        private EndOperationDelegate onEndGetSiteMemberCountDelegate;

        private System.Threading.SendOrPostCallback onGetSiteMemberCountCompletedDelegate;

        private BeginOperationDelegate onBeginGetSiteMemberStatusDelegate;

        private EndOperationDelegate onEndGetSiteMemberStatusDelegate;

        private System.Threading.SendOrPostCallback onGetSiteMemberStatusCompletedDelegate;

        /// <summary>
        /// The callback posts to the context captured when the call starts. A call started from a
        /// thread with no SynchronizationContext, such as a thread-pool thread, gets the default
        /// context, and its callback then runs on a thread-pool thread.
        /// </summary>
        private BeginOperationDelegate onBeginGetServerDateTimeDelegate;

        private EndOperationDelegate onEndGetServerDateTimeDelegate;

        private System.Threading.SendOrPostCallback onGetServerDateTimeCompletedDelegate;

        /// <summary>
        /// On a UI thread, the posted callback waits until the message loop runs again. If that
        /// thread blocks while waiting for this operation to complete, the callback that would
        /// report completion can never run.
        /// </summary>
        private BeginOperationDelegate onBeginLoginDataBaseDelegate;

        private EndOperationDelegate onEndLoginDataBaseDelegate;

        private System.Threading.SendOrPostCallback onLoginDataBaseCompletedDelegate;

        private BeginOperationDelegate onBeginOpenAccessGateDelegate;

        private EndOperationDelegate onEndOpenAccessGateDelegate;

        private System.Threading.SendOrPostCallback onOpenAccessGateCompletedDelegate;

        private BeginOperationDelegate onBeginManualOperateGateDelegate;

        private EndOperationDelegate onEndManualOperateGateDelegate;

        private System.Threading.SendOrPostCallback onManualOperateGateCompletedDelegate;

        private BeginOperationDelegate onBeginMakeAccessGateQrDataDelegate;

        private EndOperationDelegate onEndMakeAccessGateQrDataDelegate;

        private System.Threading.SendOrPostCallback onMakeAccessGateQrDataCompletedDelegate;

        private BeginOperationDelegate onBeginGetTurnstileGatesDelegate;

        private EndOperationDelegate onEndGetTurnstileGatesDelegate;

        private System.Threading.SendOrPostCallback onGetTurnstileGatesCompletedDelegate;

        private BeginOperationDelegate onBeginGetAccessGateConnStatusDelegate;

        private EndOperationDelegate onEndGetAccessGateConnStatusDelegate;

        private System.Threading.SendOrPostCallback onGetAccessGateConnStatusCompletedDelegate;

        private BeginOperationDelegate onBeginGetModuleStatusDelegate;

        private EndOperationDelegate onEndGetModuleStatusDelegate;

        private System.Threading.SendOrPostCallback onGetModuleStatusCompletedDelegate;

        private BeginOperationDelegate onBeginGetBillOnLineStatusDelegate;

        private EndOperationDelegate onEndGetBillOnLineStatusDelegate;

        private System.Threading.SendOrPostCallback onGetBillOnLineStatusCompletedDelegate;

        private BeginOperationDelegate onBeginGetGoodsInventoryDelegate;

        private EndOperationDelegate onEndGetGoodsInventoryDelegate;

        private System.Threading.SendOrPostCallback onGetGoodsInventoryCompletedDelegate;

        private BeginOperationDelegate onBeginIsBackupDatabaseDelegate;

        private EndOperationDelegate onEndIsBackupDatabaseDelegate;

        private System.Threading.SendOrPostCallback onIsBackupDatabaseCompletedDelegate;

        private BeginOperationDelegate onBeginStartBackupDatabaseDelegate;

        private EndOperationDelegate onEndStartBackupDatabaseDelegate;

        private System.Threading.SendOrPostCallback onStartBackupDatabaseCompletedDelegate;

        private BeginOperationDelegate onBeginGetAudioDeviceOnLineStateDelegate;

        private EndOperationDelegate onEndGetAudioDeviceOnLineStateDelegate;

        private System.Threading.SendOrPostCallback onGetAudioDeviceOnLineStateCompletedDelegate;

        private BeginOperationDelegate onBeginGetAllAudoDeviceStateDelegate;

        private EndOperationDelegate onEndGetAllAudoDeviceStateDelegate;

        private System.Threading.SendOrPostCallback onGetAllAudoDeviceStateCompletedDelegate;

        private BeginOperationDelegate onBeginGetDataUpdateStatusDelegate;

        private EndOperationDelegate onEndGetDataUpdateStatusDelegate;

        private System.Threading.SendOrPostCallback onGetDataUpdateStatusCompletedDelegate;

        private BeginOperationDelegate onBeginWriteServerQrLogDelegate;

        private EndOperationDelegate onEndWriteServerQrLogDelegate;

        private System.Threading.SendOrPostCallback onWriteServerQrLogCompletedDelegate;

        /// <summary>
        /// Names in this file, including the underscore in CheckSubServers_BackupStatus, are
        /// matched as exact strings within each triple. Renaming one field of a triple without the
        /// other two breaks the naming that pairs them.
        /// </summary>
        private BeginOperationDelegate onBeginCheckSubServers_BackupStatusDelegate;

        private EndOperationDelegate onEndCheckSubServers_BackupStatusDelegate;

        private System.Threading.SendOrPostCallback onCheckSubServers_BackupStatusCompletedDelegate;

        private BeginOperationDelegate onBeginGetServerDeviceInfoDelegate;

        private EndOperationDelegate onEndGetServerDeviceInfoDelegate;

        private System.Threading.SendOrPostCallback onGetServerDeviceInfoCompletedDelegate;

        private BeginOperationDelegate onBeginRestart_CosTelServiceDelegate;

        private EndOperationDelegate onEndRestart_CosTelServiceDelegate;

        private System.Threading.SendOrPostCallback onRestart_CosTelServiceCompletedDelegate;

        private BeginOperationDelegate onBeginFacePassDelegate;

        private EndOperationDelegate onEndFacePassDelegate;

        private System.Threading.SendOrPostCallback onFacePassCompletedDelegate;

        private BeginOperationDelegate onBeginNoticeMobileDataDelegate;

        private EndOperationDelegate onEndNoticeMobileDataDelegate;

        private System.Threading.SendOrPostCallback onNoticeMobileDataCompletedDelegate;

        private BeginOperationDelegate onBeginClearAllStationDelegate;

        private EndOperationDelegate onEndClearAllStationDelegate;

        private System.Threading.SendOrPostCallback onClearAllStationCompletedDelegate;

        private BeginOperationDelegate onBeginDeleteSiteBillDelegate;

        private EndOperationDelegate onEndDeleteSiteBillDelegate;

        private System.Threading.SendOrPostCallback onDeleteSiteBillCompletedDelegate;

        private BeginOperationDelegate onBeginDownRecommendDelegate;

        private EndOperationDelegate onEndDownRecommendDelegate;

        private System.Threading.SendOrPostCallback onDownRecommendCompletedDelegate;

        private BeginOperationDelegate onBeginDownWelcomDelegate;

        private EndOperationDelegate onEndDownWelcomDelegate;

        private System.Threading.SendOrPostCallback onDownWelcomCompletedDelegate;

        /// <summary>
        /// Each begin and end delegate passed to InvokeAsync is bound to one specific operation on
        /// the channel. A begin delegate written for DownloadData that started a different
        /// operation would still compile and run, but it would return that other operation's
        /// outputs.
        /// </summary>
        private BeginOperationDelegate onBeginDownloadDataDelegate;

        private EndOperationDelegate onEndDownloadDataDelegate;

        private System.Threading.SendOrPostCallback onDownloadDataCompletedDelegate;

        private BeginOperationDelegate onBeginGetShopInfoDelegate;

        private EndOperationDelegate onEndGetShopInfoDelegate;

        private System.Threading.SendOrPostCallback onGetShopInfoCompletedDelegate;

        private BeginOperationDelegate onBeginInitAccessGateDelegate;

        private EndOperationDelegate onEndInitAccessGateDelegate;

        private System.Threading.SendOrPostCallback onInitAccessGateCompletedDelegate;

        private BeginOperationDelegate onBeginInitAudoDeviceDelegate;

        private EndOperationDelegate onEndInitAudoDeviceDelegate;

        private System.Threading.SendOrPostCallback onInitAudoDeviceCompletedDelegate;

        private BeginOperationDelegate onBeginLockMemberDelegate;

        private EndOperationDelegate onEndLockMemberDelegate;

        private System.Threading.SendOrPostCallback onLockMemberCompletedDelegate;

        private BeginOperationDelegate onBeginLogoutServerDelegate;

        private EndOperationDelegate onEndLogoutServerDelegate;

        private System.Threading.SendOrPostCallback onLogoutServerCompletedDelegate;

        private BeginOperationDelegate onBeginOpenTableDelegate;

        private EndOperationDelegate onEndOpenTableDelegate;

        private System.Threading.SendOrPostCallback onOpenTableCompletedDelegate;

        private BeginOperationDelegate onBeginOperateLightsDeviceDelegate;

        private EndOperationDelegate onEndOperateLightsDeviceDelegate;

        private System.Threading.SendOrPostCallback onOperateLightsDeviceCompletedDelegate;

        private BeginOperationDelegate onBeginSendAudioDeviceDataDelegate;

        private EndOperationDelegate onEndSendAudioDeviceDataDelegate;

        private System.Threading.SendOrPostCallback onSendAudioDeviceDataCompletedDelegate;

        private BeginOperationDelegate onBeginSetBussinessTimeDelegate;

        private EndOperationDelegate onEndSetBussinessTimeDelegate;

        private System.Threading.SendOrPostCallback onSetBussinessTimeCompletedDelegate;

        private BeginOperationDelegate onBeginSetDataUpdateStatusDelegate;

        private EndOperationDelegate onEndSetDataUpdateStatusDelegate;

        private System.Threading.SendOrPostCallback onSetDataUpdateStatusCompletedDelegate;

        private BeginOperationDelegate onBeginSetWordUserBellDelegate;

        private EndOperationDelegate onEndSetWordUserBellDelegate;

        private System.Threading.SendOrPostCallback onSetWordUserBellCompletedDelegate;

        private BeginOperationDelegate onBeginStartCheckShopStatusDelegate;

        private EndOperationDelegate onEndStartCheckShopStatusDelegate;

        private System.Threading.SendOrPostCallback onStartCheckShopStatusCompletedDelegate;

        private BeginOperationDelegate onBeginStartCheckWebSystemStatusDelegate;

        private EndOperationDelegate onEndStartCheckWebSystemStatusDelegate;

        private System.Threading.SendOrPostCallback onStartCheckWebSystemStatusCompletedDelegate;

        private BeginOperationDelegate onBeginStartCurrentUserWorkDelegate;

        private EndOperationDelegate onEndStartCurrentUserWorkDelegate;

        private System.Threading.SendOrPostCallback onStartCurrentUserWorkCompletedDelegate;

        private BeginOperationDelegate onBeginStartVendingMachineServiceDelegate;

        private EndOperationDelegate onEndStartVendingMachineServiceDelegate;

        private System.Threading.SendOrPostCallback onStartVendingMachineServiceCompletedDelegate;

        private BeginOperationDelegate onBeginUnlockMemberDelegate;

        private EndOperationDelegate onEndUnlockMemberDelegate;

        private System.Threading.SendOrPostCallback onUnlockMemberCompletedDelegate;

        private BeginOperationDelegate onBeginUpDispatchSequenceEmpInfoDelegate;

        private EndOperationDelegate onEndUpDispatchSequenceEmpInfoDelegate;

        private System.Threading.SendOrPostCallback onUpDispatchSequenceEmpInfoCompletedDelegate;

        /// <summary>
        /// UpdateBellDeviceList has a triple but no handler field below. Only the names that have a
        /// field below own one, and the shown triples outnumber the handler fields.
        /// </summary>
        private BeginOperationDelegate onBeginUpdateBellDeviceListDelegate;

        private EndOperationDelegate onEndUpdateBellDeviceListDelegate;

        private System.Threading.SendOrPostCallback onUpdateBellDeviceListCompletedDelegate;

        /// <summary>
        /// These are private delegate fields rather than event declarations, so only code inside
        /// this class can attach, detach or raise handlers through them. DebuggerBrowsable Never
        /// hides them from the debugger's variable windows.
        /// AsyncCompletedEventArgs carries no result value, only Error, Cancelled and UserState.
        /// Handlers of this kind learn only whether the call failed or was cancelled, and nothing
        /// that the service returned.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ClearLicenseCompleted;

        /// <summary>
        /// This is a plain delegate field, not an event. Using += on it builds a multicast
        /// delegate, and invoking it runs the attached handlers in the order they were added.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> WriteServerLogCompleted;

        /// <summary>
        /// Invoking the field while it is still null throws NullReferenceException. Code that
        /// raises it needs a null check or ?.Invoke, because no handler is attached until one is
        /// assigned.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> IsLocalCacheBackupCompleted;

        /// <summary>
        /// Plain assignment with = replaces every handler already combined into the field. Only +=
        /// and -= add or remove a single handler while keeping the others.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> StartLocalCacheBackupCompleted;

        /// <summary>
        /// On a plain delegate field, the compiler does not turn += into an atomic compare-and-swap
        /// loop as it does for field-like events. If two threads add handlers at the same moment,
        /// one addition can be lost.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> LocalCacheBackupCompleteCompleted;

        /// <summary>
        /// Calling RaiseExceptionIfNecessary on the arguments throws InvalidOperationException when
        /// Cancelled is set. It throws TargetInvocationException wrapping Error when Error is
        /// non-null, and otherwise returns normally.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> AddWorkCompleted;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> RingWordUserBellCompleted;

        /// <summary>
        /// Handlers of this type take a sender object and the AsyncCompletedEventArgs. The sender
        /// is whatever object the raising code passes, so a handler should not assume it is a
        /// LocalServiceClient unless it checks.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> GetConnBellDeviceIdCompleted;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> GetConnBellDeviceNameCompleted;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DisconnectBellDeviceCompleted;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> NewInstallationPackCompleted;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> StartAutoServeBackupThreadCompleted;

        /// <summary>
        /// Using -= removes the last occurrence of a matching handler from the invocation list. A
        /// handler added twice with += therefore stays attached once after a single -=.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> GetSiteMemberCompleted;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> GetSiteMemberCountCompleted;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> LoginDataBaseCompleted;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> GetModuleStatusCompleted;

        /// <summary>
        /// If one handler in a multicast invocation throws, the handlers after it in the list do
        /// not run. The exception then propagates to the code that invoked the field.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> GetBillOnLineStatusCompleted;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> IsBackupDatabaseCompleted;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> StartBackupDatabaseCompleted;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> WriteServerQrLogCompleted;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CheckSubServers_BackupStatusCompleted;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> Restart_CosTelServiceCompleted;

        /// <summary>
        /// NoticeMobileDataCompleted is the last handler field of this kind. Like the others, it
        /// stays null until code inside this class assigns or combines a handler into it.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> NoticeMobileDataCompleted;
    }
}
