// Stands in for the Windows Phone 8 SDK's XAML loader (Application.LoadComponent and DataTemplate):
// elements become objects, attributes properties or events, x:Name the name scope, {Binding} the item's values.
// Theme resources, styles and attached properties are look, not behaviour: they are skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    internal static class Xaml
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly object Skip = new object();

        internal static void Load(object component, Uri uri)
        {
            string path = uri.OriginalString;
            path = path.Substring(path.IndexOf("component/") + 10);
            var root = XDocument.Load(component.GetType().Assembly.GetManifestResourceStream(path)).Root;
            var element = component as FrameworkElement;
            Apply(component, root, component, null, element != null ? element.names : new Dictionary<string, object>());
        }

        internal static object Build(XElement e, object root, object item, Dictionary<string, object> scope)
        {
            string ns = e.Name.NamespaceName;
            string name = e.Name.LocalName;
            Type type = ns == Presentation ? Find("System.Windows.Controls." + name) ?? Find("System.Windows." + name)
                : Find(ns.Substring(ns.IndexOf(':') + 1).Split(';')[0] + "." + name);
            // An element with no matching type throws InvalidOperationException here, where the
            // SDK's loader throws XamlParseException.
            if (type == null)
                throw new InvalidOperationException("XAML: no type for " + e.Name);
            object o = Activator.CreateInstance(type);
            var template = o as DataTemplate;
            if (template != null)
            {
                template.content = e.Elements().First();
                template.root = root;
                return template;
            }
            Apply(o, e, root, item, scope);
            return o;
        }

        private static Type Find(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }

        private static void Apply(object o, XElement e, object root, object item, Dictionary<string, object> scope)
        {
            Type type = o.GetType();
            foreach (var a in e.Attributes())
            {
                if (a.Name == X + "Name")
                {
                    scope[a.Value] = o;
                    if (o is FrameworkElement)
                        ((FrameworkElement)o).Name = a.Value;
                    continue;
                }
                if (a.IsNamespaceDeclaration || a.Name.Namespace != XNamespace.None || a.Name.LocalName.Contains('.'))
                    continue;
                var property = type.GetProperty(a.Name.LocalName);
                var ev = type.GetEvent(a.Name.LocalName);
                if (property != null && property.CanWrite)
                {
                    object value = Value(a.Value, property.PropertyType, root, item);
                    if (value != Skip)
                        property.SetValue(o, value);
                }
                else if (ev != null)
                    ev.AddEventHandler(o, Delegate.CreateDelegate(ev.EventHandlerType, root, a.Value));
            }
            foreach (var c in e.Elements())
            {
                string name = c.Name.LocalName;
                if (!name.Contains('.'))
                {
                    AddChild(o, Build(c, root, item, scope));
                    continue;
                }
                var property = type.GetProperty(name.Substring(name.IndexOf('.') + 1));
                if (property == null)
                    continue;
                foreach (var v in c.Elements())
                {
                    object child = Build(v, root, item, scope);
                    object current = property.GetValue(o);
                    if (current is IDictionary)
                        ((IDictionary)current)[(string)v.Attribute(X + "Key")] = child;
                    else if (current is IList)
                        ((IList)current).Add(child);
                    else
                        property.SetValue(o, child);
                }
            }
        }

        private static void AddChild(object o, object child)
        {
            if (o is Panel)
                ((Panel)o).Children.Add((UIElement)child);
            else if (o is ContentControl)
                ((ContentControl)o).Content = child;
            else if (o is UserControl)
                ((UserControl)o).Content = (UIElement)child;
            else if (o is ApplicationBar)
                ((ApplicationBar)o).Buttons.Add(child);
        }

        private static object Value(string text, Type type, object root, object item)
        {
            if (text.StartsWith("{Binding"))
                return Bind(text.Substring(8, text.Length - 9).Trim(), type, root, item);
            // Any other markup extension, such as StaticResource or ThemeResource, leaves the
            // property unset in this stub, while the SDK resolves it.
            if (text.StartsWith("{"))
                return Skip;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(Uri))
                return new Uri(text, UriKind.RelativeOrAbsolute);
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type == typeof(object))
                return text;
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        // {Binding}, {Binding Path}, {Binding Path, Converter={StaticResource Key}}
        private static object Bind(string binding, Type type, object root, object item)
        {
            string converter = null;
            int at = binding.IndexOf("Converter={StaticResource");
            if (at >= 0)
            {
                converter = binding.Substring(at + 26).Trim('}', ' ');
                binding = binding.Substring(0, at).Trim(' ', ',');
            }
            binding = binding.Replace("Path=", "");
            // The bound value is read once, when the element is built, and never updated, unlike
            // an SDK binding, which follows change notifications from its source.
            object value = binding == "" ? item : item.GetType().GetProperty(binding).GetValue(item);
            if (converter != null)
            {
                var resources = ((FrameworkElement)root).Resources;
                var found = resources.ContainsKey(converter) ? resources[converter] : Application.Current.Resources[converter];
                value = ((IValueConverter)found).Convert(value, type, null, CultureInfo.CurrentCulture);
            }
            return type == typeof(string) ? value?.ToString() : value;
        }
    }
}
