/*
 * Declares a view with a single Start entry method.
 */
using UnityEngine;

namespace TELTALIA.Views
{
    public interface IMainView
    {
        void Start();
    }
}
