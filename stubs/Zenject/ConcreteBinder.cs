// Stand-in for Zenject (DI framework not available here): the fluent Bind<T>() syntax choosing what provides the contract.
using System;

namespace Zenject
{
    public class ConcreteBinder<TContract> : ScopeBinder
    {
        internal ConcreteBinder(Binding binding)
            : base(binding)
        {
        }

        public ScopeBinder To<TConcrete>() where TConcrete : TContract
        {
            Binding.Concrete = typeof(TConcrete);
            return this;
        }

        // An instance is the same object whatever the scope.
        public ScopeBinder FromInstance(TContract instance)
        {
            Binding.Method = context => instance;
            return this;
        }

        public ScopeBinder FromMethod(Func<InjectContext, TContract> method)
        {
            Binding.Method = context => method(context);
            return this;
        }
    }
}
