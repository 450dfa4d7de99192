// Stand-in for NoesisGUI (the UI library is not available here): resource dictionaries, styles and templates.
// A style sets its setters' values on the element it is given to (values set on the element itself win);
// a template keeps its XAML and builds a fresh element tree, with its own name scope, each time it is used.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace Noesis
{
    public class ResourceDictionary
    {
        private readonly Dictionary<object, object> _items = new Dictionary<object, object>();

        public Collection<ResourceDictionary> MergedDictionaries { get; } = new Collection<ResourceDictionary>();

        public object this[object key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => _items[key] = value;
        }

        internal bool TryGetValue(object key, out object value)
        {
            if (key != null && _items.TryGetValue(key, out value)) return true;
            for (int i = MergedDictionaries.Count - 1; i >= 0; i--)
            {
                if (MergedDictionaries[i].TryGetValue(key, out value)) return true;
            }
            value = null;
            return false;
        }
    }

    public abstract class SetterBase { }

    public class Setter : SetterBase
    {
        public DependencyProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }
    }

    [ContentProperty("Setters")]
    public class Style
    {
        public Type TargetType { get; set; }
        public Style BasedOn { get; set; }
        public List<SetterBase> Setters { get; } = new List<SetterBase>();

        internal void ApplyTo(DependencyObject element)
        {
            foreach (var setter in Setters.OfType<Setter>())
            {
                if (setter.Property != null && setter.TargetName == null && !element.HasLocalValue(setter.Property))
                {
                    element.SetValue(setter.Property, Xaml.ConvertValue(setter.Value, setter.Property.PropertyType));
                }
            }
            BasedOn?.ApplyTo(element);
        }
    }

    public abstract class FrameworkTemplate
    {
        internal XmlElement Content;
        internal IList<object> Scope;

        /// <summary>Builds a new element tree from the template's XAML; the root is its name scope.</summary>
        public DependencyObject LoadContent() => Content == null ? null : new Xaml(Scope).BuildRoot(Content, null) as DependencyObject;
    }

    public class ControlTemplate : FrameworkTemplate
    {
        public Type TargetType { get; set; }
    }

    public class DataTemplate : FrameworkTemplate { }
}
