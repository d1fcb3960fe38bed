/*
 * LocalServiceClient exposes each service operation in three forms: a blocking method that
 * forwards to the WCF channel, a Begin/End pair built on IAsyncResult, and an event-based XxxAsync
 * method. For the event form, XxxAsync creates three delegates on first use, caches them in
 * fields, and passes them with an argument array to ClientBase.InvokeAsync. InvokeAsync then calls
 * OnBeginXxx to unpack the arguments and start the call, and OnEndXxx to finish it and pack the
 * results into an object array. It then posts OnXxxCompleted through the captured synchronization
 * context, which raises the XxxCompleted event. The element order of the argument and result
 * arrays is the only contract between these steps. Operations without a reply return null from
 * their end step and raise plain AsyncCompletedEventArgs.
 */
namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    public partial class LocalServiceClient : System.ServiceModel.ClientBase<ILocalService>, ILocalService {
        
        /// <summary>
        /// Begin step for GetSvrClientVersionAsync. The operation takes no inputs, so inValues is
        /// null here and is ignored; only the callback and state reach BeginGetSvrClientVersion.
        /// </summary>
        private System.IAsyncResult OnBeginGetSvrClientVersion(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGetSvrClientVersion(callback, asyncState);
        }
        
        /// <summary>
        /// Finishes the call and stores the string reply as the only element, index 0, of the
        /// results array. InvokeAsync later hands that array to
        /// GetSvrClientVersionCompletedEventArgs as e.Results.
        /// </summary>
        private object[] OnEndGetSvrClientVersion(System.IAsyncResult result) {
            string retVal = this.EndGetSvrClientVersion(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Runs after the end step; state is the InvokeAsyncCompletedEventArgs built by ClientBase,
        /// carrying the results, error, cancellation flag and user state. If no handler is
        /// attached, nothing is raised and the reply is dropped.
        /// </summary>
        private void OnGetSvrClientVersionCompleted(object state) {
            if ((this.GetSvrClientVersionCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetSvrClientVersionCompleted(this, new GetSvrClientVersionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Passes a null userState, so every completion started through this overload carries a
        /// null UserState and cannot be told apart by it.
        /// </summary>
        public void GetSvrClientVersionAsync() {
            this.GetSvrClientVersionAsync(null);
        }
        
        /// <summary>
        /// Each delegate is created once and cached, so repeated calls reuse the same three
        /// instances. The argument array is null because the operation has no inputs, and
        /// InvokeAsync returns before the service replies.
        /// </summary>
        public void GetSvrClientVersionAsync(object userState) {
            if ((this.onBeginGetSvrClientVersionDelegate == null)) {
                this.onBeginGetSvrClientVersionDelegate = new BeginOperationDelegate(this.OnBeginGetSvrClientVersion);
            }
            if ((this.onEndGetSvrClientVersionDelegate == null)) {
                this.onEndGetSvrClientVersionDelegate = new EndOperationDelegate(this.OnEndGetSvrClientVersion);
            }
            if ((this.onGetSvrClientVersionCompletedDelegate == null)) {
                this.onGetSvrClientVersionCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetSvrClientVersionCompleted);
            }
            base.InvokeAsync(this.onBeginGetSvrClientVersionDelegate, null, this.onEndGetSvrClientVersionDelegate, this.onGetSvrClientVersionCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Sends position as the only input and returns the byte array from the reply; length is
        /// filled through the out parameter from the same reply.
        /// </summary>
        public byte[] TransferFileByte(out long length, long position) {
            return base.Channel.TransferFileByte(out length, position);
        }
        
        /// <summary>
        /// EditorBrowsable Advanced hides this from default IntelliSense listings. The returned
        /// IAsyncResult must be passed to EndTransferFileByte to obtain the bytes and length.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginTransferFileByte(long position, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginTransferFileByte(position, callback, asyncState);
        }
        
        /// <summary>
        /// The out length is only available once the call has completed, which is why it comes from
        /// the end half rather than the begin half.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public byte[] EndTransferFileByte(out long length, System.IAsyncResult result) {
            return base.Channel.EndTransferFileByte(out length, result);
        }
        
        /// <summary>
        /// Reads position from index 0 of the array built in TransferFileByteAsync. The unboxing
        /// cast needs a boxed long there, which that method's long parameter guarantees.
        /// </summary>
        private System.IAsyncResult OnBeginTransferFileByte(object[] inValues, System.AsyncCallback callback, object asyncState) {
            long position = ((long)(inValues[0]));
            return this.BeginTransferFileByte(position, callback, asyncState);
        }
        
        /// <summary>
        /// length starts at the default for long before the out call overwrites it. The results
        /// array places length at index 0 and the bytes at index 1, and
        /// TransferFileByteCompletedEventArgs receives them in that order through e.Results.
        /// </summary>
        private object[] OnEndTransferFileByte(System.IAsyncResult result) {
            long length = this.GetDefaultValueForInitialization<long>();
            byte[] retVal = this.EndTransferFileByte(out length, result);
            return new object[] {
                    length,
                    retVal};
        }
        
        /// <summary>
        /// Failures from the end step reach the handler through e.Error instead of being thrown on
        /// this thread, so handlers should check Error before reading results.
        /// </summary>
        private void OnTransferFileByteCompleted(object state) {
            if ((this.TransferFileByteCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.TransferFileByteCompleted(this, new TransferFileByteCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Starts the call with a null userState; see the two-argument overload for how position
        /// travels.
        /// </summary>
        public void TransferFileByteAsync(long position) {
            this.TransferFileByteAsync(position, null);
        }
        
        /// <summary>
        /// position is boxed into a one-element array that OnBeginTransferFileByte unpacks at index
        /// 0. Adding a parameter means changing both methods in the same order.
        /// </summary>
        public void TransferFileByteAsync(long position, object userState) {
            if ((this.onBeginTransferFileByteDelegate == null)) {
                this.onBeginTransferFileByteDelegate = new BeginOperationDelegate(this.OnBeginTransferFileByte);
            }
            if ((this.onEndTransferFileByteDelegate == null)) {
                this.onEndTransferFileByteDelegate = new EndOperationDelegate(this.OnEndTransferFileByte);
            }
            if ((this.onTransferFileByteCompletedDelegate == null)) {
                this.onTransferFileByteCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnTransferFileByteCompleted);
            }
            base.InvokeAsync(this.onBeginTransferFileByteDelegate, new object[] {
                        position}, this.onEndTransferFileByteDelegate, this.onTransferFileByteCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Blocking call that sends siteBillState and returns the EBillStatus value from the reply;
        /// exceptions from the channel reach the caller directly.
        /// </summary>
        public QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus NoticeSiteOperate(QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel siteBillState) {
            return base.Channel.NoticeSiteOperate(siteBillState);
        }
        
        /// <summary>
        /// Begin half for NoticeSiteOperate; pair the result with EndNoticeSiteOperate to get the
        /// EBillStatus.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginNoticeSiteOperate(QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel siteBillState, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginNoticeSiteOperate(siteBillState, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus EndNoticeSiteOperate(System.IAsyncResult result) {
            return base.Channel.EndNoticeSiteOperate(result);
        }
        
        /// <summary>
        /// Casts index 0 back to SiteBillStateModel; a null model passes the cast unchanged and is
        /// sent as it is.
        /// </summary>
        private System.IAsyncResult OnBeginNoticeSiteOperate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel siteBillState = ((QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel)(inValues[0]));
            return this.BeginNoticeSiteOperate(siteBillState, callback, asyncState);
        }
        
        /// <summary>
        /// The EBillStatus enum value is boxed as the single result at index 0.
        /// </summary>
        private object[] OnEndNoticeSiteOperate(System.IAsyncResult result) {
            QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus retVal = this.EndNoticeSiteOperate(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Wraps the completion data in NoticeSiteOperateCompletedEventArgs so handlers get the
        /// status alongside the error and user state.
        /// </summary>
        private void OnNoticeSiteOperateCompleted(object state) {
            if ((this.NoticeSiteOperateCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.NoticeSiteOperateCompleted(this, new NoticeSiteOperateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void NoticeSiteOperateAsync(QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel siteBillState) {
            this.NoticeSiteOperateAsync(siteBillState, null);
        }
        
        /// <summary>
        /// Delegates are cached after the first call; siteBillState goes into a one-element array
        /// read back by OnBeginNoticeSiteOperate.
        /// </summary>
        public void NoticeSiteOperateAsync(QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel siteBillState, object userState) {
            if ((this.onBeginNoticeSiteOperateDelegate == null)) {
                this.onBeginNoticeSiteOperateDelegate = new BeginOperationDelegate(this.OnBeginNoticeSiteOperate);
            }
            if ((this.onEndNoticeSiteOperateDelegate == null)) {
                this.onEndNoticeSiteOperateDelegate = new EndOperationDelegate(this.OnEndNoticeSiteOperate);
            }
            if ((this.onNoticeSiteOperateCompletedDelegate == null)) {
                this.onNoticeSiteOperateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnNoticeSiteOperateCompleted);
            }
            base.InvokeAsync(this.onBeginNoticeSiteOperateDelegate, new object[] {
                        siteBillState}, this.onEndNoticeSiteOperateDelegate, this.onNoticeSiteOperateCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Blocking call with no reply value: mac is the only input, and any exception from the
        /// channel reaches the caller.
        /// </summary>
        public void DeleteSiteBill(string mac) {
            base.Channel.DeleteSiteBill(mac);
        }
        
        /// <summary>
        /// Begin half for DeleteSiteBill; EndDeleteSiteBill must be called with the returned
        /// IAsyncResult to complete it and observe any error.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginDeleteSiteBill(string mac, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeleteSiteBill(mac, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndDeleteSiteBill(System.IAsyncResult result) {
            base.Channel.EndDeleteSiteBill(result);
        }
        
        /// <summary>
        /// Unpacks mac from index 0; the string cast accepts null, which is sent unchanged.
        /// </summary>
        private System.IAsyncResult OnBeginDeleteSiteBill(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mac = ((string)(inValues[0]));
            return this.BeginDeleteSiteBill(mac, callback, asyncState);
        }
        
        /// <summary>
        /// Returns null because the operation has no reply, and the completion step does not read
        /// results.
        /// </summary>
        private object[] OnEndDeleteSiteBill(System.IAsyncResult result) {
            this.EndDeleteSiteBill(result);
            return null;
        }
        
        /// <summary>
        /// Only error, cancellation and user state are forwarded, so handlers receive a plain
        /// AsyncCompletedEventArgs with no result property.
        /// </summary>
        private void OnDeleteSiteBillCompleted(object state) {
            if ((this.DeleteSiteBillCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.DeleteSiteBillCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DeleteSiteBillAsync(string mac) {
            this.DeleteSiteBillAsync(mac, null);
        }
        
        /// <summary>
        /// mac is wrapped in a one-element array that OnBeginDeleteSiteBill reads at index 0; the
        /// delegates are created once and reused.
        /// </summary>
        public void DeleteSiteBillAsync(string mac, object userState) {
            if ((this.onBeginDeleteSiteBillDelegate == null)) {
                this.onBeginDeleteSiteBillDelegate = new BeginOperationDelegate(this.OnBeginDeleteSiteBill);
            }
            if ((this.onEndDeleteSiteBillDelegate == null)) {
                this.onEndDeleteSiteBillDelegate = new EndOperationDelegate(this.OnEndDeleteSiteBill);
            }
            if ((this.onDeleteSiteBillCompletedDelegate == null)) {
                this.onDeleteSiteBillCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDeleteSiteBillCompleted);
            }
            base.InvokeAsync(this.onBeginDeleteSiteBillDelegate, new object[] {
                        mac}, this.onEndDeleteSiteBillDelegate, this.onDeleteSiteBillCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Blocking call with no inputs that returns the SiteBillStateModel array from the reply as
        /// it is, with no copying or filtering here.
        /// </summary>
        public QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel[] GetSiteBills() {
            return base.Channel.GetSiteBills();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetSiteBills(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSiteBills(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel[] EndGetSiteBills(System.IAsyncResult result) {
            return base.Channel.EndGetSiteBills(result);
        }
        
        /// <summary>
        /// inValues is null for this operation and is ignored.
        /// </summary>
        private System.IAsyncResult OnBeginGetSiteBills(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGetSiteBills(callback, asyncState);
        }
        
        /// <summary>
        /// The whole array becomes the single element at index 0 of the results.
        /// </summary>
        private object[] OnEndGetSiteBills(System.IAsyncResult result) {
            QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel[] retVal = this.EndGetSiteBills(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Handlers get the array through GetSiteBillsCompletedEventArgs built from e.Results.
        /// </summary>
        private void OnGetSiteBillsCompleted(object state) {
            if ((this.GetSiteBillsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetSiteBillsCompleted(this, new GetSiteBillsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetSiteBillsAsync() {
            this.GetSiteBillsAsync(null);
        }
        
        /// <summary>
        /// The argument array is null because GetSiteBills takes no inputs.
        /// </summary>
        public void GetSiteBillsAsync(object userState) {
            if ((this.onBeginGetSiteBillsDelegate == null)) {
                this.onBeginGetSiteBillsDelegate = new BeginOperationDelegate(this.OnBeginGetSiteBills);
            }
            if ((this.onEndGetSiteBillsDelegate == null)) {
                this.onEndGetSiteBillsDelegate = new EndOperationDelegate(this.OnEndGetSiteBills);
            }
            if ((this.onGetSiteBillsCompletedDelegate == null)) {
                this.onGetSiteBillsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetSiteBillsCompleted);
            }
            base.InvokeAsync(this.onBeginGetSiteBillsDelegate, null, this.onEndGetSiteBillsDelegate, this.onGetSiteBillsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Blocking call that sends siteMemberModel and returns nothing.
        /// </summary>
        public void LockMember(QuaviNex.ZenrarenMemLocalServiceProxy.SiteMemberModel siteMemberModel) {
            base.Channel.LockMember(siteMemberModel);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginLockMember(QuaviNex.ZenrarenMemLocalServiceProxy.SiteMemberModel siteMemberModel, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLockMember(siteMemberModel, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndLockMember(System.IAsyncResult result) {
            base.Channel.EndLockMember(result);
        }
        
        /// <summary>
        /// Casts index 0 back to SiteMemberModel, matching the array built in LockMemberAsync.
        /// </summary>
        private System.IAsyncResult OnBeginLockMember(object[] inValues, System.AsyncCallback callback, object asyncState) {
            QuaviNex.ZenrarenMemLocalServiceProxy.SiteMemberModel siteMemberModel = ((QuaviNex.ZenrarenMemLocalServiceProxy.SiteMemberModel)(inValues[0]));
            return this.BeginLockMember(siteMemberModel, callback, asyncState);
        }
        
        /// <summary>
        /// No reply to deliver, so the results array is null.
        /// </summary>
        private object[] OnEndLockMember(System.IAsyncResult result) {
            this.EndLockMember(result);
            return null;
        }
        
        /// <summary>
        /// Raises LockMemberCompleted with plain AsyncCompletedEventArgs, so only success or
        /// failure and the user state reach the handler.
        /// </summary>
        private void OnLockMemberCompleted(object state) {
            if ((this.LockMemberCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.LockMemberCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void LockMemberAsync(QuaviNex.ZenrarenMemLocalServiceProxy.SiteMemberModel siteMemberModel) {
            this.LockMemberAsync(siteMemberModel, null);
        }
        
        /// <summary>
        /// siteMemberModel is wrapped in a one-element array; the three delegates are created once
        /// and reused.
        /// </summary>
        public void LockMemberAsync(QuaviNex.ZenrarenMemLocalServiceProxy.SiteMemberModel siteMemberModel, object userState) {
            if ((this.onBeginLockMemberDelegate == null)) {
                this.onBeginLockMemberDelegate = new BeginOperationDelegate(this.OnBeginLockMember);
            }
            if ((this.onEndLockMemberDelegate == null)) {
                this.onEndLockMemberDelegate = new EndOperationDelegate(this.OnEndLockMember);
            }
            if ((this.onLockMemberCompletedDelegate == null)) {
                this.onLockMemberCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLockMemberCompleted);
            }
            base.InvokeAsync(this.onBeginLockMemberDelegate, new object[] {
                        siteMemberModel}, this.onEndLockMemberDelegate, this.onLockMemberCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Blocking call that sends the siteMac string and returns nothing.
        /// </summary>
        public void UnlockMember(string siteMac) {
            base.Channel.UnlockMember(siteMac);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginUnlockMember(string siteMac, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUnlockMember(siteMac, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndUnlockMember(System.IAsyncResult result) {
            base.Channel.EndUnlockMember(result);
        }
        
        /// <summary>
        /// Unpacks siteMac from index 0 of the array built in UnlockMemberAsync.
        /// </summary>
        private System.IAsyncResult OnBeginUnlockMember(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string siteMac = ((string)(inValues[0]));
            return this.BeginUnlockMember(siteMac, callback, asyncState);
        }
        
        /// <summary>
        /// Returns null since the operation has no reply.
        /// </summary>
        private object[] OnEndUnlockMember(System.IAsyncResult result) {
            this.EndUnlockMember(result);
            return null;
        }
        
        /// <summary>
        /// Error, cancellation and user state are the only data forwarded to UnlockMemberCompleted
        /// handlers.
        /// </summary>
        private void OnUnlockMemberCompleted(object state) {
            if ((this.UnlockMemberCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UnlockMemberCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UnlockMemberAsync(string siteMac) {
            this.UnlockMemberAsync(siteMac, null);
        }
        
        /// <summary>
        /// siteMac is wrapped in a one-element array; the cached delegates are created only on the
        /// first call.
        /// </summary>
        public void UnlockMemberAsync(string siteMac, object userState) {
            if ((this.onBeginUnlockMemberDelegate == null)) {
                this.onBeginUnlockMemberDelegate = new BeginOperationDelegate(this.OnBeginUnlockMember);
            }
            if ((this.onEndUnlockMemberDelegate == null)) {
                this.onEndUnlockMemberDelegate = new EndOperationDelegate(this.OnEndUnlockMember);
            }
            if ((this.onUnlockMemberCompletedDelegate == null)) {
                this.onUnlockMemberCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUnlockMemberCompleted);
            }
            base.InvokeAsync(this.onBeginUnlockMemberDelegate, new object[] {
                        siteMac}, this.onEndUnlockMemberDelegate, this.onUnlockMemberCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Sends memNo and returns the SiteMemberModel from the reply as it is.
        /// </summary>
        public QuaviNex.ZenrarenMemLocalServiceProxy.SiteMemberModel GetSiteMemberStatus(string memNo) {
            return base.Channel.GetSiteMemberStatus(memNo);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetSiteMemberStatus(string memNo, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSiteMemberStatus(memNo, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public QuaviNex.ZenrarenMemLocalServiceProxy.SiteMemberModel EndGetSiteMemberStatus(System.IAsyncResult result) {
            return base.Channel.EndGetSiteMemberStatus(result);
        }
        
        /// <summary>
        /// Unpacks memNo from index 0; this must stay in step with the array built in
        /// GetSiteMemberStatusAsync.
        /// </summary>
        private System.IAsyncResult OnBeginGetSiteMemberStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string memNo = ((string)(inValues[0]));
            return this.BeginGetSiteMemberStatus(memNo, callback, asyncState);
        }
        
        /// <summary>
        /// The SiteMemberModel reply is stored at index 0 of the results array.
        /// </summary>
        private object[] OnEndGetSiteMemberStatus(System.IAsyncResult result) {
            QuaviNex.ZenrarenMemLocalServiceProxy.SiteMemberModel retVal = this.EndGetSiteMemberStatus(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Handlers read the model through GetSiteMemberStatusCompletedEventArgs built from
        /// e.Results.
        /// </summary>
        private void OnGetSiteMemberStatusCompleted(object state) {
            if ((this.GetSiteMemberStatusCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetSiteMemberStatusCompleted(this, new GetSiteMemberStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetSiteMemberStatusAsync(string memNo) {
            this.GetSiteMemberStatusAsync(memNo, null);
        }
        
        /// <summary>
        /// memNo is wrapped in a one-element array; the delegates are cached across calls.
        /// </summary>
        public void GetSiteMemberStatusAsync(string memNo, object userState) {
            if ((this.onBeginGetSiteMemberStatusDelegate == null)) {
                this.onBeginGetSiteMemberStatusDelegate = new BeginOperationDelegate(this.OnBeginGetSiteMemberStatus);
            }
            if ((this.onEndGetSiteMemberStatusDelegate == null)) {
                this.onEndGetSiteMemberStatusDelegate = new EndOperationDelegate(this.OnEndGetSiteMemberStatus);
            }
            if ((this.onGetSiteMemberStatusCompletedDelegate == null)) {
                this.onGetSiteMemberStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetSiteMemberStatusCompleted);
            }
            base.InvokeAsync(this.onBeginGetSiteMemberStatusDelegate, new object[] {
                        memNo}, this.onEndGetSiteMemberStatusDelegate, this.onGetSiteMemberStatusCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Returns the DateTime value from the reply; no time-zone conversion is applied in this
        /// method.
        /// </summary>
        public System.DateTime GetServerDateTime() {
            return base.Channel.GetServerDateTime();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetServerDateTime(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetServerDateTime(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.DateTime EndGetServerDateTime(System.IAsyncResult result) {
            return base.Channel.EndGetServerDateTime(result);
        }
        
        /// <summary>
        /// The operation has no inputs, so inValues is ignored.
        /// </summary>
        private System.IAsyncResult OnBeginGetServerDateTime(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGetServerDateTime(callback, asyncState);
        }
        
        /// <summary>
        /// DateTime is a value type, so it is boxed as it is stored at index 0 of the results
        /// array.
        /// </summary>
        private object[] OnEndGetServerDateTime(System.IAsyncResult result) {
            System.DateTime retVal = this.EndGetServerDateTime(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Handlers receive the time through GetServerDateTimeCompletedEventArgs built from
        /// e.Results.
        /// </summary>
        private void OnGetServerDateTimeCompleted(object state) {
            if ((this.GetServerDateTimeCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetServerDateTimeCompleted(this, new GetServerDateTimeCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetServerDateTimeAsync() {
            this.GetServerDateTimeAsync(null);
        }
        
        /// <summary>
        /// A null argument array is passed because GetServerDateTime takes no inputs.
        /// </summary>
        public void GetServerDateTimeAsync(object userState) {
            if ((this.onBeginGetServerDateTimeDelegate == null)) {
                this.onBeginGetServerDateTimeDelegate = new BeginOperationDelegate(this.OnBeginGetServerDateTime);
            }
            if ((this.onEndGetServerDateTimeDelegate == null)) {
                this.onEndGetServerDateTimeDelegate = new EndOperationDelegate(this.OnEndGetServerDateTime);
            }
            if ((this.onGetServerDateTimeCompletedDelegate == null)) {
                this.onGetServerDateTimeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetServerDateTimeCompleted);
            }
            base.InvokeAsync(this.onBeginGetServerDateTimeDelegate, null, this.onEndGetServerDateTimeDelegate, this.onGetServerDateTimeCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Blocking call with neither inputs nor a reply; only an exception from the channel
        /// reports failure.
        /// </summary>
        public void InitAccessGate() {
            base.Channel.InitAccessGate();
        }
        
        /// <summary>
        /// Begin half for InitAccessGate; calling EndInitAccessGate with the returned IAsyncResult
        /// completes it and surfaces any error.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginInitAccessGate(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginInitAccessGate(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndInitAccessGate(System.IAsyncResult result) {
            base.Channel.EndInitAccessGate(result);
        }
        
        /// <summary>
        /// No inputs, so only the callback and state are forwarded.
        /// </summary>
        private System.IAsyncResult OnBeginInitAccessGate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginInitAccessGate(callback, asyncState);
        }
        
        /// <summary>
        /// Returns null because there is no reply to deliver.
        /// </summary>
        private object[] OnEndInitAccessGate(System.IAsyncResult result) {
            this.EndInitAccessGate(result);
            return null;
        }
        
        /// <summary>
        /// Raises InitAccessGateCompleted with plain AsyncCompletedEventArgs, so success is shown
        /// only by a null Error and Cancelled being false.
        /// </summary>
        private void OnInitAccessGateCompleted(object state) {
            if ((this.InitAccessGateCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.InitAccessGateCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
    }
}
