using System;

namespace Qualenia.Xml
{
    /// <summary>
    /// Marks a field that SetAttributesFromXml fills from the XML attribute of the same name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class FromXmlAttributeAttribute : Attribute
    {
    }
}
