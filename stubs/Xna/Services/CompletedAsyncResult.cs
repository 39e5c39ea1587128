// Stand-in for XNA Framework 3.1: the IAsyncResult handed out by the Begin* methods of the Guide and of
// NetworkSession. Every operation of the stand-in finishes at once, so the result is already complete
// when Begin* returns and the callback has already run.
using System;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Microsoft.Xna.Framework
{
    internal sealed class CompletedAsyncResult : IAsyncResult
    {
        readonly object asyncState;
        readonly object result;
        readonly Exception error;
        ManualResetEvent waitHandle;

        CompletedAsyncResult(object asyncState, object result, Exception error)
        {
            this.asyncState = asyncState;
            this.result = result;
            this.error = error;
        }

        public object AsyncState { get { return asyncState; } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (this)
                {
                    if (waitHandle == null)
                        waitHandle = new ManualResetEvent(true);
                    return waitHandle;
                }
            }
        }

        /// <summary>
        /// Runs the operation now; an exception it throws is kept and rethrown by End.
        /// Then the callback is called with the completed result.
        /// </summary>
        internal static IAsyncResult Run(Func<object> operation, AsyncCallback callback, object asyncState)
        {
            object result = null;
            Exception error = null;
            try
            {
                result = operation();
            }
            catch (Exception e)
            {
                error = e;
            }

            CompletedAsyncResult asyncResult = new CompletedAsyncResult(asyncState, result, error);
            if (callback != null)
                callback(asyncResult);
            return asyncResult;
        }

        internal static T End<T>(IAsyncResult asyncResult)
        {
            CompletedAsyncResult completed = asyncResult as CompletedAsyncResult;
            if (completed == null)
                throw new ArgumentException("The IAsyncResult did not come from the matching Begin call.", "asyncResult");
            if (completed.error != null)
                ExceptionDispatchInfo.Capture(completed.error).Throw();
            return (T)completed.result;
        }
    }
}
