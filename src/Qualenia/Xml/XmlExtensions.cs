/*
 * Reads XML elements. Child lookups match names exactly and build on GetElements.
 * GetRequiredElement and GetRequiredAttribute throw XmlException naming the missing item and its
 * parent element. SetAttributesFromXml uses reflection to fill marked fields, and FromString turns
 * each attribute string into the field's type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Qualenia.Xml
{
    /// <summary>
    /// Child-element and attribute helpers; element names match exactly, case and all.
    /// </summary>
    public static class XmlExtensions
    {
        public static IEnumerable<XmlElement> GetElements(this XmlElement e)
        {
            // Only element children count; text, comment and whitespace nodes are skipped.
            return e.ChildNodes.OfType<XmlElement>();
        }

        public static IEnumerable<XmlElement> GetElements(this XmlElement e, string name)
        {
            return e.GetElements().Where(c => c.Name == name);
        }

        /// <summary>
        /// The first child element of that name, or null.
        /// </summary>
        public static XmlElement GetChildElement(this XmlElement e, string name)
        {
            // When several children share the name, the first in document order is returned.
            return e.GetElements(name).FirstOrDefault();
        }

        public static bool HasElement(this XmlElement e, string name)
        {
            return e.GetChildElement(name) != null;
        }

        public static XmlElement GetRequiredElement(this XmlElement e, string name)
        {
            XmlElement child = e.GetChildElement(name);
            if (child == null)
            {
                throw new XmlException("missing element " + name + " in " + e.Name);
            }
            return child;
        }

        /// <summary>
        /// The element's one child element.
        /// </summary>
        public static XmlElement OnlyChildElement(this XmlElement e)
        {
            // Single throws InvalidOperationException when there are zero child elements or more
            // than one.
            return e.GetElements().Single();
        }

        public static int GetIntAttribute(this XmlElement e, string name)
        {
            // Uses invariant culture, so "1234" parses the same on any device locale; a
            // non-integer value throws FormatException.
            return int.Parse(e.GetRequiredAttribute(name), CultureInfo.InvariantCulture);
        }

        public static string GetRequiredAttribute(this XmlElement e, string name)
        {
            // GetAttribute alone cannot tell an absent attribute from an empty one, hence the
            // HasAttribute check.
            if (!e.HasAttribute(name))
            {
                throw new XmlException("missing attribute " + name + " in " + e.Name);
            }
            return e.GetAttribute(name);
        }

        /// <summary>
        /// Fills the object's [FromXmlAttribute] fields from the element's attributes of the same
        /// name (any case): strings, numbers and bools (invariant culture), enums, and types with a
        /// static Parse(string). Other attributes are left alone.
        /// </summary>
        public static void SetAttributesFromXml(this object o, XmlElement e)
        {
            // Scans public and non-public instance fields; GetFields does not return private
            // fields declared in base types.
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsDefined(typeof(FromXmlAttributeAttribute), true))
                {
                    continue;
                }
                // Names are matched ignoring case, so a field named count takes Count="3".
                XmlAttribute a = e.Attributes.Cast<XmlAttribute>().FirstOrDefault(x => string.Equals(x.Name, f.Name, StringComparison.OrdinalIgnoreCase));
                // A marked field with no matching attribute keeps its current value.
                if (a != null)
                {
                    f.SetValue(o, FromString(f.FieldType, a.Value));
                }
            }
        }

        private static object FromString(Type t, string s)
        {
            if (t.IsEnum)
            {
                // Enum names parse ignoring case, and a comma-separated list combines flag values.
                return Enum.Parse(t, s, true);
            }
            // Covers string, the numeric types and bool: "true" becomes true, and "2.5" becomes
            // 2.5f with a dot on any locale.
            if (typeof(IConvertible).IsAssignableFrom(t))
            {
                return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            }
            // Needs a public static Parse(string); exceptions it throws reach the caller wrapped
            // in TargetInvocationException.
            MethodInfo parse = t.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (parse == null)
            {
                throw new XmlException("cannot read a " + t.Name + " from an attribute");
            }
            return parse.Invoke(null, new object[] { s });
        }
    }
}
