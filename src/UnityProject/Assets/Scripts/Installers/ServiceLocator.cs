/*
 * Lazily creates one process-wide holder for a Zenject container, so code outside injection can
 * reach it. Container stays null until something assigns it.
 */
using Zenject;

namespace TELTALIA
{
    public class ServiceLocator
    {
        private static ServiceLocator instance;
        public static ServiceLocator Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new ServiceLocator();
                }
                return instance;
            }
        }
        public DiContainer Container { get; set; }
    } 
}
