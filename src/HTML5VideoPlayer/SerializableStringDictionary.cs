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
            // Stops only at an end tag named after the runtime type. Elements without a name
            // attribute are skipped, and a missing value attribute stores null.
            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != GetType().Name))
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
