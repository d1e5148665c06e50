namespace JalvaVel {
    
    
    /// <summary>
    /// The common part of the SOAP proxies' *CompletedEventArgs classes (PMS2WEB, LANBERIX, GuestAPI): it keeps the
    /// response parts of one asynchronous call, and reading one of them rethrows the call's error or cancellation.
    /// </summary>
    public class SoapCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SoapCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        protected object Get(int index) {
            this.RaiseExceptionIfNecessary();
            return this.results[index];
        }
    }
}
