// Stand-in for Zenject (DI framework not available here): what a FromMethod binding gets to resolve its dependencies.
namespace Zenject
{
    public class InjectContext
    {
        public InjectContext(DiContainer container)
        {
            Container = container;
        }

        public DiContainer Container { get; private set; }
    }
}
