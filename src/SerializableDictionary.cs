/*
 * Lets a Dictionary subclass round-trip through XmlSerializer by writing each entry as an item
 * element holding a key element and a value element, each filled by a serializer for its own type.
 * WriteXml emits only the items, since XmlSerializer writes the enclosing root element itself,
 * while ReadXml consumes that root element including its end tag, so both must keep the same
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
 
/// <summary>
/// Serializable Dictionary for Unity that can also be read and written like a standard C#
/// IDictionary and as such supports linq expressions.
/// 
/// Usage:
/// <code>public class NameDictionary : SerializableDictionary&lt;string, string&gt; { }</code>
/// </summary>
/// <typeparam name="TKey">Key</typeparam>
/// <typeparam name="TValue">Value</typeparam>
[Serializable, XmlRoot("dictionary")]
public class SerializableDictionary<TKey, TValue>
 : Dictionary<TKey, TValue>, IXmlSerializable
{
    #region IXmlSerializable Members
 
    public System.Xml.Schema.XmlSchema GetSchema()
    {
        return null;
    }
 
	public void ReadXml(System.Xml.XmlReader reader)
	{
	    XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
	    XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
	
	    // An empty root element has no end tag, so the reader is moved past it and the method
	    // returns with nothing added.
	    bool wasEmpty = reader.IsEmptyElement;
	    reader.Read();
	
	    if (wasEmpty)
	        return;
	
	    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
	    {
	        reader.ReadStartElement("item");
	
	        reader.ReadStartElement("key");
	        TKey key = (TKey)keySerializer.Deserialize(reader);
	        reader.ReadEndElement();
	
	        reader.ReadStartElement("value");
	        TValue value = (TValue)valueSerializer.Deserialize(reader);
	        reader.ReadEndElement();
	
	        // Dictionary.Add throws on a key already present, so duplicate keys in the XML end the
	        // read with an exception.
	        this.Add(key, value);
	
	        reader.ReadEndElement();
	        // Skips whitespace between items so the loop condition sees either the next item or
	        // the root's end tag.
	        reader.MoveToContent();
	    }
	    reader.ReadEndElement();
	}
    public void WriteXml(System.Xml.XmlWriter writer)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
 
        foreach (TKey key in this.Keys)
        {
            writer.WriteStartElement("item");
 
            writer.WriteStartElement("key");
            keySerializer.Serialize(writer, key);
            writer.WriteEndElement();
 
            writer.WriteStartElement("value");
            TValue value = this[key];
            valueSerializer.Serialize(writer, value);
            writer.WriteEndElement();
 
            writer.WriteEndElement();
        }
    }
 
    #endregion
}
