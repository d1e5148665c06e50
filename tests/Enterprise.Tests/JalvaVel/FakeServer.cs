using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace Enterprise.Tests.JalvaVel
{
    /// <summary>
    /// An in-process ILordaliaServer for tests: each operation answers through a handler given by name
    /// (its arguments in, its result out; ref/out arguments are written back). SdlDB.DBServer is set to it.
    /// </summary>
    public class FakeServer : RealProxy
    {
        public readonly Dictionary<string, Func<object[], object>> Ops = new Dictionary<string, Func<object[], object>>();
        public readonly List<string> Calls = new List<string>();

        public FakeServer() : base(typeof(ILordaliaServer)) { }

        public static FakeServer Install()
        {
            var fake = new FakeServer();
            typeof(SdlDB).GetField("mDBServer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, fake.GetTransparentProxy());
            return fake;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            Calls.Add(call.MethodName);
            var args = call.Args;
            Func<object[], object> op;
            if (!Ops.TryGetValue(call.MethodName, out op))
                return new ReturnMessage(new NotSupportedException(call.MethodName), call);
            var result = op(args);
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }
    }
}
