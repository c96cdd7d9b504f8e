// Stand-in for the SEO part of the IIS metabase behind seo.dll: source types, sources, bindings and
// their property bags as elements of MetaBase.xml beside this assembly. A new item is kept by its
// Save (or its parent's), Remove is kept at once; each EventManager.SourceTypes reads the file anew.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SEOLib;

namespace SEO
{
    /// <summary>
    /// MetaBase.xml, loaded once for the objects read through it.
    /// </summary>
    internal class Database
    {
        public static readonly string FilePath = Path.Combine(Path.GetDirectoryName(typeof(Database).Assembly.Location), "MetaBase.xml");

        public readonly XDocument Document = File.Exists(FilePath) ? XDocument.Load(FilePath) : new XDocument(new XElement("MetaBase"));

        public void Save()
        {
            Document.Save(FilePath);
        }
    }

    /// <summary>
    /// The child elements named m_Name of an element, by their ID.
    /// </summary>
    internal abstract class Collection<T> : IEnumerable
    {
        protected readonly Database m_Database;
        protected readonly XElement m_Parent;
        private readonly string m_Name;

        protected Collection(Database pDatabase, XElement pParent, string pName)
        {
            m_Database = pDatabase;
            m_Parent = pParent;
            m_Name = pName;
        }

        protected abstract T Wrap(XElement pElement);

        private XElement Find(object pId)
        {
            return m_Parent.Elements(m_Name).FirstOrDefault(e => string.Equals((string)e.Attribute("ID"), (string)pId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The item with the ID pvarDesired, null when there is none.
        /// </summary>
        public T Item(ref object pvarDesired)
        {
            XElement element = Find(pvarDesired);
            return element == null ? default(T) : Wrap(element);
        }

        /// <summary>
        /// The item with the ID pszId (a new GUID when empty), made when there is none yet.
        /// </summary>
        public T Add(string pszId)
        {
            XElement element = Find(pszId);
            if (element == null)
            {
                element = new XElement(m_Name, new XAttribute("ID", pszId.Length > 0 ? pszId : Guid.NewGuid().ToString("B").ToUpperInvariant()));
                m_Parent.Add(element);
            }
            return Wrap(element);
        }

        public void Remove(ref object pvarDesired)
        {
            XElement element = Find(pvarDesired);
            if (element != null)
            {
                element.Remove();
                m_Database.Save();
            }
        }

        public int Count
        {
            get { return m_Parent.Elements(m_Name).Count(); }
        }

        public IEnumerator GetEnumerator()
        {
            return m_Parent.Elements(m_Name).Select(Wrap).ToList().GetEnumerator();
        }
    }

    /// <summary>
    /// An element with an ID and a display name.
    /// </summary>
    internal class Item
    {
        protected readonly Database m_Database;
        protected readonly XElement m_Element;

        public Item(Database pDatabase, XElement pElement)
        {
            m_Database = pDatabase;
            m_Element = pElement;
        }

        public string ID
        {
            get { return (string)m_Element.Attribute("ID"); }
        }

        public string DisplayName
        {
            get { return (string)m_Element.Attribute("DisplayName") ?? ""; }
            set { m_Element.SetAttributeValue("DisplayName", value); }
        }

        /// <summary>
        /// The child element pName, made when there is none.
        /// </summary>
        protected XElement Child(string pName)
        {
            if (m_Element.Element(pName) == null)
            {
                m_Element.Add(new XElement(pName));
            }
            return m_Element.Element(pName);
        }

        public void Save()
        {
            m_Database.Save();
        }
    }

    /// <summary>
    /// A source type or source, whose display name is read and set by methods.
    /// </summary>
    internal class NamedItem : Item
    {
        public NamedItem(Database pDatabase, XElement pElement) : base(pDatabase, pElement) { }

        public string get_DisplayName()
        {
            return DisplayName;
        }

        public void let_DisplayName(string pstrDisplayName)
        {
            DisplayName = pstrDisplayName;
        }

        public void set_DisplayName(ref string pstrDisplayName)
        {
            DisplayName = pstrDisplayName;
        }
    }

    internal class SourceTypes : Collection<IEventSourceType>, IEventSourceTypes
    {
        public SourceTypes(Database pDatabase) : base(pDatabase, pDatabase.Document.Root, "SourceType") { }

        protected override IEventSourceType Wrap(XElement pElement)
        {
            return new SourceType(m_Database, pElement);
        }
    }

    internal class SourceType : NamedItem, IEventSourceType
    {
        public SourceType(Database pDatabase, XElement pElement) : base(pDatabase, pElement) { }

        public IEventTypes EventTypes
        {
            // This stub throws NotSupportedException, whereas SEO gives the collection of event
            // types registered for the source type.
            get { throw new NotSupportedException(); }
        }

        public IEventSources Sources
        {
            get { return new Sources(m_Database, m_Element); }
        }
    }

    internal class Sources : Collection<IEventSource>, IEventSources
    {
        public Sources(Database pDatabase, XElement pSourceType) : base(pDatabase, pSourceType, "Source") { }

        protected override IEventSource Wrap(XElement pElement)
        {
            return new Source(m_Database, pElement);
        }
    }

    internal class Source : NamedItem, IEventSource, CEventBindingManager
    {
        public Source(Database pDatabase, XElement pElement) : base(pDatabase, pElement) { }

        /// <summary>
        /// This stub keeps no binding manager moniker: getting or setting it throws, whereas SEO
        /// gives and stores it.
        /// </summary>
        public object get_BindingManagerMoniker()
        {
            throw new NotSupportedException();
        }

        public void let_BindingManagerMoniker(object ppUnkMoniker)
        {
            throw new NotSupportedException();
        }

        public void set_BindingManagerMoniker(ref object ppUnkMoniker)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The source itself keeps its bindings, by event type.
        /// </summary>
        public CEventBindingManager GetBindingManager()
        {
            return this;
        }

        public IEventBindings Bindings(string pszEventType)
        {
            XElement bindings = m_Element.Elements("Bindings").FirstOrDefault(e => string.Equals((string)e.Attribute("EventType"), pszEventType, StringComparison.OrdinalIgnoreCase));
            if (bindings == null)
            {
                bindings = new XElement("Bindings", new XAttribute("EventType", pszEventType));
                m_Element.Add(bindings);
            }
            return new Bindings(m_Database, bindings);
        }

        public IEventPropertyBag Properties
        {
            get { return new PropertyBag(Child("Properties")); }
        }
    }

    internal class Bindings : Collection<IEventBinding>, IEventBindings
    {
        public Bindings(Database pDatabase, XElement pBindings) : base(pDatabase, pBindings, "Binding") { }

        protected override IEventBinding Wrap(XElement pElement)
        {
            return new Binding(m_Database, pElement);
        }
    }

    internal class Binding : Item, IEventBinding
    {
        public Binding(Database pDatabase, XElement pElement) : base(pDatabase, pElement) { }

        public string SinkClass
        {
            get { return (string)m_Element.Attribute("SinkClass") ?? ""; }
            set { m_Element.SetAttributeValue("SinkClass", value); }
        }

        public bool Enabled
        {
            get { return (bool?)m_Element.Attribute("Enabled") ?? true; }
            set { m_Element.SetAttributeValue("Enabled", value); }
        }

        public IEventPropertyBag SourceProperties
        {
            get { return new PropertyBag(Child("SourceProperties")); }
        }
    }

    /// <summary>
    /// Named values, each kept with its type; enumerating gives the names.
    /// </summary>
    internal class PropertyBag : IEventPropertyBag
    {
        private readonly XElement m_Element;

        public PropertyBag(XElement pElement)
        {
            m_Element = pElement;
        }

        private XElement Find(object pName)
        {
            return m_Element.Elements("Property").FirstOrDefault(e => string.Equals((string)e.Attribute("Name"), (string)pName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The value named pvarPropDesired, null when there is none.
        /// </summary>
        public object Item(ref object pvarPropDesired)
        {
            XElement property = Find(pvarPropDesired);
            return property == null ? null : Convert.ChangeType(property.Value, Type.GetType((string)property.Attribute("Type")));
        }

        public string Name(int lPropIndex)
        {
            return (string)m_Element.Elements("Property").ElementAt(lPropIndex).Attribute("Name");
        }

        public void Add(string pszPropName, ref object pvarPropValue)
        {
            object name = pszPropName;
            Remove(ref name);
            // A value is kept as text together with its type's full name, so only types that
            // Convert.ChangeType can rebuild from a string come back; SEO's property bag holds any
            // variant, including objects.
            m_Element.Add(new XElement("Property", new XAttribute("Name", pszPropName), new XAttribute("Type", pvarPropValue.GetType().FullName), pvarPropValue));
        }

        public void Remove(ref object pvarPropDesired)
        {
            XElement property = Find(pvarPropDesired);
            if (property != null)
            {
                property.Remove();
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_Element.Elements("Property").Select(e => (string)e.Attribute("Name")).ToList().GetEnumerator();
        }
    }
}
