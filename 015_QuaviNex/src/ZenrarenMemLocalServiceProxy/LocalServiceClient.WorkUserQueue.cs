/*
 * Exposes the service's operations to callers as blocking calls, as Begin/End pairs and as
 * event-based Async methods. The blocking and Begin/End members forward straight to the WCF
 * channel that ClientBase holds. Each event-based call goes through ClientBase.InvokeAsync. The
 * Async method packs its arguments into an object array and passes three cached delegates.
 * InvokeAsync calls the OnBegin adapter, which unpacks the array into the typed Begin call, then
 * calls OnEnd when the reply arrives, and then posts OnCompleted, which raises the public
 * Completed event. The position of each packed argument must match the index its OnBegin adapter
 * reads.
 */
namespace QuaviNex.ZenrarenMemLocalServiceProxy
{
    using System.ComponentModel;
    using System.ServiceModel;
    
    
    public partial class LocalServiceClient : System.ServiceModel.ClientBase<ILocalService>, ILocalService
    {
        

        #region ILocalService 成员

        /// <summary>
        /// NoInlining, repeated on every member here, stops the JIT from inlining the method, so
        /// each member keeps its own stack frame. EditorBrowsable Advanced hides the Begin/End
        /// pairs from default IntelliSense lists, so callers see the other forms first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginOpenTable(string ddNo, System.AsyncCallback callback, object asyncState)
        {
            // Starts the call on the channel and returns without waiting. The callback, if given,
            // fires once the reply is in. asyncState comes back as IAsyncResult.AsyncState. The
            // returned IAsyncResult must later be handed to EndOpenTable to finish the call.
            return base.Channel.BeginOpenTable(ddNo, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public void EndOpenTable(System.IAsyncResult result)
        {
            // Finishes the call started by BeginOpenTable and blocks if the reply has not arrived
            // yet. A service fault or communication failure is thrown from here rather than from
            // Begin. result must be the object BeginOpenTable returned.
            base.Channel.EndOpenTable(result);
        }

        /// <summary>
        /// Adapts InvokeAsync's untyped BeginOperationDelegate signature to the typed Begin method.
        /// OpenTableAsync is the only code that builds the array it receives.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginOpenTable(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            // Index 0 holds ddNo because OpenTableAsync packs a one-element array. A null ddNo
            // passes through, because casting null to string yields null.
            string ddNo = ((string) (inValues[0]));
            return this.BeginOpenTable(ddNo, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndOpenTable(System.IAsyncResult result)
        {
            // Any fault is thrown here during the end step. InvokeAsync catches it and reports it
            // as Error in the completion state instead of letting it escape to a thread-pool
            // callback.
            this.EndOpenTable(result);
            // The operation returns nothing, so there are no results to carry.
            // OnOpenTableCompleted reads only Error, Cancelled and UserState.
            return null;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnOpenTableCompleted(object state)
        {
            // Runs through the synchronization context captured when InvokeAsync was called, so in
            // a UI application the handler runs on the thread that started the call. With no
            // handler attached, the outcome, including any Error, goes unobserved.
            if ((this.OpenTableCompleted != null))
            {
                // state is the completion record InvokeAsync built from OnEndOpenTable's null
                // result and any exception it caught. It is re-wrapped in the plain
                // AsyncCompletedEventArgs because there is no reply value.
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.OpenTableCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OpenTableAsync(string ddNo)
        {
            // Forwards with a null userState. Handlers of concurrent OpenTable calls started this
            // way cannot tell them apart by UserState.
            this.OpenTableAsync(ddNo, null);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OpenTableAsync(string ddNo, object userState)
        {
            // The three delegates are created on the first call and stored in fields. Later calls
            // reuse them, so a repeated call allocates only its argument array.
            if ((this.onBeginOpenTableDelegate == null))
            {
                this.onBeginOpenTableDelegate = new System.ServiceModel.ClientBase<ILocalService>.BeginOperationDelegate(this.OnBeginOpenTable);
            }
            if ((this.onEndOpenTableDelegate == null))
            {
                this.onEndOpenTableDelegate = new System.ServiceModel.ClientBase<ILocalService>.EndOperationDelegate(this.OnEndOpenTable);
            }
            if ((this.onOpenTableCompletedDelegate == null))
            {
                this.onOpenTableCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenTableCompleted);
            }
            // Returns at once. The sequence is OnBeginOpenTable now, OnEndOpenTable when the reply
            // arrives, then OnOpenTableCompleted posted to the captured context. userState travels
            // through unchanged to the event args.
            this.InvokeAsync(this.onBeginOpenTableDelegate, new object[] {
                        ddNo}, this.onEndOpenTableDelegate, this.onOpenTableCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Collections.Generic.Dictionary<int, ServerStaffWorkModel[]> GetCurrentUserWork()
        {
            // Blocking form: the calling thread waits for the reply, and a fault surfaces as an
            // exception from this line. The dictionary is whatever the service sent back,
            // deserialized by WCF.
            return base.Channel.GetCurrentUserWork();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetCurrentUserWork(System.AsyncCallback callback, object asyncState)
        {
            // Begin half of the pair. The IAsyncResult it returns must be passed to
            // EndGetCurrentUserWork to obtain the dictionary.
            return base.Channel.BeginGetCurrentUserWork(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public System.Collections.Generic.Dictionary<int, ServerStaffWorkModel[]> EndGetCurrentUserWork(System.IAsyncResult result)
        {
            // Blocks until the reply is available, then returns the dictionary or throws the fault
            // raised by the call.
            return base.Channel.EndGetCurrentUserWork(result);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginGetCurrentUserWork(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            // The operation takes no arguments, so inValues is not read. GetCurrentUserWorkAsync
            // passes null for it.
            return this.BeginGetCurrentUserWork(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndGetCurrentUserWork(System.IAsyncResult result)
        {
            // The reply is stored as the single element of the results array. Index 0 is the slot
            // handed on to GetCurrentUserWorkCompletedEventArgs as its results.
            System.Collections.Generic.Dictionary<int, ServerStaffWorkModel[]> retVal = this.EndGetCurrentUserWork(result);
            return new object[] {
                        retVal};
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGetCurrentUserWorkCompleted(object state)
        {
            if ((this.GetCurrentUserWorkCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                // e.Results is the array built by OnEndGetCurrentUserWork. When the call failed,
                // Error is set and no dictionary was produced for the handler.
                this.GetCurrentUserWorkCompleted(this, new GetCurrentUserWorkCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetCurrentUserWorkAsync()
        {
            // Uses a null userState, as the other parameterless overloads in this class do.
            this.GetCurrentUserWorkAsync(null);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetCurrentUserWorkAsync(object userState)
        {
            // Caches the three delegates on first use, following the same pattern as
            // OpenTableAsync.
            if ((this.onBeginGetCurrentUserWorkDelegate == null))
            {
                this.onBeginGetCurrentUserWorkDelegate = new System.ServiceModel.ClientBase<ILocalService>.BeginOperationDelegate(this.OnBeginGetCurrentUserWork);
            }
            if ((this.onEndGetCurrentUserWorkDelegate == null))
            {
                this.onEndGetCurrentUserWorkDelegate = new System.ServiceModel.ClientBase<ILocalService>.EndOperationDelegate(this.OnEndGetCurrentUserWork);
            }
            if ((this.onGetCurrentUserWorkCompletedDelegate == null))
            {
                this.onGetCurrentUserWorkCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetCurrentUserWorkCompleted);
            }
            // Passes null as the argument array, since there is nothing to send.
            // OnBeginGetCurrentUserWork ignores the array.
            this.InvokeAsync(this.onBeginGetCurrentUserWorkDelegate, null, this.onEndGetCurrentUserWorkDelegate, this.onGetCurrentUserWorkCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartCurrentUserWork()
        {
            // Blocking form with no return value. The thread waits on the channel call, and a
            // fault from the service surfaces here as an exception.
            base.Channel.StartCurrentUserWork();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginStartCurrentUserWork(System.AsyncCallback callback, object asyncState)
        {
            // Starts the call. Completion is observed through the callback or by passing the
            // result to EndStartCurrentUserWork.
            return base.Channel.BeginStartCurrentUserWork(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public void EndStartCurrentUserWork(System.IAsyncResult result)
        {
            // Completes the call and rethrows any fault. Nothing is returned.
            base.Channel.EndStartCurrentUserWork(result);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginStartCurrentUserWork(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            // inValues is not read, because the operation has no parameters.
            return this.BeginStartCurrentUserWork(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndStartCurrentUserWork(System.IAsyncResult result)
        {
            this.EndStartCurrentUserWork(result);
            // Returns null because there is no reply value. OnStartCurrentUserWorkCompleted builds
            // plain AsyncCompletedEventArgs without results.
            return null;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnStartCurrentUserWorkCompleted(object state)
        {
            if ((this.StartCurrentUserWorkCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                // Raised on the captured context. Handlers learn of failure only through Error,
                // because the end step's exception was caught by InvokeAsync.
                this.StartCurrentUserWorkCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartCurrentUserWorkAsync()
        {
            // Starts the call with a null userState.
            this.StartCurrentUserWorkAsync(null);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartCurrentUserWorkAsync(object userState)
        {
            if ((this.onBeginStartCurrentUserWorkDelegate == null))
            {
                this.onBeginStartCurrentUserWorkDelegate = new System.ServiceModel.ClientBase<ILocalService>.BeginOperationDelegate(this.OnBeginStartCurrentUserWork);
            }
            if ((this.onEndStartCurrentUserWorkDelegate == null))
            {
                this.onEndStartCurrentUserWorkDelegate = new System.ServiceModel.ClientBase<ILocalService>.EndOperationDelegate(this.OnEndStartCurrentUserWork);
            }
            if ((this.onStartCurrentUserWorkCompletedDelegate == null))
            {
                this.onStartCurrentUserWorkCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnStartCurrentUserWorkCompleted);
            }
            // Null argument array, because the operation sends nothing. The delegates were cached
            // by the checks above.
            this.InvokeAsync(this.onBeginStartCurrentUserWorkDelegate, null, this.onEndStartCurrentUserWorkDelegate, this.onStartCurrentUserWorkCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ServerStaffWorkModel[] GetServerWordUserSort(int i_server_pk)
        {
            // Blocking call. i_server_pk is sent to the service unchanged, with no range check on
            // the client side.
            return base.Channel.GetServerWordUserSort(i_server_pk);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetServerWordUserSort(int i_server_pk, System.AsyncCallback callback, object asyncState)
        {
            // Begin half. Pair it with EndGetServerWordUserSort to obtain the array.
            return base.Channel.BeginGetServerWordUserSort(i_server_pk, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public ServerStaffWorkModel[] EndGetServerWordUserSort(System.IAsyncResult result)
        {
            // Returns the array from the reply or throws the call's fault.
            return base.Channel.EndGetServerWordUserSort(result);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginGetServerWordUserSort(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            // This is an unboxing cast, so the element must be a boxed int exactly.
            // GetServerWordUserSortAsync packs i_server_pk as an int at index 0, so the cast
            // succeeds. A boxed long or short in that slot would throw InvalidCastException.
            int i_server_pk = ((int) (inValues[0]));
            return this.BeginGetServerWordUserSort(i_server_pk, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndGetServerWordUserSort(System.IAsyncResult result)
        {
            // The reply array is wrapped as element 0 of the results array, giving an object array
            // whose only item is itself an array.
            ServerStaffWorkModel[] retVal = this.EndGetServerWordUserSort(result);
            return new object[] {
                        retVal};
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGetServerWordUserSortCompleted(object state)
        {
            if ((this.GetServerWordUserSortCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                // Passes the results array on to the typed args class together with the error,
                // cancel flag and caller state.
                this.GetServerWordUserSortCompleted(this, new GetServerWordUserSortCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetServerWordUserSortAsync(int i_server_pk)
        {
            // Forwards with a null userState.
            this.GetServerWordUserSortAsync(i_server_pk, null);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetServerWordUserSortAsync(int i_server_pk, object userState)
        {
            if ((this.onBeginGetServerWordUserSortDelegate == null))
            {
                this.onBeginGetServerWordUserSortDelegate = new System.ServiceModel.ClientBase<ILocalService>.BeginOperationDelegate(this.OnBeginGetServerWordUserSort);
            }
            if ((this.onEndGetServerWordUserSortDelegate == null))
            {
                this.onEndGetServerWordUserSortDelegate = new System.ServiceModel.ClientBase<ILocalService>.EndOperationDelegate(this.OnEndGetServerWordUserSort);
            }
            if ((this.onGetServerWordUserSortCompletedDelegate == null))
            {
                this.onGetServerWordUserSortCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetServerWordUserSortCompleted);
            }
            // Packs i_server_pk as the only element. This must stay in step with
            // OnBeginGetServerWordUserSort, which reads index 0.
            this.InvokeAsync(this.onBeginGetServerWordUserSortDelegate, new object[] {
                        i_server_pk}, this.onEndGetServerWordUserSortDelegate, this.onGetServerWordUserSortCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ServerStaffWorkModel GetNextWordUser(int i_server_pk)
        {
            // Blocking call that returns a single ServerStaffWorkModel for the given i_server_pk,
            // as sent by the service.
            return base.Channel.GetNextWordUser(i_server_pk);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetNextWordUser(int i_server_pk, System.AsyncCallback callback, object asyncState)
        {
            // Begin half. Pair it with EndGetNextWordUser.
            return base.Channel.BeginGetNextWordUser(i_server_pk, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public ServerStaffWorkModel EndGetNextWordUser(System.IAsyncResult result)
        {
            // Returns the deserialized model or throws the call's fault.
            return base.Channel.EndGetNextWordUser(result);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginGetNextWordUser(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            // Unboxes index 0 as int, matching the single-element array built by
            // GetNextWordUserAsync.
            int i_server_pk = ((int) (inValues[0]));
            return this.BeginGetNextWordUser(i_server_pk, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndGetNextWordUser(System.IAsyncResult result)
        {
            // The single model, or whatever the reply deserialized to, becomes element 0 of the
            // results array.
            ServerStaffWorkModel retVal = this.EndGetNextWordUser(result);
            return new object[] {
                        retVal};
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGetNextWordUserCompleted(object state)
        {
            if ((this.GetNextWordUserCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                // Raised on the captured context with the results array. It is skipped entirely
                // when no handler is attached.
                this.GetNextWordUserCompleted(this, new GetNextWordUserCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetNextWordUserAsync(int i_server_pk)
        {
            // Forwards with a null userState.
            this.GetNextWordUserAsync(i_server_pk, null);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetNextWordUserAsync(int i_server_pk, object userState)
        {
            if ((this.onBeginGetNextWordUserDelegate == null))
            {
                this.onBeginGetNextWordUserDelegate = new System.ServiceModel.ClientBase<ILocalService>.BeginOperationDelegate(this.OnBeginGetNextWordUser);
            }
            if ((this.onEndGetNextWordUserDelegate == null))
            {
                this.onEndGetNextWordUserDelegate = new System.ServiceModel.ClientBase<ILocalService>.EndOperationDelegate(this.OnEndGetNextWordUser);
            }
            if ((this.onGetNextWordUserCompletedDelegate == null))
            {
                this.onGetNextWordUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetNextWordUserCompleted);
            }
            // Packs i_server_pk alone at index 0 for OnBeginGetNextWordUser.
            this.InvokeAsync(this.onBeginGetNextWordUserDelegate, new object[] {
                        i_server_pk}, this.onEndGetNextWordUserDelegate, this.onGetNextWordUserCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetWordUserBell(ERowClock eRowClock, int staff_pk, int i_server_pk, bool isChooseClock)
        {
            // Blocking call with four arguments and no return value. A fault surfaces as an
            // exception here.
            base.Channel.SetWordUserBell(eRowClock, staff_pk, i_server_pk, isChooseClock);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSetWordUserBell(ERowClock eRowClock, int staff_pk, int i_server_pk, bool isChooseClock, System.AsyncCallback callback, object asyncState)
        {
            // Begin half. All four arguments are sent in the order given.
            return base.Channel.BeginSetWordUserBell(eRowClock, staff_pk, i_server_pk, isChooseClock, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public void EndSetWordUserBell(System.IAsyncResult result)
        {
            // Completes the call and rethrows any fault.
            base.Channel.EndSetWordUserBell(result);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginSetWordUserBell(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            // Reads the arguments by position in the order SetWordUserBellAsync packs them:
            // eRowClock, staff_pk, i_server_pk, isChooseClock. For example,
            // SetWordUserBellAsync(c, 7, 3, true) packs {c, 7, 3, true}, so index 1 gives staff_pk
            // 7 and index 2 gives i_server_pk 3. ResetWordUserBell packs i_server_pk first, so
            // these orders differ between operations.
            ERowClock eRowClock = ((ERowClock) (inValues[0]));
            int staff_pk = ((int) (inValues[1]));
            // Both index 1 and index 2 are ints. Swapping them in either place would not throw and
            // would send the two ids crossed.
            int i_server_pk = ((int) (inValues[2]));
            // The enum and bool casts are unboxing casts, so these slots must hold exactly an
            // ERowClock and a bool.
            bool isChooseClock = ((bool) (inValues[3]));
            return this.BeginSetWordUserBell(eRowClock, staff_pk, i_server_pk, isChooseClock, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndSetWordUserBell(System.IAsyncResult result)
        {
            // Completes the call. The operation has no reply value, so null is returned as the
            // results.
            this.EndSetWordUserBell(result);
            return null;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSetWordUserBellCompleted(object state)
        {
            if ((this.SetWordUserBellCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                // Plain AsyncCompletedEventArgs, because OnEndSetWordUserBell produced no results.
                this.SetWordUserBellCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetWordUserBellAsync(ERowClock eRowClock, int staff_pk, int i_server_pk, bool isChooseClock)
        {
            // Forwards with a null userState.
            this.SetWordUserBellAsync(eRowClock, staff_pk, i_server_pk, isChooseClock, null);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetWordUserBellAsync(ERowClock eRowClock, int staff_pk, int i_server_pk, bool isChooseClock, object userState)
        {
            if ((this.onBeginSetWordUserBellDelegate == null))
            {
                this.onBeginSetWordUserBellDelegate = new System.ServiceModel.ClientBase<ILocalService>.BeginOperationDelegate(this.OnBeginSetWordUserBell);
            }
            if ((this.onEndSetWordUserBellDelegate == null))
            {
                this.onEndSetWordUserBellDelegate = new System.ServiceModel.ClientBase<ILocalService>.EndOperationDelegate(this.OnEndSetWordUserBell);
            }
            if ((this.onSetWordUserBellCompletedDelegate == null))
            {
                this.onSetWordUserBellCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSetWordUserBellCompleted);
            }
            // Packs the four arguments in the order OnBeginSetWordUserBell reads them. Reordering
            // here requires the same change there.
            this.InvokeAsync(this.onBeginSetWordUserBellDelegate, new object[] {
                        eRowClock,
                        staff_pk,
                        i_server_pk,
                        isChooseClock}, this.onEndSetWordUserBellDelegate, this.onSetWordUserBellCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ResetWordUserBell(int i_server_pk, int staff_pk, int index)
        {
            // Blocking call. The bool comes from the service. Its meaning is defined by the
            // service, not here.
            return base.Channel.ResetWordUserBell(i_server_pk, staff_pk, index);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginResetWordUserBell(int i_server_pk, int staff_pk, int index, System.AsyncCallback callback, object asyncState)
        {
            // Begin half. Pair it with EndResetWordUserBell to obtain the bool.
            return base.Channel.BeginResetWordUserBell(i_server_pk, staff_pk, index, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public bool EndResetWordUserBell(System.IAsyncResult result)
        {
            // Returns the service's bool or throws the call's fault.
            return base.Channel.EndResetWordUserBell(result);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginResetWordUserBell(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            // The order here is i_server_pk, staff_pk, index, unlike SetWordUserBell. For example,
            // ResetWordUserBellAsync(3, 7, 2) packs {3, 7, 2}, giving i_server_pk 3, staff_pk 7
            // and index 2. All three are ints, so a mismatch with the packing order would not
            // throw and would send the wrong values.
            int i_server_pk = ((int) (inValues[0]));
            int staff_pk = ((int) (inValues[1]));
            int index = ((int) (inValues[2]));
            return this.BeginResetWordUserBell(i_server_pk, staff_pk, index, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndResetWordUserBell(System.IAsyncResult result)
        {
            // The bool is boxed into element 0 of the results array.
            bool retVal = this.EndResetWordUserBell(result);
            return new object[] {
                        retVal};
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnResetWordUserBellCompleted(object state)
        {
            if ((this.ResetWordUserBellCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                // Passes the results array holding the boxed bool to
                // ResetWordUserBellCompletedEventArgs.
                this.ResetWordUserBellCompleted(this, new ResetWordUserBellCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetWordUserBellAsync(int i_server_pk, int staff_pk, int index)
        {
            // Forwards with a null userState.
            this.ResetWordUserBellAsync(i_server_pk, staff_pk, index, null);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetWordUserBellAsync(int i_server_pk, int staff_pk, int index, object userState)
        {
            if ((this.onBeginResetWordUserBellDelegate == null))
            {
                this.onBeginResetWordUserBellDelegate = new System.ServiceModel.ClientBase<ILocalService>.BeginOperationDelegate(this.OnBeginResetWordUserBell);
            }
            if ((this.onEndResetWordUserBellDelegate == null))
            {
                this.onEndResetWordUserBellDelegate = new System.ServiceModel.ClientBase<ILocalService>.EndOperationDelegate(this.OnEndResetWordUserBell);
            }
            if ((this.onResetWordUserBellCompletedDelegate == null))
            {
                this.onResetWordUserBellCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnResetWordUserBellCompleted);
            }
            // Packs the three ints in the order OnBeginResetWordUserBell reads them.
            this.InvokeAsync(this.onBeginResetWordUserBellDelegate, new object[] {
                        i_server_pk,
                        staff_pk,
                        index}, this.onEndResetWordUserBellDelegate, this.onResetWordUserBellCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool AdjustmentWordUserQueue(int i_server_pk, int staff_pk, bool upperQueue)
        {
            // Blocking call. upperQueue is sent as given, and the service's bool reply is
            // returned.
            return base.Channel.AdjustmentWordUserQueue(i_server_pk, staff_pk, upperQueue);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginAdjustmentWordUserQueue(int i_server_pk, int staff_pk, bool upperQueue, System.AsyncCallback callback, object asyncState)
        {
            // Begin half. Pair it with EndAdjustmentWordUserQueue.
            return base.Channel.BeginAdjustmentWordUserQueue(i_server_pk, staff_pk, upperQueue, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public bool EndAdjustmentWordUserQueue(System.IAsyncResult result)
        {
            // Returns the service's bool or throws the call's fault.
            return base.Channel.EndAdjustmentWordUserQueue(result);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginAdjustmentWordUserQueue(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            // Indexes 0 and 1 are ints and would not catch a swap. Index 2 is unboxed as bool, so
            // a non-bool in that slot throws InvalidCastException.
            int i_server_pk = ((int) (inValues[0]));
            int staff_pk = ((int) (inValues[1]));
            bool upperQueue = ((bool) (inValues[2]));
            return this.BeginAdjustmentWordUserQueue(i_server_pk, staff_pk, upperQueue, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndAdjustmentWordUserQueue(System.IAsyncResult result)
        {
            // The bool reply is boxed as the only element of the results array.
            bool retVal = this.EndAdjustmentWordUserQueue(result);
            return new object[] {
                        retVal};
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnAdjustmentWordUserQueueCompleted(object state)
        {
            if ((this.AdjustmentWordUserQueueCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                // Raised on the captured context with the results array. Nothing happens if no
                // handler is attached.
                this.AdjustmentWordUserQueueCompleted(this, new AdjustmentWordUserQueueCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AdjustmentWordUserQueueAsync(int i_server_pk, int staff_pk, bool upperQueue)
        {
            // Forwards with a null userState.
            this.AdjustmentWordUserQueueAsync(i_server_pk, staff_pk, upperQueue, null);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AdjustmentWordUserQueueAsync(int i_server_pk, int staff_pk, bool upperQueue, object userState)
        {
            if ((this.onBeginAdjustmentWordUserQueueDelegate == null))
            {
                this.onBeginAdjustmentWordUserQueueDelegate = new System.ServiceModel.ClientBase<ILocalService>.BeginOperationDelegate(this.OnBeginAdjustmentWordUserQueue);
            }
            if ((this.onEndAdjustmentWordUserQueueDelegate == null))
            {
                this.onEndAdjustmentWordUserQueueDelegate = new System.ServiceModel.ClientBase<ILocalService>.EndOperationDelegate(this.OnEndAdjustmentWordUserQueue);
            }
            if ((this.onAdjustmentWordUserQueueCompletedDelegate == null))
            {
                this.onAdjustmentWordUserQueueCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAdjustmentWordUserQueueCompleted);
            }
            // Packs i_server_pk, staff_pk and upperQueue in the order
            // OnBeginAdjustmentWordUserQueue reads them.
            this.InvokeAsync(this.onBeginAdjustmentWordUserQueueDelegate, new object[] {
                        i_server_pk,
                        staff_pk,
                        upperQueue}, this.onEndAdjustmentWordUserQueueDelegate, this.onAdjustmentWordUserQueueCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool InstallBellDevice()
        {
            // Blocking call with no arguments that returns the service's bool.
            return base.Channel.InstallBellDevice();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginInstallBellDevice(System.AsyncCallback callback, object asyncState)
        {
            // Begin half. Pair it with EndInstallBellDevice.
            return base.Channel.BeginInstallBellDevice(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public bool EndInstallBellDevice(System.IAsyncResult result)
        {
            // Returns the bool or throws the call's fault.
            return base.Channel.EndInstallBellDevice(result);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginInstallBellDevice(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            // The operation takes no arguments, so inValues, null from InstallBellDeviceAsync, is
            // not read.
            return this.BeginInstallBellDevice(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndInstallBellDevice(System.IAsyncResult result)
        {
            // The bool is boxed into element 0 for InstallBellDeviceCompletedEventArgs.
            bool retVal = this.EndInstallBellDevice(result);
            return new object[] {
                        retVal};
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnInstallBellDeviceCompleted(object state)
        {
            if ((this.InstallBellDeviceCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                // Raised on the captured context. Any failure reaches the handler only as Error.
                this.InstallBellDeviceCompleted(this, new InstallBellDeviceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InstallBellDeviceAsync()
        {
            // Forwards with a null userState.
            this.InstallBellDeviceAsync(null);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InstallBellDeviceAsync(object userState)
        {
            if ((this.onBeginInstallBellDeviceDelegate == null))
            {
                this.onBeginInstallBellDeviceDelegate = new System.ServiceModel.ClientBase<ILocalService>.BeginOperationDelegate(this.OnBeginInstallBellDevice);
            }
            if ((this.onEndInstallBellDeviceDelegate == null))
            {
                this.onEndInstallBellDeviceDelegate = new System.ServiceModel.ClientBase<ILocalService>.EndOperationDelegate(this.OnEndInstallBellDevice);
            }
            if ((this.onInstallBellDeviceCompletedDelegate == null))
            {
                this.onInstallBellDeviceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInstallBellDeviceCompleted);
            }
            // Null argument array, because nothing is sent. The three delegates are reused from
            // their cached fields after the first call.
            this.InvokeAsync(this.onBeginInstallBellDeviceDelegate, null, this.onEndInstallBellDeviceDelegate, this.onInstallBellDeviceCompletedDelegate, userState);
        }
        #endregion
    }
}
