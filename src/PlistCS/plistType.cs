/*
 * Lists the property list formats: Auto, Binary and Xml.
 */
using System.Xml;
using System.Xml.XPath;

namespace PlistCS
{
    public enum plistType { Auto, Binary, Xml }
}
