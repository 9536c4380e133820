/*
 * Lets a dictionary take part in XmlSerializer output, which a plain Dictionary cannot. WriteXml
 * emits only the pairs, and the serializer wraps them in the property's own element. ReadXml must
 * start on that wrapper and leave the reader just past its end tag. Keys and values each go
 * through an XmlSerializer, so both types must be ones it can handle.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace AbCommons.Collections
{
    /// <summary>
    ///     A Dictionary that XmlSerializer writes as item elements of key and value and reads back
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        private const string ItemElement = "item";
        private const string KeyElement = "key";
        private const string ValueElement = "value";
        /// <summary>
        /// These are static, so one serializer per closed generic type is built once and shared by
        /// all instances.
        /// </summary>
        private static readonly XmlSerializer KeySerializer = new XmlSerializer(typeof(TKey));
        private static readonly XmlSerializer ValueSerializer = new XmlSerializer(typeof(TValue));

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // This is read before ReadStartElement moves past the element. A self-closing wrapper
            // has no end tag, so the method returns early instead of calling ReadEndElement.
            var isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                return;
            }
            // MoveToContent skips whitespace. The loop ends at the wrapper's end tag. Each pass
            // must meet item, then key, then value, or ReadStartElement throws.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                reader.ReadStartElement(ItemElement);
                reader.ReadStartElement(KeyElement);
                var key = (TKey) KeySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement(ValueElement);
                var value = (TValue) ValueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                // Add throws on a duplicate key, so XML that repeats a key fails to load.
                Add(key, value);
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var pair in this)
            {
                writer.WriteStartElement(ItemElement);
                writer.WriteStartElement(KeyElement);
                KeySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();
                writer.WriteStartElement(ValueElement);
                ValueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
