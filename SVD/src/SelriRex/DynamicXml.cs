namespace SelriRex
{
    using System.Dynamic;
    using System.Xml.Linq;

    /// <summary>
    /// An XML document read as a dynamic object: its members are the root element's attributes
    /// and child elements. A child with no children of its own reads as its text, one with
    /// children as another DynamicXml.
    /// </summary>
    public class DynamicXml : DynamicObject
    {
        private readonly XElement element;

        private DynamicXml(XElement element)
        {
            this.element = element;
        }

        public static dynamic Parse(string xml)
        {
            return new DynamicXml(XDocument.Parse(xml).Root);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            XAttribute attribute = element.Attribute(binder.Name);
            XElement child = element.Element(binder.Name);
            if (attribute != null)
                result = attribute.Value;
            else if (child != null && child.HasElements)
                result = new DynamicXml(child);
            else if (child != null)
                result = child.Value;
            else
                result = null;
            return result != null;
        }
    }
}
