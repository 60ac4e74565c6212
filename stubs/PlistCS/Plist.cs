// Stand-in for the outside PlistCS reader, which no package registry serves: readPlist hands on
// to the plist-cil package and gives back the plain .NET values that HTML5Object reads.
using System.Collections.Generic;
using Claunia.PropertyList;

namespace PlistCS
{
    public static class Plist
    {
        /// <summary>
        /// Dictionaries become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, and
        /// numbers int, double or bool.
        /// </summary>
        public static object readPlist(string path)
        {
            return toObject(PropertyListParser.Parse(path));
        }

        private static object toObject(NSObject node)
        {
            NSDictionary dict = node as NSDictionary;
            if (dict != null)
            {
                Dictionary<string, object> result = new Dictionary<string, object>();
                foreach (KeyValuePair<string, NSObject> pair in dict)
                    result.Add(pair.Key, toObject(pair.Value));
                return result;
            }
            NSArray array = node as NSArray;
            if (array != null)
            {
                List<object> result = new List<object>();
                foreach (NSObject item in array)
                    result.Add(toObject(item));
                return result;
            }
            NSNumber number = node as NSNumber;
            if (number != null)
            {
                if (number.isBoolean()) return number.ToBool();
                if (number.isInteger()) return number.ToInt();
                return number.ToDouble();
            }
            return node.ToObject();
        }
    }
}
