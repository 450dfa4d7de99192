// Stand-in for NoesisGUI (the UI library is not available here): bindings. The XAML's {Binding Path} is kept on its
// target but never evaluated (no data binding here); player/ does what the bindings it needs would do.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Noesis
{
    /// <summary>A binding; its path is kept as text.</summary>
    public class Binding
    {
        public Binding(string path) { Path = path; }
        public string Path { get; }
    }

    public static class BindingOperations
    {
        private static readonly ConditionalWeakTable<DependencyObject, Dictionary<DependencyProperty, Binding>> Bindings = new ConditionalWeakTable<DependencyObject, Dictionary<DependencyProperty, Binding>>();

        internal static void Keep(DependencyObject target, DependencyProperty dp, Binding binding) => Bindings.GetOrCreateValue(target)[dp] = binding;

        public static Binding GetBinding(DependencyObject target, DependencyProperty dp)
            => Bindings.TryGetValue(target, out var bindings) && bindings.TryGetValue(dp, out var binding) ? binding : null;
    }
}
