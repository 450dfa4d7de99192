// Stand-in for Zenject (DI framework not available here): an installer component adding its bindings to Container.
using UnityEngine;

namespace Zenject
{
    public class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container { get; set; }

        public virtual void InstallBindings()
        {
        }
    }
}
