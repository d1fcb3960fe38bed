/*
 * Forwards access-gate, turnstile, lighting, business-time, inventory and audio-device operations
 * to a remote ILocalService. Most operations come in three forms: a blocking call, a Begin/End
 * pair, and an event-based XxxAsync call. The event-based path runs through ClientBase.InvokeAsync
 * in four steps. The public Async method packs the arguments into an object array and lazily
 * caches three delegates. The private OnBegin method unpacks that array by position and calls
 * Begin. The private OnEnd method calls End and packs any ref and return values into another
 * array, which the private OnCompleted callback wraps in event args before raising the matching
 * Completed event.
 */
namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    using System;
    using System.ComponentModel;
    
    
    public partial class LocalServiceClient : System.ServiceModel.ClientBase<ILocalService>, ILocalService {
        
        /// <remarks/>
        public void InitAccessGateAsync() {
            // Passing a null userState means the completed event's UserState is null, so handlers
            // cannot tell overlapping calls apart by state.
            this.InitAccessGateAsync(null);
        }
        
        /// <remarks/>
        public void InitAccessGateAsync(object userState) {
            // Each of the three delegates is built on first use and cached in a field, so later
            // calls on this client reuse the same instances instead of allocating new ones.
            if ((this.onBeginInitAccessGateDelegate == null)) {
                this.onBeginInitAccessGateDelegate = new BeginOperationDelegate(this.OnBeginInitAccessGate);
            }
            if ((this.onEndInitAccessGateDelegate == null)) {
                this.onEndInitAccessGateDelegate = new EndOperationDelegate(this.OnEndInitAccessGate);
            }
            if ((this.onInitAccessGateCompletedDelegate == null)) {
                this.onInitAccessGateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInitAccessGateCompleted);
            }
            // The operation takes no parameters, so null is passed as the argument array, and the
            // begin handler must not index into its inValues.
            base.InvokeAsync(this.onBeginInitAccessGateDelegate, null, this.onEndInitAccessGateDelegate, this.onInitAccessGateCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public void OpenAccessGate(string deviceNo, string gateNo, ref string errorMsg) {
            // errorMsg is passed by reference, so the text in the service's reply replaces the
            // caller's variable when this blocking call returns.
            base.Channel.OpenAccessGate(deviceNo, gateNo, ref errorMsg);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginOpenAccessGate(string deviceNo, string gateNo, ref string errorMsg, System.AsyncCallback callback, object asyncState) {
            // Starts the call without waiting for the reply; the errorMsg from the reply is
            // delivered through EndOpenAccessGate's ref parameter, not through this one.
            return base.Channel.BeginOpenAccessGate(deviceNo, gateNo, ref errorMsg, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndOpenAccessGate(ref string errorMsg, System.IAsyncResult result) {
            // Must be given the IAsyncResult returned by the matching Begin call; it completes the
            // exchange and writes the reply's errorMsg into the ref argument.
            base.Channel.EndOpenAccessGate(ref errorMsg, result);
        }
        
        /// <summary>
        /// Unpacks the array built in OpenAccessGateAsync by position: index 0 is deviceNo, 1 is
        /// gateNo, 2 is errorMsg. Because all three are strings, swapping the packing order would
        /// not throw and would send gateNo in place of deviceNo.
        /// </summary>
        private System.IAsyncResult OnBeginOpenAccessGate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string deviceNo = ((string)(inValues[0]));
            string gateNo = ((string)(inValues[1]));
            string errorMsg = ((string)(inValues[2]));
            return this.BeginOpenAccessGate(deviceNo, gateNo, ref errorMsg, callback, asyncState);
        }
        
        private object[] OnEndOpenAccessGate(System.IAsyncResult result) {
            // errorMsg starts from ClientBase's default for string, so it is definitely assigned
            // before being passed by ref; EndOpenAccessGate then overwrites it with the reply's
            // value.
            string errorMsg = this.GetDefaultValueForInitialization<string>();
            this.EndOpenAccessGate(ref errorMsg, result);
            // This one-element array becomes e.Results in the completed callback, so the reply's
            // errorMsg is at index 0.
            return new object[] {
                    errorMsg};
        }
        
        /// <summary>
        /// Runs as the SendOrPostCallback handed to InvokeAsync. The state carries the results, any
        /// exception raised while ending the call, the cancel flag and the caller's userState. With
        /// no subscribers, the results are simply dropped.
        /// </summary>
        private void OnOpenAccessGateCompleted(object state) {
            if ((this.OpenAccessGateCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                // A failure reaches subscribers through e.Error inside the event args rather than
                // being thrown from here.
                this.OpenAccessGateCompleted(this, new OpenAccessGateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void OpenAccessGateAsync(string deviceNo, string gateNo, string errorMsg) {
            // errorMsg is taken by value here because the updated text comes back only through the
            // completed event, never through this variable.
            this.OpenAccessGateAsync(deviceNo, gateNo, errorMsg, null);
        }
        
        /// <remarks/>
        public void OpenAccessGateAsync(string deviceNo, string gateNo, string errorMsg, object userState) {
            // Same lazy caching as InitAccessGateAsync. These three fields belong to
            // OpenAccessGate alone, so each operation keeps its own delegate set.
            if ((this.onBeginOpenAccessGateDelegate == null)) {
                this.onBeginOpenAccessGateDelegate = new BeginOperationDelegate(this.OnBeginOpenAccessGate);
            }
            if ((this.onEndOpenAccessGateDelegate == null)) {
                this.onEndOpenAccessGateDelegate = new EndOperationDelegate(this.OnEndOpenAccessGate);
            }
            if ((this.onOpenAccessGateCompletedDelegate == null)) {
                this.onOpenAccessGateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenAccessGateCompleted);
            }
            // The order of this array fixes the indices OnBeginOpenAccessGate reads: deviceNo at
            // 0, gateNo at 1, errorMsg at 2.
            base.InvokeAsync(this.onBeginOpenAccessGateDelegate, new object[] {
                        deviceNo,
                        gateNo,
                        errorMsg}, this.onEndOpenAccessGateDelegate, this.onOpenAccessGateCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public void ManualOperateGate(string deviceNo, string gateNo, int operateType, ref string errorMsg) {
            // operateType is sent as given; this proxy does not check its range, and errorMsg is
            // updated from the reply by reference.
            base.Channel.ManualOperateGate(deviceNo, gateNo, operateType, ref errorMsg);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginManualOperateGate(string deviceNo, string gateNo, int operateType, ref string errorMsg, System.AsyncCallback callback, object asyncState) {
            // Starts the call without blocking; the reply's errorMsg comes back through
            // EndManualOperateGate, not this ref.
            return base.Channel.BeginManualOperateGate(deviceNo, gateNo, operateType, ref errorMsg, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndManualOperateGate(ref string errorMsg, System.IAsyncResult result) {
            // Completes the call started by BeginManualOperateGate and copies the reply's errorMsg
            // into the ref argument.
            base.Channel.EndManualOperateGate(ref errorMsg, result);
        }
        
        /// <summary>
        /// Index 2 is unboxed with an (int) cast, so the array must hold a boxed int there. For
        /// example, a boxed long 1L at that position would throw InvalidCastException when the call
        /// starts.
        /// </summary>
        private System.IAsyncResult OnBeginManualOperateGate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string deviceNo = ((string)(inValues[0]));
            string gateNo = ((string)(inValues[1]));
            int operateType = ((int)(inValues[2]));
            string errorMsg = ((string)(inValues[3]));
            return this.BeginManualOperateGate(deviceNo, gateNo, operateType, ref errorMsg, callback, asyncState);
        }
        
        private object[] OnEndManualOperateGate(System.IAsyncResult result) {
            // Same default-then-overwrite pattern as OpenAccessGate: the variable only needs a
            // definite value before the ref call, and the reply replaces it.
            string errorMsg = this.GetDefaultValueForInitialization<string>();
            this.EndManualOperateGate(ref errorMsg, result);
            // Only errorMsg comes back, at index 0 of the results, because the operation itself
            // returns nothing.
            return new object[] {
                    errorMsg};
        }
        
        /// <summary>
        /// Wraps the raw results in ManualOperateGateCompletedEventArgs and raises the event only
        /// when someone is subscribed.
        /// </summary>
        private void OnManualOperateGateCompleted(object state) {
            if ((this.ManualOperateGateCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.ManualOperateGateCompleted(this, new ManualOperateGateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void ManualOperateGateAsync(string deviceNo, string gateNo, int operateType, string errorMsg) {
            // Forwards with a null userState, so handlers see a null UserState for calls made
            // through this overload.
            this.ManualOperateGateAsync(deviceNo, gateNo, operateType, errorMsg, null);
        }
        
        /// <remarks/>
        public void ManualOperateGateAsync(string deviceNo, string gateNo, int operateType, string errorMsg, object userState) {
            // Builds the ManualOperateGate delegates once per client instance and reuses them on
            // later calls.
            if ((this.onBeginManualOperateGateDelegate == null)) {
                this.onBeginManualOperateGateDelegate = new BeginOperationDelegate(this.OnBeginManualOperateGate);
            }
            if ((this.onEndManualOperateGateDelegate == null)) {
                this.onEndManualOperateGateDelegate = new EndOperationDelegate(this.OnEndManualOperateGate);
            }
            if ((this.onManualOperateGateCompletedDelegate == null)) {
                this.onManualOperateGateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnManualOperateGateCompleted);
            }
            // Packs deviceNo, gateNo, operateType and errorMsg at indices 0 to 3. operateType is
            // boxed as an int here, which is what the (int) cast in OnBeginManualOperateGate
            // expects.
            base.InvokeAsync(this.onBeginManualOperateGateDelegate, new object[] {
                        deviceNo,
                        gateNo,
                        operateType,
                        errorMsg}, this.onEndManualOperateGateDelegate, this.onManualOperateGateCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public string MakeAccessGateQrData(string card, ref string errorMsg) {
            // Returns the service's result and also updates errorMsg by reference, so one call
            // yields both the data and a message.
            return base.Channel.MakeAccessGateQrData(card, ref errorMsg);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginMakeAccessGateQrData(string card, ref string errorMsg, System.AsyncCallback callback, object asyncState) {
            // Starts the request; both the return value and the reply's errorMsg are collected
            // later by EndMakeAccessGateQrData.
            return base.Channel.BeginMakeAccessGateQrData(card, ref errorMsg, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndMakeAccessGateQrData(ref string errorMsg, System.IAsyncResult result) {
            // Returns the reply's value and fills errorMsg through the ref parameter in the same
            // step.
            return base.Channel.EndMakeAccessGateQrData(ref errorMsg, result);
        }
        
        /// <summary>
        /// Reads card from index 0 and errorMsg from index 1, matching the order packed in
        /// MakeAccessGateQrDataAsync.
        /// </summary>
        private System.IAsyncResult OnBeginMakeAccessGateQrData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string card = ((string)(inValues[0]));
            string errorMsg = ((string)(inValues[1]));
            return this.BeginMakeAccessGateQrData(card, ref errorMsg, callback, asyncState);
        }
        
        private object[] OnEndMakeAccessGateQrData(System.IAsyncResult result) {
            // errorMsg gets a definite starting value so it can be passed by ref; the End call on
            // the next line then replaces it.
            string errorMsg = this.GetDefaultValueForInitialization<string>();
            string retVal = this.EndMakeAccessGateQrData(ref errorMsg, result);
            // The results are ordered errorMsg at index 0 and retVal at index 1. This differs from
            // the parameterless queries, whose return value sits alone at index 0.
            return new object[] {
                    errorMsg,
                    retVal};
        }
        
        /// <summary>
        /// Hands the two-element results array to MakeAccessGateQrDataCompletedEventArgs without
        /// unpacking it here.
        /// </summary>
        private void OnMakeAccessGateQrDataCompleted(object state) {
            if ((this.MakeAccessGateQrDataCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.MakeAccessGateQrDataCompleted(this, new MakeAccessGateQrDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void MakeAccessGateQrDataAsync(string card, string errorMsg) {
            // Uses a null userState; the generated data and message arrive only through
            // MakeAccessGateQrDataCompleted.
            this.MakeAccessGateQrDataAsync(card, errorMsg, null);
        }
        
        /// <remarks/>
        public void MakeAccessGateQrDataAsync(string card, string errorMsg, object userState) {
            // Caches the MakeAccessGateQrData delegates on first use, in the same way as the other
            // Async methods.
            if ((this.onBeginMakeAccessGateQrDataDelegate == null)) {
                this.onBeginMakeAccessGateQrDataDelegate = new BeginOperationDelegate(this.OnBeginMakeAccessGateQrData);
            }
            if ((this.onEndMakeAccessGateQrDataDelegate == null)) {
                this.onEndMakeAccessGateQrDataDelegate = new EndOperationDelegate(this.OnEndMakeAccessGateQrData);
            }
            if ((this.onMakeAccessGateQrDataCompletedDelegate == null)) {
                this.onMakeAccessGateQrDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnMakeAccessGateQrDataCompleted);
            }
            // card is packed at index 0 and errorMsg at index 1, the positions
            // OnBeginMakeAccessGateQrData reads.
            base.InvokeAsync(this.onBeginMakeAccessGateQrDataDelegate, new object[] {
                        card,
                        errorMsg}, this.onEndMakeAccessGateQrDataDelegate, this.onMakeAccessGateQrDataCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public TurnstileModel[] GetTurnstileGates() {
            // Returns the array from the service unchanged; this proxy adds no filtering or
            // copying.
            return base.Channel.GetTurnstileGates();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetTurnstileGates(System.AsyncCallback callback, object asyncState) {
            // Starts the query without blocking; the array is collected by EndGetTurnstileGates.
            return base.Channel.BeginGetTurnstileGates(callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public TurnstileModel[] EndGetTurnstileGates(System.IAsyncResult result) {
            // Must receive the IAsyncResult from BeginGetTurnstileGates and returns the reply's
            // array.
            return base.Channel.EndGetTurnstileGates(result);
        }
        
        private System.IAsyncResult OnBeginGetTurnstileGates(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // inValues is null for this operation because GetTurnstileGatesAsync passes null, so
            // it is never read.
            return this.BeginGetTurnstileGates(callback, asyncState);
        }
        
        private object[] OnEndGetTurnstileGates(System.IAsyncResult result) {
            // The returned array is boxed as a single element, so it sits at index 0 of the
            // results.
            TurnstileModel[] retVal = this.EndGetTurnstileGates(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetTurnstileGatesCompleted(object state) {
            if ((this.GetTurnstileGatesCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                // The results array, with the gate array at index 0, is handed to
                // GetTurnstileGatesCompletedEventArgs for subscribers.
                this.GetTurnstileGatesCompleted(this, new GetTurnstileGatesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetTurnstileGatesAsync() {
            // Null userState, as with the other convenience overloads.
            this.GetTurnstileGatesAsync(null);
        }
        
        /// <remarks/>
        public void GetTurnstileGatesAsync(object userState) {
            // Caches the GetTurnstileGates delegates once per client instance.
            if ((this.onBeginGetTurnstileGatesDelegate == null)) {
                this.onBeginGetTurnstileGatesDelegate = new BeginOperationDelegate(this.OnBeginGetTurnstileGates);
            }
            if ((this.onEndGetTurnstileGatesDelegate == null)) {
                this.onEndGetTurnstileGatesDelegate = new EndOperationDelegate(this.OnEndGetTurnstileGates);
            }
            if ((this.onGetTurnstileGatesCompletedDelegate == null)) {
                this.onGetTurnstileGatesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetTurnstileGatesCompleted);
            }
            // No arguments to pack, so null is passed as the argument array.
            base.InvokeAsync(this.onBeginGetTurnstileGatesDelegate, null, this.onEndGetTurnstileGatesDelegate, this.onGetTurnstileGatesCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public bool GetAccessGateConnStatus() {
            // Blocks until the service replies with its bool result.
            return base.Channel.GetAccessGateConnStatus();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetAccessGateConnStatus(System.AsyncCallback callback, object asyncState) {
            // Starts the status query; the bool is read later through EndGetAccessGateConnStatus.
            return base.Channel.BeginGetAccessGateConnStatus(callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndGetAccessGateConnStatus(System.IAsyncResult result) {
            // Completes the query started by BeginGetAccessGateConnStatus and returns the reply's
            // bool.
            return base.Channel.EndGetAccessGateConnStatus(result);
        }
        
        private System.IAsyncResult OnBeginGetAccessGateConnStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // The argument array is null here and is ignored.
            return this.BeginGetAccessGateConnStatus(callback, asyncState);
        }
        
        private object[] OnEndGetAccessGateConnStatus(System.IAsyncResult result) {
            // The bool is boxed into the results at index 0, so consumers of the results must
            // unbox it from there.
            bool retVal = this.EndGetAccessGateConnStatus(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetAccessGateConnStatusCompleted(object state) {
            if ((this.GetAccessGateConnStatusCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                // Raises GetAccessGateConnStatusCompleted only when it has subscribers, passing
                // along the boxed result.
                this.GetAccessGateConnStatusCompleted(this, new GetAccessGateConnStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetAccessGateConnStatusAsync() {
            // Convenience overload with a null userState.
            this.GetAccessGateConnStatusAsync(null);
        }
        
        /// <remarks/>
        public void GetAccessGateConnStatusAsync(object userState) {
            // Caches the GetAccessGateConnStatus delegates on first use.
            if ((this.onBeginGetAccessGateConnStatusDelegate == null)) {
                this.onBeginGetAccessGateConnStatusDelegate = new BeginOperationDelegate(this.OnBeginGetAccessGateConnStatus);
            }
            if ((this.onEndGetAccessGateConnStatusDelegate == null)) {
                this.onEndGetAccessGateConnStatusDelegate = new EndOperationDelegate(this.OnEndGetAccessGateConnStatus);
            }
            if ((this.onGetAccessGateConnStatusCompletedDelegate == null)) {
                this.onGetAccessGateConnStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAccessGateConnStatusCompleted);
            }
            // Passes null as the argument array because the query takes no parameters.
            base.InvokeAsync(this.onBeginGetAccessGateConnStatusDelegate, null, this.onEndGetAccessGateConnStatusDelegate, this.onGetAccessGateConnStatusCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public void OperateLightsDevice(string deviceNo, string switchNo, bool isOpenLight) {
            // Has no return value or ref parameters, so nothing comes back to the caller besides a
            // possible exception.
            base.Channel.OperateLightsDevice(deviceNo, switchNo, isOpenLight);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginOperateLightsDevice(string deviceNo, string switchNo, bool isOpenLight, System.AsyncCallback callback, object asyncState) {
            // Starts the lights operation; EndOperateLightsDevice must still be called to finish
            // it.
            return base.Channel.BeginOperateLightsDevice(deviceNo, switchNo, isOpenLight, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndOperateLightsDevice(System.IAsyncResult result) {
            // Returns nothing but still completes the exchange begun by BeginOperateLightsDevice.
            base.Channel.EndOperateLightsDevice(result);
        }
        
        /// <summary>
        /// Reads deviceNo from index 0, switchNo from index 1 and isOpenLight from index 2; the
        /// bool is unboxed, so a non-bool at index 2 throws when the call starts.
        /// </summary>
        private System.IAsyncResult OnBeginOperateLightsDevice(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string deviceNo = ((string)(inValues[0]));
            string switchNo = ((string)(inValues[1]));
            bool isOpenLight = ((bool)(inValues[2]));
            return this.BeginOperateLightsDevice(deviceNo, switchNo, isOpenLight, callback, asyncState);
        }
        
        private object[] OnEndOperateLightsDevice(System.IAsyncResult result) {
            // End is called only to complete the exchange. The method returns null because there
            // are no ref or return values to hand on.
            this.EndOperateLightsDevice(result);
            return null;
        }
        
        private void OnOperateLightsDeviceCompleted(object state) {
            if ((this.OperateLightsDeviceCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                // Uses plain AsyncCompletedEventArgs because there are no results; subscribers see
                // only Error, Cancelled and UserState.
                this.OperateLightsDeviceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void OperateLightsDeviceAsync(string deviceNo, string switchNo, bool isOpenLight) {
            // Forwards with a null userState.
            this.OperateLightsDeviceAsync(deviceNo, switchNo, isOpenLight, null);
        }
        
        /// <remarks/>
        public void OperateLightsDeviceAsync(string deviceNo, string switchNo, bool isOpenLight, object userState) {
            // Caches the OperateLightsDevice delegates once per client instance.
            if ((this.onBeginOperateLightsDeviceDelegate == null)) {
                this.onBeginOperateLightsDeviceDelegate = new BeginOperationDelegate(this.OnBeginOperateLightsDevice);
            }
            if ((this.onEndOperateLightsDeviceDelegate == null)) {
                this.onEndOperateLightsDeviceDelegate = new EndOperationDelegate(this.OnEndOperateLightsDevice);
            }
            if ((this.onOperateLightsDeviceCompletedDelegate == null)) {
                this.onOperateLightsDeviceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOperateLightsDeviceCompleted);
            }
            // The packing order deviceNo, switchNo, isOpenLight must match the indices 0, 1, 2
            // read in OnBeginOperateLightsDevice.
            base.InvokeAsync(this.onBeginOperateLightsDeviceDelegate, new object[] {
                        deviceNo,
                        switchNo,
                        isOpenLight}, this.onEndOperateLightsDeviceDelegate, this.onOperateLightsDeviceCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public void SetBussinessTime(string startTime, string endTime) {
            // startTime and endTime are sent as raw strings; this proxy does not parse or check
            // their format.
            base.Channel.SetBussinessTime(startTime, endTime);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSetBussinessTime(string startTime, string endTime, System.AsyncCallback callback, object asyncState) {
            // Starts the update; EndSetBussinessTime finishes it.
            return base.Channel.BeginSetBussinessTime(startTime, endTime, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndSetBussinessTime(System.IAsyncResult result) {
            // Completes the exchange; there is nothing to return.
            base.Channel.EndSetBussinessTime(result);
        }
        
        private System.IAsyncResult OnBeginSetBussinessTime(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // startTime is read from index 0 and endTime from index 1. Both are strings, so
            // swapping the packing order would not throw and would send the times reversed.
            string startTime = ((string)(inValues[0]));
            string endTime = ((string)(inValues[1]));
            return this.BeginSetBussinessTime(startTime, endTime, callback, asyncState);
        }
        
        private object[] OnEndSetBussinessTime(System.IAsyncResult result) {
            // There are no outputs, so null is returned and the completed handler never reads
            // Results.
            this.EndSetBussinessTime(result);
            return null;
        }
        
        private void OnSetBussinessTimeCompleted(object state) {
            if ((this.SetBussinessTimeCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                // As with the lights operation, only Error, Cancelled and UserState reach
                // subscribers.
                this.SetBussinessTimeCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void SetBussinessTimeAsync(string startTime, string endTime) {
            // Null userState overload.
            this.SetBussinessTimeAsync(startTime, endTime, null);
        }
        
        /// <remarks/>
        public void SetBussinessTimeAsync(string startTime, string endTime, object userState) {
            // Caches the SetBussinessTime delegates on first use.
            if ((this.onBeginSetBussinessTimeDelegate == null)) {
                this.onBeginSetBussinessTimeDelegate = new BeginOperationDelegate(this.OnBeginSetBussinessTime);
            }
            if ((this.onEndSetBussinessTimeDelegate == null)) {
                this.onEndSetBussinessTimeDelegate = new EndOperationDelegate(this.OnEndSetBussinessTime);
            }
            if ((this.onSetBussinessTimeCompletedDelegate == null)) {
                this.onSetBussinessTimeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSetBussinessTimeCompleted);
            }
            // startTime is packed first and endTime second, the order OnBeginSetBussinessTime
            // expects.
            base.InvokeAsync(this.onBeginSetBussinessTimeDelegate, new object[] {
                        startTime,
                        endTime}, this.onEndSetBussinessTimeDelegate, this.onSetBussinessTimeCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public System.Collections.Generic.Dictionary<int, decimal> GetGoodsInventory(int[] goods) {
            // goods is sent as given; this proxy does not check it for null or empty and returns
            // the service's dictionary unchanged.
            return base.Channel.GetGoodsInventory(goods);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetGoodsInventory(int[] goods, System.AsyncCallback callback, object asyncState) {
            // Starts the inventory query; the dictionary is collected by EndGetGoodsInventory.
            return base.Channel.BeginGetGoodsInventory(goods, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.Collections.Generic.Dictionary<int, decimal> EndGetGoodsInventory(System.IAsyncResult result) {
            // Returns the dictionary from the reply for the call started by
            // BeginGetGoodsInventory.
            return base.Channel.EndGetGoodsInventory(result);
        }
        
        private System.IAsyncResult OnBeginGetGoodsInventory(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // The whole int array is the single element at index 0, so it is cast back to int[]
            // rather than being read element by element.
            int[] goods = ((int[])(inValues[0]));
            return this.BeginGetGoodsInventory(goods, callback, asyncState);
        }
        
        private object[] OnEndGetGoodsInventory(System.IAsyncResult result) {
            // The dictionary is stored as the only result, at index 0.
            System.Collections.Generic.Dictionary<int, decimal> retVal = this.EndGetGoodsInventory(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetGoodsInventoryCompleted(object state) {
            if ((this.GetGoodsInventoryCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                // Passes the results array, holding the dictionary at index 0, to
                // GetGoodsInventoryCompletedEventArgs.
                this.GetGoodsInventoryCompleted(this, new GetGoodsInventoryCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetGoodsInventoryAsync(int[] goods) {
            // Forwards with a null userState.
            this.GetGoodsInventoryAsync(goods, null);
        }
        
        /// <remarks/>
        public void GetGoodsInventoryAsync(int[] goods, object userState) {
            // Caches the GetGoodsInventory delegates once per client instance.
            if ((this.onBeginGetGoodsInventoryDelegate == null)) {
                this.onBeginGetGoodsInventoryDelegate = new BeginOperationDelegate(this.OnBeginGetGoodsInventory);
            }
            if ((this.onEndGetGoodsInventoryDelegate == null)) {
                this.onEndGetGoodsInventoryDelegate = new EndOperationDelegate(this.OnEndGetGoodsInventory);
            }
            if ((this.onGetGoodsInventoryCompletedDelegate == null)) {
                this.onGetGoodsInventoryCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGoodsInventoryCompleted);
            }
            // goods is wrapped in a one-element object array, so the int array travels intact as a
            // single argument.
            base.InvokeAsync(this.onBeginGetGoodsInventoryDelegate, new object[] {
                        goods}, this.onEndGetGoodsInventoryDelegate, this.onGetGoodsInventoryCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public void InitAudoDevice() {
            // Blocking call with no parameters and no result.
            base.Channel.InitAudoDevice();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginInitAudoDevice(System.AsyncCallback callback, object asyncState) {
            // Starts the device initialisation without waiting for it to finish.
            return base.Channel.BeginInitAudoDevice(callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndInitAudoDevice(System.IAsyncResult result) {
            // Completes the exchange begun by BeginInitAudoDevice.
            base.Channel.EndInitAudoDevice(result);
        }
        
        private System.IAsyncResult OnBeginInitAudoDevice(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // The argument array is not read because the operation takes no parameters.
            return this.BeginInitAudoDevice(callback, asyncState);
        }
        
        private object[] OnEndInitAudoDevice(System.IAsyncResult result) {
            // Calls End only to finish the exchange and let any failure surface; it returns null
            // because there is nothing to report.
            this.EndInitAudoDevice(result);
            return null;
        }
    }
}
