// Stand-in for the maker's settings library Sollavex.Einstellung: the XML-serializable dictionary of the project file
// (values keep their runtime type through an XmlSerializer per value) and namespaces the program only imports.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Sollavex.Einstellung.Programm.Allgemein
{
    /// <summary>
    /// Schreibt je Eintrag &lt;Eintrag Schluessel="…" Typ="Typname, Assembly"&gt;Wert&lt;/Eintrag&gt;;
    /// ein Eintrag ohne Typ ist null.
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        private const string Eintrag = "Eintrag";
        private const string Schlüssel = "Schluessel";
        private const string Typ = "Typ";

        public XmlSchema GetSchema() => null;

        public void WriteXml(XmlWriter schreiber)
        {
            foreach (var paar in this)
            {
                schreiber.WriteStartElement(Eintrag);
                schreiber.WriteAttributeString(Schlüssel, Convert.ToString(paar.Key, CultureInfo.InvariantCulture));
                if (paar.Value != null)
                {
                    var typ = paar.Value.GetType();
                    schreiber.WriteAttributeString(Typ, typ.FullName + ", " + typ.Assembly.GetName().Name);
                    new XmlSerializer(typ).Serialize(schreiber, paar.Value);
                }
                schreiber.WriteEndElement();
            }
        }

        public void ReadXml(XmlReader leser)
        {
            var istLeer = leser.IsEmptyElement;
            leser.ReadStartElement();
            if (istLeer) return;
            while (leser.MoveToContent() == XmlNodeType.Element)
            {
                var schlüssel = (TKey)Convert.ChangeType(leser.GetAttribute(Schlüssel), typeof(TKey), CultureInfo.InvariantCulture);
                var typ = leser.GetAttribute(Typ);
                object wert = null;
                if (typ == null || leser.IsEmptyElement)
                {
                    leser.Skip();
                }
                else
                {
                    leser.ReadStartElement();
                    wert = new XmlSerializer(Type.GetType(typ, true)).Deserialize(leser);
                    leser.MoveToContent();
                    leser.ReadEndElement();
                }
                this[schlüssel] = (TValue)wert;
            }
            leser.ReadEndElement();
        }
    }
}

namespace Sollavex.Einstellung.Laenderprofile
{
    internal static class NamensraumMarke { }
}

namespace Sollavex.Einstellung.Dateien.Medium
{
    internal static class NamensraumMarke { }
}

namespace Sollavex.Einstellung.Datentypen
{
    internal static class NamensraumMarke { }
}
