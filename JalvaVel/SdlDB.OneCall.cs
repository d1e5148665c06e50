using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using JalvaVel.LordaliaWCF;

namespace JalvaVel
{
    public partial class SdlDB
    {
        /// <summary>
        /// The server channel under Mono, whose net.tcp channel hands the answers of calls made at the same time
        /// (the POS's background threads beside its window) to the wrong caller: the calls go through it one at a time.
        /// </summary>
        private sealed class OneCallAtATime : RealProxy, IRemotingTypeInfo
        {
            private readonly object mChannel;

            public OneCallAtATime(object pChannel) : base(typeof(ILordaliaServer))
            {
                mChannel = pChannel;
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type pType, object pObject)
            {
                return pType.IsInstanceOfType(mChannel);
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                IMethodCallMessage call = (IMethodCallMessage)pMessage;
                object[] args = call.Args;
                try
                {
                    object ret;
                    lock (this) ret = call.MethodBase.Invoke(mChannel, args);
                    return new ReturnMessage(ret, args, args.Length, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException e)
                {
                    return new ReturnMessage(e.InnerException, call);
                }
            }
        }
    }
}
