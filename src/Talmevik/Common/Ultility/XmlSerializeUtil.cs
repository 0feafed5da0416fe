/*
 * Turns an object into an XML string with XmlSerializer, using the object's runtime type; a null
 * argument throws at GetType.
 */
using System.IO;
using System.Xml.Serialization;

namespace Talmevik.Common.Ultility
{
    public static class XmlSerializeUtil
    {
        public static string SerializeToString(object obj)
        {
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }
    }
}
