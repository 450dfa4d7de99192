// Stand-in for NoesisGUI (the UI library is not available here): GUI.LoadComponent / GUI.LoadXaml read the XAML file
// with System.Xml and build the element tree: types of the default XAML namespace come from this stand-in, types of
// clr-namespace:X;assembly=Y from the loaded assemblies; x:Name goes into the root's name scope (FindName), x:Key
// resources into the dictionaries (FindResource). {StaticResource}, {DynamicResource} (when found), {x:Static},
// {x:Null} and {x:Type} are resolved; {Binding Path} is kept (BindingOperations.GetBinding) but not evaluated and
// {TemplateBinding} ignored: no data binding here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Noesis
{
    /// <summary>
    /// XAML is read from disk under XamlRoot with System.Xml, not through the library's XAML
    /// provider and parser.
    /// </summary>
    public static class GUI
    {
        /// <summary>The folder XAML paths are relative to; by default the folder of the running program.</summary>
        public static string XamlRoot { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>Builds the XAML file's tree onto the component: the root element's attributes and children go to it.</summary>
        public static void LoadComponent(object component, string xamlPath) => Xaml.LoadFile(xamlPath, component);

        /// <summary>Builds the XAML file's tree and returns its root.</summary>
        public static object LoadXaml(string xamlPath) => Xaml.LoadFile(xamlPath, null);
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message, Exception inner = null) : base(message, inner) { }
    }

    internal sealed class Xaml
    {
        private const string XNs = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly object Skip = new object();
        private static readonly Dictionary<string, Type> TypeCache = new Dictionary<string, Type>();

        private readonly List<object> _stack;
        private Dictionary<string, object> _names = new Dictionary<string, object>();

        internal Xaml(IEnumerable<object> outerScope)
        {
            _stack = outerScope?.ToList() ?? new List<object>();
        }

        internal static object LoadFile(string xamlPath, object component)
        {
            var path = System.IO.Path.IsPathRooted(xamlPath) ? xamlPath : System.IO.Path.Combine(GUI.XamlRoot, xamlPath.TrimStart('/'));
            if (!File.Exists(path)) throw new FileNotFoundException("XAML file not found: " + path, path);
            var doc = new XmlDocument();
            try
            {
                doc.Load(path);
                return new Xaml(null).BuildRoot(doc.DocumentElement, component);
            }
            catch (Exception e) when (e is XmlException || e is XamlParseException && !e.Message.Contains(".xaml: "))
            {
                throw new XamlParseException(path + ": " + e.Message, e.InnerException ?? e);
            }
        }

        internal object BuildRoot(XmlElement element, object component)
        {
            var type = ResolveType(element.NamespaceURI, element.LocalName, element);
            if (component != null && !type.IsInstanceOfType(component))
            {
                throw new XamlParseException("<" + element.Name + "> can't be the root of a " + component.GetType().Name);
            }
            var root = component ?? Create(type, element);
            if (root is FrameworkElement fe) fe.NameScope = _names;
            return Build(element, root);
        }

        private object Create(Type type, XmlElement element)
        {
            if (typeof(FrameworkTemplate).IsAssignableFrom(type))
            {
                var template = (FrameworkTemplate)Activator.CreateInstance(type);
                // Only the first content element is kept. Property elements such as
                // ControlTemplate.Triggers are dropped, so template triggers never run here,
                // unlike in the library.
                template.Content = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => !e.LocalName.Contains("."));
                template.Scope = _stack.ToList();
                return template;
            }
            try
            {
                return Activator.CreateInstance(type);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private object Build(XmlElement element, object obj)
        {
            _stack.Add(obj);
            if (obj is Storyboard storyboard) storyboard.NameScope = _names;
            var name = element.GetAttribute("Name", XNs);
            if (name.Length == 0) name = element.GetAttribute("Name");
            if (name.Length > 0)
            {
                _names[name] = obj;
                if (obj is FrameworkElement named) named.Name = name;
            }
            foreach (XmlAttribute attribute in element.Attributes) SetAttribute(obj, attribute, element);
            if (!(obj is FrameworkTemplate))
            {
                var text = "";
                foreach (XmlNode node in element.ChildNodes)
                {
                    if (node is XmlElement child)
                    {
                        if (IsPropertyElement(child)) SetPropertyElement(obj, child);
                        else AddContent(obj, Key(child), BuildChild(child));
                    }
                    else if (node is XmlText || node is XmlCDataSection)
                    {
                        text += node.Value;
                    }
                }
                if (text.Trim().Length > 0) AddContent(obj, null, text.Trim());
            }
            _stack.RemoveAt(_stack.Count - 1);
            if (obj is FrameworkElement fe && !fe.IsInitialized) fe.RaiseInitialized();
            return obj;
        }

        private object BuildChild(XmlElement child)
        {
            return Build(child, Create(ResolveType(child.NamespaceURI, child.LocalName, child), child));
        }

        private static bool IsPropertyElement(XmlElement e) => e.LocalName.Contains(".");

        private object Key(XmlElement child)
        {
            var key = child.GetAttributeNode("Key", XNs);
            if (key != null)
            {
                var value = MarkupValue(key.Value, child);
                return value == Skip ? key.Value : value;
            }
            var target = child.GetAttribute("TargetType");
            if (target.Length > 0 && child.LocalName == "Style") return TypeValue(target, child);
            // A DataTemplate with a DataType gets the Type itself as its key. WPF-style XAML keys
            // it with a DataTemplateKey for that type, so a lookup by the bare Type finds it here
            // but not there.
            var dataType = child.GetAttribute("DataType");
            return dataType.Length > 0 ? TypeValue(dataType, child) : null;
        }

        // ---- attributes

        private void SetAttribute(object obj, XmlAttribute attribute, XmlElement element)
        {
            if (attribute.Prefix == "xmlns" || attribute.Name == "xmlns" || attribute.NamespaceURI == XNs) return;
            if (attribute.NamespaceURI.Length > 0 && !attribute.NamespaceURI.StartsWith("clr-namespace:")) return;
            var local = attribute.LocalName;
            if (local == "Name") return;
            var value = MarkupValue(attribute.Value, element);
            if (value == Skip)
            {
                // A bare {Binding} with no arguments fails this check and is not even kept,
                // whereas the library binds it to the DataContext itself.
                if (attribute.Value.StartsWith("{Binding ") && obj is DependencyObject target && FindProperty(obj.GetType(), local) is DependencyProperty bound)
                    BindingOperations.Keep(target, bound, new Binding(attribute.Value.Substring(9).TrimEnd('}').Replace("Path=", "").Trim()));
                return;
            }
            if (obj is Setter setter && local == "Property")
            {
                setter.Property = SetterProperty(attribute.Value, element);
                return;
            }
            int dot = local.LastIndexOf('.');
            if (dot > 0)
            {
                var owner = ResolveType(attribute.NamespaceURI.Length > 0 ? attribute.NamespaceURI : element.GetNamespaceOfPrefix(""), local.Substring(0, dot), element);
                SetMember(obj, owner, local.Substring(dot + 1), value, element);
            }
            else
            {
                SetMember(obj, obj.GetType(), local, value, element);
            }
        }

        private void SetMember(object obj, Type owner, string name, object value, XmlElement context)
        {
            if (owner.IsInstanceOfType(obj))
            {
                var property = Prop(obj.GetType(), name);
                if (property != null && property.CanWrite && property.GetSetMethod() != null)
                {
                    property.SetValue(obj, Convert(value, property.PropertyType, context));
                    return;
                }
                if (obj.GetType().GetEvent(name) != null) return;
            }
            var setMethod = owner.GetMethod("Set" + name, BindingFlags.Public | BindingFlags.Static);
            if (setMethod != null && setMethod.GetParameters().Length == 2 && setMethod.GetParameters()[0].ParameterType.IsInstanceOfType(obj))
            {
                setMethod.Invoke(null, new[] { obj, Convert(value, setMethod.GetParameters()[1].ParameterType, context) });
                return;
            }
            var dp = FindProperty(owner, name);
            if (dp != null && obj is DependencyObject d) d.SetValue(dp, Convert(value, dp.PropertyType, context));
        }

        private DependencyProperty SetterProperty(string name, XmlElement context)
        {
            int dot = name.LastIndexOf('.');
            Type owner;
            if (dot > 0)
            {
                owner = TypeValue(name.Substring(0, dot), context);
                name = name.Substring(dot + 1);
            }
            else
            {
                owner = _stack.OfType<Style>().LastOrDefault()?.TargetType
                    ?? _stack.OfType<ControlTemplate>().LastOrDefault()?.TargetType ?? typeof(FrameworkElement);
            }
            return FindProperty(owner, name) ?? throw new XamlParseException("Setter: no property '" + name + "' on " + owner.Name);
        }

        /// <summary>The public instance property of that name declared nearest to the type (a hiding property wins).</summary>
        internal static PropertyInfo Prop(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null) return property;
            }
            return null;
        }

        internal static DependencyProperty FindProperty(Type owner, string name)
        {
            for (var t = owner; t != null; t = t.BaseType)
            {
                var field = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (field != null && field.GetValue(null) is DependencyProperty dp) return dp;
            }
            return null;
        }

        // ---- child elements

        private void SetPropertyElement(object obj, XmlElement element)
        {
            var name = element.LocalName.Substring(element.LocalName.LastIndexOf('.') + 1);
            var children = element.ChildNodes.OfType<XmlElement>().ToList();
            var property = Prop(obj.GetType(), name);
            if (property == null)
            {
                var owner = ResolveType(element.NamespaceURI, element.LocalName.Substring(0, element.LocalName.LastIndexOf('.')), element);
                if (children.Count > 0) SetMember(obj, owner, name, BuildChild(children[0]), element);
                return;
            }
            if (children.Count == 0)
            {
                if (element.InnerText.Trim().Length > 0 && property.CanWrite) property.SetValue(obj, Convert(element.InnerText.Trim(), property.PropertyType, element));
                return;
            }
            if (children.Count == 1 && !IsPropertyElement(children[0]))
            {
                var childType = ResolveType(children[0].NamespaceURI, children[0].LocalName, children[0]);
                if (property.PropertyType.IsAssignableFrom(childType) && property.CanWrite && property.GetSetMethod() != null)
                {
                    property.SetValue(obj, BuildChild(children[0]));
                    return;
                }
            }
            var collection = property.GetValue(obj);
            if (collection == null) throw new XamlParseException("<" + element.Name + "> has no collection to add to");
            _stack.Add(collection);
            foreach (var child in children) Add(collection, Key(child), BuildChild(child));
            _stack.RemoveAt(_stack.Count - 1);
        }

        private void AddContent(object obj, object key, object value)
        {
            if (obj is ResourceDictionary || obj is IList)
            {
                Add(obj, key, value);
                return;
            }
            var attribute = obj.GetType().GetCustomAttributes(typeof(ContentPropertyAttribute), true).OfType<ContentPropertyAttribute>().FirstOrDefault();
            if (attribute == null) throw new XamlParseException(obj.GetType().Name + " has no content property");
            var property = Prop(obj.GetType(), attribute.Name);
            var current = property.GetValue(obj);
            if (value is string text && current != null && !(current is string) && Prop(obj.GetType(), "Text") is PropertyInfo textProperty)
            {
                textProperty.SetValue(obj, text);
            }
            else if (property.CanWrite && property.GetSetMethod() != null && (value == null || property.PropertyType.IsInstanceOfType(value) || value is string))
            {
                property.SetValue(obj, Convert(value, property.PropertyType, null));
            }
            else
            {
                Add(current, key, value);
            }
        }

        private static void Add(object collection, object key, object value)
        {
            if (collection is ResourceDictionary dictionary)
            {
                if (key == null && value is ResourceDictionary merged) dictionary.MergedDictionaries.Add(merged);
                else dictionary[key ?? throw new XamlParseException("A resource needs an x:Key")] = value;
            }
            else
            {
                ((IList)collection).Add(value);
            }
        }

        // ---- values

        private object MarkupValue(string text, XmlElement context)
        {
            if (!text.StartsWith("{")) return text;
            if (text.StartsWith("{}")) return text.Substring(2);
            var inner = text.Substring(1, text.Length - 2).Trim();
            int space = inner.IndexOfAny(new[] { ' ', ',' });
            var extension = space < 0 ? inner : inner.Substring(0, space);
            var argument = space < 0 ? "" : inner.Substring(space + 1).Trim();
            if (argument.Contains("=") && !argument.StartsWith("{")) argument = argument.Substring(argument.IndexOf('=') + 1).Trim();
            switch (extension)
            {
                case "StaticResource":
                // A found resource is copied in once, at load time. A DynamicResource here does
                // not follow later changes to the dictionary as it does in the library, and one
                // that is not found leaves the property unset.
                case "DynamicResource":
                    var key = MarkupValue(argument, context);
                    var found = FindResource(key == Skip ? argument : key);
                    if (found != Skip) return found;
                    if (extension == "DynamicResource") return Skip;
                    throw new XamlParseException("StaticResource '" + argument + "' not found");
                case "x:Null":
                    return null;
                case "x:Type":
                    return TypeValue(argument, context);
                case "x:Static":
                    int dot = argument.LastIndexOf('.');
                    var owner = TypeValue(argument.Substring(0, dot), context);
                    var member = argument.Substring(dot + 1);
                    var field = owner.GetField(member, BindingFlags.Public | BindingFlags.Static);
                    return field != null ? field.GetValue(null) : owner.GetProperty(member, BindingFlags.Public | BindingFlags.Static).GetValue(null);
                default:
                    return Skip;
            }
        }

        private object FindResource(object key)
        {
            for (int i = _stack.Count - 1; i >= 0; i--)
            {
                var dictionary = _stack[i] as ResourceDictionary ?? (_stack[i] as FrameworkElement)?.ResourcesIfCreated;
                if (dictionary != null && dictionary.TryGetValue(key, out var value)) return value;
            }
            var fromTree = (_stack.FirstOrDefault() as FrameworkElement)?.TryFindResource(key);
            if (fromTree != null) return fromTree;
            object app = null;
            return NoesisApp.Application.Current?.Resources.TryGetValue(key, out app) == true ? app : Skip;
        }

        private Type TypeValue(string qualifiedName, XmlElement context)
        {
            qualifiedName = qualifiedName.Trim();
            if (qualifiedName.StartsWith("{")) return (Type)MarkupValue(qualifiedName, context);
            int colon = qualifiedName.IndexOf(':');
            var prefix = colon < 0 ? "" : qualifiedName.Substring(0, colon);
            return ResolveType(context.GetNamespaceOfPrefix(prefix), qualifiedName.Substring(colon + 1), context);
        }

        private object Convert(object value, Type type, XmlElement context)
        {
            if (type == typeof(Type) && value is string typeName && context != null) return TypeValue(typeName, context);
            if (type == typeof(DependencyProperty) && value is string propertyName && context != null) return SetterProperty(propertyName, context);
            return ConvertValue(value, type);
        }

        /// <summary>Converts a XAML string (or a number) to the property type.</summary>
        internal static object ConvertValue(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value)) return value;
            if (value is string s)
            {
                if (type == typeof(object)) return s;
                if (type.IsEnum) return Enum.Parse(type, s, true);
                if ((type == typeof(float) || type == typeof(double)) && s.Trim() == "Auto") return System.Convert.ChangeType(float.NaN, type);
                if (type == typeof(TimeSpan)) return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
                // Strings are converted through a static Parse(string) method or a string
                // constructor. TypeConverter attributes, which the library's XAML parser uses, are
                // not consulted.
                var parse = type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
                if (parse != null && !type.IsPrimitive) return parse.Invoke(null, new object[] { s });
                var ctor = type.GetConstructor(new[] { typeof(string) }) ?? type.GetConstructor(new[] { typeof(object) });
                if (ctor != null) return ctor.Invoke(new object[] { s });
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            throw new XamlParseException("Can't convert '" + value + "' to " + type.Name);
        }

        internal static Type ResolveType(string ns, string name, XmlNode context)
        {
            var cacheKey = ns + "|" + name;
            lock (TypeCache)
            {
                if (TypeCache.TryGetValue(cacheKey, out var cached)) return cached;
            }
            Type type = null;
            if (ns.StartsWith("clr-namespace:"))
            {
                var parts = ns.Substring("clr-namespace:".Length).Split(';');
                var clrNamespace = parts[0];
                var assemblyName = parts.Skip(1).Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("assembly="))?.Substring("assembly=".Length);
                var assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
                if (assemblyName != null && assemblies.All(a => a.GetName().Name != assemblyName))
                {
                    try { assemblies.Add(Assembly.Load(assemblyName)); } catch (IOException) { }
                }
                type = assemblies.OrderBy(a => a.GetName().Name == assemblyName ? 0 : 1)
                    .Select(a => a.GetType(clrNamespace + "." + name)).FirstOrDefault(t => t != null);
            }
            else if (ns == XNs)
            {
                type = Type.GetType("System." + name);
            }
            else
            {
                type = typeof(GUI).Assembly.GetType("Noesis." + name);
            }
            if (type == null) throw new XamlParseException("Unknown XAML type '" + name + "' in '" + ns + "'");
            lock (TypeCache) TypeCache[cacheKey] = type;
            return type;
        }
    }
}
