using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using com.belvaro;

namespace qualenia.uxml
{
    /// <summary>
    /// A markup screen: on Start it builds the document (a Resources text file) under its object.
    /// Each element becomes an object: the prefab "prefabs/uxml/&lt;tag&gt;" when there is one, else
    /// an empty object, named by its "name" attribute (else its tag). A "text" attribute goes to the
    /// object's first text; a &lt;button&gt; element's click runs its "onclick" handler. The
    /// UxmlCustomProcessors on this object do the rest. Click handlers go to onClick by name.
    /// </summary>
    public class UxmlContext : MonoBehaviour
    {
        public string document;
        public UnityEvent<string> onClick = new UnityEvent<string>();

        private UxmlCustomProcessor[] mProcessors;

        void Start()
        {
            Build();
        }

        public void ClickHandler(string handlerName)
        {
            QualeniaLogger.Log("[Uxml] click " + handlerName);
            if (handlerName != "nohandler")
            {
                onClick.Invoke(handlerName);
            }
        }

        public void Build()
        {
            TextAsset text = Resources.Load<TextAsset>(document);
            if (text == null)
            {
                QualeniaLogger.LogError("[Uxml] no markup " + document);
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(text.text);
            mProcessors = GetComponents<UxmlCustomProcessor>();
            foreach (XmlElement el in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                BuildElement(el, transform);
            }
            foreach (UxmlCustomProcessor p in mProcessors)
            {
                p.PostprocessUxml(this, doc.DocumentElement);
            }
        }

        private void BuildElement(XmlElement el, Transform parent)
        {
            GameObject prefab = Resources.Load<GameObject>("prefabs/uxml/" + el.Name);
            GameObject go = prefab != null ? Instantiate(prefab) : new GameObject();
            go.name = Uxml.GetAttr(el, "name", el.Name);
            go.transform.SetParent(parent);
            Uxml.Optional(el, "text", v =>
            {
                TMP_Text t = go.GetComponentInChildren<TMP_Text>();
                if (t != null)
                {
                    t.text = v;
                }
            });
            if (el.Name == "button")
            {
                Uxml.WithComponent<Button>(go, b => b.onClick.AddListener(() => ClickHandler(Uxml.GetAttr(el, "onclick", "nohandler"))));
            }
            foreach (UxmlCustomProcessor p in mProcessors)
            {
                p.ProcessElement(this, go, el);
            }
            foreach (XmlElement child in el.ChildNodes.OfType<XmlElement>())
            {
                BuildElement(child, go.transform);
            }
            foreach (UxmlCustomProcessor p in mProcessors)
            {
                p.PostProcessElement(this, go, el);
            }
        }
    }
}
