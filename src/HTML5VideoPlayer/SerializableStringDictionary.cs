using System.Collections.Specialized;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace HTML5VideoPlayer
{
    public class SerializableStringDictionary : StringDictionary, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Stops at the end tag of the element it starts on, whatever its name; an empty
            // element has none. Elements without a name attribute are skipped, and a missing
            // value attribute stores null.
            bool isEmptyElement = reader.IsEmptyElement;
            int depth = reader.Depth;
            while (!isEmptyElement && reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.Depth != depth))
            {
                string key = reader["name"];
                if (key != null)
                {
                    string value = reader["value"];
                    // StringDictionary lowercases keys, so names differing only in case overwrite
                    // each other and come back lowercase.
                    this[key] = value;
                }
            }
            // Moves past the end tag, so the reader stands on what follows the element.
            reader.Read();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (object key in this.Keys)
            {
                writer.WriteStartElement("item");
                writer.WriteAttributeString("name", (string)key);
                writer.WriteAttributeString("value", this[(string)key]);
                writer.WriteEndElement();
            }
        }
    }
}
