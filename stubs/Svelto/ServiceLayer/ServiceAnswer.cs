/*
 * Stand-in for the framework's ServiceAnswer (Svelto.ServiceLayer): holds the callbacks a
 * request calls when it succeeds, with or without a result, and when it fails. An answer without
 * a result may carry the failure callback alone.
 */
using System;

namespace Svelto.ServiceLayer
{
    public class ServiceAnswer : IServiceAnswer
    {
        readonly Action _succeed;
        readonly Action<ServiceBehaviour> _failed;

        public ServiceAnswer(Action<ServiceBehaviour> failed)
        {
            _failed = failed;
        }

        public ServiceAnswer(Action succeed, Action<ServiceBehaviour> failed)
        {
            _succeed = succeed;
            _failed = failed;
        }

        public Action succeed
        {
            get { return _succeed; }
        }

        public Action<ServiceBehaviour> failed
        {
            get { return _failed; }
        }
    }

    public class ServiceAnswer<TAnswer> : IServiceAnswer<TAnswer>
    {
        readonly Action<TAnswer> _succeed;
        readonly Action<ServiceBehaviour> _failed;

        public ServiceAnswer(Action<TAnswer> succeed)
        {
            _succeed = succeed;
        }

        public ServiceAnswer(Action<TAnswer> succeed, Action<ServiceBehaviour> failed)
        {
            _succeed = succeed;
            _failed = failed;
        }

        public Action<TAnswer> succeed
        {
            get { return _succeed; }
        }

        public Action<ServiceBehaviour> failed
        {
            get { return _failed; }
        }
    }
}
