/*
 * Holds a project's settings as an XML-serializable dictionary of named values under a "Projekt"
 * root element, on top of the shared settings base class. The constructor creates an empty
 * dictionary, so values can be added right away. Validation accepts every state, and the text form
 * shows the ID and the name.
 */
using Sollavex.Einstellung.Programm.Allgemein;
using System.Xml.Serialization;

namespace Isolink.Projekt
{
    [XmlRoot("Projekt", Namespace = "Isolink.Projekt", IsNullable = false)]
    public class EigenschaftenBasic : Sollavex.Gemeinsam.Basis.Einstellung.Basis
    {
        public EigenschaftenBasic()
        {
            this.Eigenschaften = new SerializableDictionary<string, object>();
        }

        #region properties
        private string[] eigenschaftenKeysArray;

        /// <summary>
        /// Internal, so XmlSerializer, which handles only public members, never writes or reads it.
        /// </summary>
        internal string[] EigenschaftenKeysArray
        {
            get { return this.eigenschaftenKeysArray; }
            set { this.eigenschaftenKeysArray = value; }
        }

        private SerializableDictionary<string, object> eigenschaften;

        /// <summary>
        /// With IsNullable set, a null dictionary is written as an element marked xsi:nil instead
        /// of being left out.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public SerializableDictionary<string, object>
            Eigenschaften { get => this.eigenschaften; set => this.eigenschaften = value; }
        #endregion properties

        #region methods

        public override bool Validiere()
        {
            return true;
        }

        /// <summary>
        /// For example, an ID of 3 and the name "Wand" give "ID=3, Name=Wand".
        /// </summary>
        public override string ToString()
        {
            return string.Format("ID={0}, Name={1}", this.ID, this.Name);
        }

        #endregion methods

    }
}
