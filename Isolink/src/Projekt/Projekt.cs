/*
 * Projekt is the root record of a saved project and holds the list of wall positions. Version and
 * Nutzer are written as XML attributes and ProjektGUID as an element, and Validiere accepts a
 * project only when it carries a version string.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Sollavex.Gemeinsam.Basis.Einstellung;
using Sollavex.Gemeinsam.WPF;
using Isolink.Properties;
using TA2_Calculation;
using LocalizationResourceManager = WPFLocalizeExtension.Engine.LocalizationResourceManager;


namespace Isolink.Projekt
{
    public class Projekt : Basis
    {
        #region Felder und Properties

        public List<Position> PositionsListe { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public string Nutzer { get; set; }

        [XmlElement]
        public string ProjektGUID { get; set; }

        #endregion


        #region Methoden

        public override bool Validiere()
        {
            // An empty or null Version makes the project invalid, whatever else it contains.
            return (!string.IsNullOrEmpty(Version));
        }

        public override string ToString()
        {
            return string.Format("ID: {0} Name: {1}", ID, Name);
        }

        #endregion

        #region Konstruktoren

        public Projekt()
        {
            PositionsListe = new List<Position>();
        }

        #endregion
    }
}
