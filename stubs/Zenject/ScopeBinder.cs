// Stand-in for Zenject (DI framework not available here): the scope of a binding; without one it is transient.
namespace Zenject
{
    public class ScopeBinder
    {
        internal ScopeBinder(Binding binding)
        {
            Binding = binding;
        }

        internal Binding Binding { get; private set; }

        public void AsSingle()
        {
            Binding.Single = true;
        }

        public void AsTransient()
        {
            Binding.Single = false;
        }
    }
}
