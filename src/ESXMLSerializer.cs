/*
 * Turns XML text into a T with XmlSerializer, reading through an XmlReader whose resolver is null
 * so no external resources are fetched. Any exception or null result is logged through
 * Debug.LogError and yields default(T), so callers check the result instead of catching.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class ESXMLSerializer {
	
	public static T Deserialize<T>(string data)
    {
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.XmlResolver = null;
            using (TextReader reader = new StringReader(data))
            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
            {
                T deserialized = (T)serializer.Deserialize(xmlReader);

                if(deserialized != null)
                    return deserialized;
                else
                {
                    Debug.LogError("Cannot Deserialize");
                    return default(T);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return default(T);
        }
    }
}
