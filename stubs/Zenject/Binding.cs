// Stand-in for Zenject (DI framework not available here): how the container provides one bound contract.
using System;

namespace Zenject
{
    internal class Binding
    {
        public Type Concrete;
        public Func<InjectContext, object> Method;
        public bool Single;
        public object Instance;
    }
}
