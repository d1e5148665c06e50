using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using JalvaVel.LordaliaWCF;

namespace JalvaVel
{
    /// <summary>
    /// The LordaliaServer channel under Mono, whose net.tcp channel hands a call the answer of another made at the
    /// same time from a second thread (a document made on its own thread while the window calls): through this
    /// proxy the calls go over the channel one at a time. It is still the channel to those who cast it.
    /// </summary>
    internal class SerialChannel : RealProxy, IRemotingTypeInfo
    {
        private readonly ILordaliaServer mChannel;

        public SerialChannel(ILordaliaServer pChannel)
            : base(typeof(ILordaliaServer))
        {
            mChannel = pChannel;
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type pType, object pProxy)
        {
            return pType.IsInstanceOfType(mChannel);
        }

        public override IMessage Invoke(IMessage pMessage)
        {
            IMethodCallMessage call = (IMethodCallMessage)pMessage;
            object[] args = call.Args;
            try
            {
                object result;
                lock (this) result = call.MethodBase.Invoke(mChannel, args);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException ex)
            {
                return new ReturnMessage(ex.InnerException, call);
            }
        }
    }
}
