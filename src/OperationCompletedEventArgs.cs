/*
 * Carries the IAsyncResult of a finished asynchronous operation to event handlers.
 */
using System;


namespace GameStateManagement
{
    class OperationCompletedEventArgs : EventArgs
    {
        private IAsyncResult asyncResult;
        public IAsyncResult AsyncResult 
        { 
            get { return asyncResult; }
            set { asyncResult = value; }
        }
        public OperationCompletedEventArgs(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
        }
    }
}
