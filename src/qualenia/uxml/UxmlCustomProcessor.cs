using System.Xml;
using UnityEngine;

namespace qualenia.uxml
{
    /// <summary>
    /// A screen's own step in building its markup: beside the UxmlContext, it is handed each
    /// element's object as it is made (ProcessElement), again once the element's children are made
    /// (PostProcessElement), and the whole document at the end (PostprocessUxml).
    /// </summary>
    public class UxmlCustomProcessor : MonoBehaviour
    {
        public virtual void ProcessElement(UxmlContext ctx, GameObject go, XmlElement el)
        {
        }

        public virtual void PostProcessElement(UxmlContext ctx, GameObject go, XmlElement el)
        {
        }

        public virtual void PostprocessUxml(UxmlContext ctx, XmlElement root)
        {
        }
    }
}
