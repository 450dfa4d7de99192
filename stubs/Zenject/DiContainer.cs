// Stand-in for Zenject (DI framework not available here): a small working container with bindings,
// singletons and constructor injection (the public constructor with the most parameters that can all be resolved).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    public class DiContainer
    {
        private readonly Dictionary<Type, Binding> _bindings = new Dictionary<Type, Binding>();
        // AsSingle of a concrete type gives one instance for every contract bound to it.
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        public ConcreteBinder<TContract> Bind<TContract>()
        {
            var binding = new Binding { Concrete = typeof(TContract) };
            // Binding a contract again replaces the earlier binding, whereas Zenject keeps both
            // and its Resolve then throws on the ambiguity.
            _bindings[typeof(TContract)] = binding;
            return new ConcreteBinder<TContract>(binding);
        }

        public TContract Resolve<TContract>() => (TContract)Resolve(typeof(TContract));

        public T Instantiate<T>() => (T)Instantiate(typeof(T));

        private object Resolve(Type type)
        {
            if (!_bindings.TryGetValue(type, out var binding))
            {
                // An unbound type is built on the spot here, whereas Zenject's Resolve throws for
                // an unbound contract.
                return Instantiate(type);
            }
            if (!binding.Single)
            {
                return Create(binding);
            }
            if (binding.Method != null)
            {
                return binding.Instance ?? (binding.Instance = Create(binding));
            }
            if (!_singletons.TryGetValue(binding.Concrete, out var instance))
            {
                _singletons[binding.Concrete] = instance = Create(binding);
            }
            return instance;
        }

        private object Create(Binding binding) => binding.Method != null ? binding.Method(new InjectContext(this)) : Instantiate(binding.Concrete);

        private object Instantiate(Type type)
        {
            var constructor = FindConstructor(type, new HashSet<Type>());
            if (constructor == null)
            {
                throw new InvalidOperationException("Unable to resolve or construct type " + type.FullName + ".");
            }
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }

        private ConstructorInfo FindConstructor(Type type, HashSet<Type> visiting)
        {
            if (!type.IsClass || type.IsAbstract || type == typeof(string) || !visiting.Add(type))
            {
                return null;
            }
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => _bindings.ContainsKey(p.ParameterType) || FindConstructor(p.ParameterType, visiting) != null));
            visiting.Remove(type);
            return constructor;
        }
    }
}
