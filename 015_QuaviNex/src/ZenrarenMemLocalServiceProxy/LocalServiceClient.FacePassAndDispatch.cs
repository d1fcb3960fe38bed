/*
 * Part of a WCF client proxy for ILocalService that covers the FacePass and
 * UpDispatchSequenceEmpInfo operations. Each async entry point caches three delegates and passes
 * them to ClientBase.InvokeAsync, with the arguments packed into an object array. The begin
 * delegate unpacks that array and starts the call on the channel. The end delegate finishes the
 * call and packs its results, and the completed delegate raises the matching event. Index
 * positions must agree between the side that packs each array and the side that reads it.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ServiceModel;

namespace QuaviNex.ZenrarenMemLocalServiceProxy
{
    public partial class LocalServiceClient : ClientBase<ILocalService>, ILocalService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object[] OnEndFacePass(IAsyncResult result)
        {
            // Seeded only because a ref argument must be definitely assigned; EndFacePass
            // overwrites it.
            DateTime dateTime = base.GetDefaultValueForInitialization<DateTime>();
            // EndFacePass fills the ref dateTime and returns the bool. The result array holds
            // dateTime at index 0 and the bool at index 1.
            bool retVal = EndFacePass(ref dateTime, result);
            return new object[]{dateTime, retVal};
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFacePassCompleted(object state)
        {
            // With no handler attached, the finished call's results are dropped. state is the
            // InvokeAsyncCompletedEventArgs built by InvokeAsync, holding the end delegate's
            // array, any error and the user state.
            if (FacePassCompleted != null)
            {
                // The result order built by OnEndFacePass is what FacePassCompletedEventArgs
                // receives as e.Results.
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state; FacePassCompleted(this, new FacePassCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FacePassAsync(string memNo, DateTime dateTime)
        {
            FacePassAsync(memNo, dateTime, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FacePassAsync(string memNo, DateTime dateTime, object userState)
        {
            // Each delegate is created on the first call and reused by later calls on this client
            // instance.
            if (onBeginFacePassDelegate == null)
            {
                onBeginFacePassDelegate = OnBeginFacePass;
            }
            if (onEndFacePassDelegate == null)
            {
                onEndFacePassDelegate = OnEndFacePass;
            }
            if (onFacePassCompletedDelegate == null)
            {
                onFacePassCompletedDelegate = OnFacePassCompleted;
            }
            // memNo at index 0 and dateTime at index 1 is the order OnBeginFacePass must read.
            // userState comes back in the completed event's arguments.
            InvokeAsync(onBeginFacePassDelegate, new object[]{memNo, dateTime}
            , onEndFacePassDelegate, onFacePassCompletedDelegate, userState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpDispatchSequenceEmpInfo(int empPk)
        {
            // Blocks until the channel call returns, and service faults surface here as
            // exceptions.
            base.Channel.UpDispatchSequenceEmpInfo(empPk);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginUpDispatchSequenceEmpInfo(int empPk, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginUpDispatchSequenceEmpInfo(empPk, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void EndUpDispatchSequenceEmpInfo(IAsyncResult result)
        {
            base.Channel.EndUpDispatchSequenceEmpInfo(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IAsyncResult OnBeginUpDispatchSequenceEmpInfo(object[] inValues, AsyncCallback callback, object asyncState)
        {
            // Unboxes index 0 of the one-element array built by UpDispatchSequenceEmpInfoAsync. A
            // value of any other type there would throw InvalidCastException.
            int empPk = (int)inValues[0];
            return BeginUpDispatchSequenceEmpInfo(empPk, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object[] OnEndUpDispatchSequenceEmpInfo(IAsyncResult result)
        {
            EndUpDispatchSequenceEmpInfo(result);
            // The operation has no results, so null is returned and the completed event is raised
            // with plain AsyncCompletedEventArgs.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUpDispatchSequenceEmpInfoCompleted(object state)
        {
            if (UpDispatchSequenceEmpInfoCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state; UpDispatchSequenceEmpInfoCompleted(this, new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpDispatchSequenceEmpInfoAsync(int empPk)
        {
            // Passes a null userState, so handlers of this call see null in UserState.
            UpDispatchSequenceEmpInfoAsync(empPk, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpDispatchSequenceEmpInfoAsync(int empPk, object userState)
        {
            if (onBeginUpDispatchSequenceEmpInfoDelegate == null)
            {
                onBeginUpDispatchSequenceEmpInfoDelegate = OnBeginUpDispatchSequenceEmpInfo;
            }
            if (onEndUpDispatchSequenceEmpInfoDelegate == null)
            {
                onEndUpDispatchSequenceEmpInfoDelegate = OnEndUpDispatchSequenceEmpInfo;
            }
            if (onUpDispatchSequenceEmpInfoCompletedDelegate == null)
            {
                onUpDispatchSequenceEmpInfoCompletedDelegate = OnUpDispatchSequenceEmpInfoCompleted;
            }
            InvokeAsync(onBeginUpDispatchSequenceEmpInfoDelegate, new object[]{empPk}
            , onEndUpDispatchSequenceEmpInfoDelegate, onUpDispatchSequenceEmpInfoCompletedDelegate, userState);
        }
    }
}
