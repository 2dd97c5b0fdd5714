using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace WeldaLio.Services
{
    public static class XmlSerialization
    {
        /// <summary>
        /// Writes the object as UTF-8 XML.
        /// </summary>
        public static byte[] Serialize(XmlSerializer serializer, object value)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new XmlTextWriter(stream, new UTF8Encoding(false)))
                {
                    serializer.Serialize(writer, value);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads the object back; null when the bytes are missing or are not that object's XML.
        /// </summary>
        public static object Deserialize(XmlSerializer serializer, byte[] data)
        {
            if (data == null)
                return null;
            try
            {
                using (var stream = new MemoryStream(data))
                {
                    return serializer.Deserialize(stream);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            catch (XmlException)
            {
                return null;
            }
        }
    }
}
