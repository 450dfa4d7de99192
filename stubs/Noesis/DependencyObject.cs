// Stand-in for NoesisGUI (the UI library is not available here): dependency objects and properties.
// Values are stored per object; changed callbacks fire on SetValue when the value changes.
using System;
using System.Collections.Generic;

namespace Noesis
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    [Flags]
    public enum FrameworkPropertyMetadataOptions
    {
        Inherits = 32, BindsTwoWayByDefault = 256
    }

    public class PropertyMetadata
    {
        public PropertyMetadata() { }
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; HasDefault = true; }
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) { PropertyChangedCallback = propertyChangedCallback; }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) : this(defaultValue) { PropertyChangedCallback = propertyChangedCallback; }

        public object DefaultValue { get; set; }
        public PropertyChangedCallback PropertyChangedCallback { get; set; }
        internal bool HasDefault;
    }

    public class FrameworkPropertyMetadata : PropertyMetadata
    {
        public FrameworkPropertyMetadata(object defaultValue) : base(defaultValue) { }
        public FrameworkPropertyMetadata(PropertyChangedCallback propertyChangedCallback) : base(propertyChangedCallback) { }
        public FrameworkPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) : base(defaultValue, propertyChangedCallback) { }
        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags) : base(defaultValue) { Options = flags; }
        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback)
            : base(defaultValue, propertyChangedCallback) { Options = flags; }

        public FrameworkPropertyMetadataOptions Options { get; set; }
        public bool Inherits => (Options & FrameworkPropertyMetadataOptions.Inherits) != 0;
    }

    public sealed class DependencyProperty
    {
        public static readonly object UnsetValue = new object();
        private readonly Dictionary<Type, PropertyMetadata> _overrides = new Dictionary<Type, PropertyMetadata>();
        private readonly PropertyMetadata _metadata;

        private DependencyProperty(string name, Type propertyType, PropertyMetadata metadata)
        {
            Name = name;
            PropertyType = propertyType;
            _metadata = metadata ?? new PropertyMetadata();
            if (!_metadata.HasDefault && propertyType.IsValueType)
            {
                _metadata.DefaultValue = Activator.CreateInstance(propertyType);
            }
        }

        public string Name { get; }
        public Type PropertyType { get; }
        internal bool Inherits => (_metadata as FrameworkPropertyMetadata)?.Inherits == true;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType) => Register(name, propertyType, ownerType, null);
        /// <summary>
        /// Each call makes a new property and ignores ownerType. Registering the same name twice
        /// for one owner succeeds here, where the library throws. A default value of the wrong type
        /// is also accepted here.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
            => new DependencyProperty(name, propertyType, typeMetadata);
        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType) => Register(name, propertyType, ownerType, null);
        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
            => Register(name, propertyType, ownerType, defaultMetadata);

        /// <summary>
        /// A callback on the new metadata replaces the base callback here, where the library
        /// combines the two and calls the base one first. Overriding the same type twice overwrites
        /// the earlier metadata, where the library throws.
        /// </summary>
        public void OverrideMetadata(Type forType, PropertyMetadata typeMetadata)
        {
            if (typeMetadata.PropertyChangedCallback == null) typeMetadata.PropertyChangedCallback = _metadata.PropertyChangedCallback;
            if (!typeMetadata.HasDefault) typeMetadata.DefaultValue = _metadata.DefaultValue;
            _overrides[forType] = typeMetadata;
        }

        public PropertyMetadata GetMetadata(Type forType)
        {
            for (var t = forType; t != null && _overrides.Count > 0; t = t.BaseType)
            {
                if (_overrides.TryGetValue(t, out var m)) return m;
            }
            return _metadata;
        }

        public override string ToString() => Name;
    }

    public class DependencyPropertyChangedEventArgs : System.EventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public class DependencyObject
    {
        private Dictionary<DependencyProperty, object> _values;

        public object GetValue(DependencyProperty dp)
        {
            if (_values != null && _values.TryGetValue(dp, out var value)) return value;
            if (dp.Inherits && InheritanceParent != null) return InheritanceParent.GetValue(dp);
            return dp.GetMetadata(GetType()).DefaultValue;
        }

        /// <summary>
        /// Any value is stored whatever its type, where the library throws ArgumentException for a
        /// value that does not fit PropertyType.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            var oldValue = GetValue(dp);
            if (_values == null) _values = new Dictionary<DependencyProperty, object>();
            _values[dp] = value;
            if (!Equals(oldValue, value)) OnPropertyChanged(new DependencyPropertyChangedEventArgs(dp, oldValue, value));
        }

        protected virtual void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            e.Property.GetMetadata(GetType()).PropertyChangedCallback?.Invoke(this, e);
        }

        internal bool HasLocalValue(DependencyProperty dp) => _values != null && _values.ContainsKey(dp);
        internal virtual DependencyObject InheritanceParent => null;
    }
}
