using System;

namespace NoesisExtensions.Utilities
{
    /// <summary>The controls' command: GALLANIX.MVVM's RelayCommand under the name the NoesisExtensions controls use.</summary>
    public class RelayCommand : GALLANIX.MVVM.RelayCommand
    {
        public RelayCommand(Action<object> execute, Func<object, bool> canExecute) : base(execute, canExecute)
        {
        }
    }
}
