namespace TA2
{
    /// <summary>
    /// Betongüte. Die Werte folgen der Reihenfolge des Auswahlfelds (0..n-1), denn die Oberfläche
    /// wandelt den Index der Auswahl direkt in diesen Typ.
    /// </summary>
    public enum Concrete
    {
        C2025,
        C2530,
        C3037,
        C3545,
        C4050,
        C4555,
        C5060
    }

    /// <summary>
    /// Betongüte einer Schicht; 0 = wie die Tragschicht, sonst dieselben Güten wie <see cref="Concrete"/>.
    /// </summary>
    public enum ConcreteSchichten
    {
        WieTragschicht = 0,
        C2025,
        C2530,
        C3037,
        C3545,
        C4050,
        C4555,
        C5060
    }

    public enum DaemmstoffArt
    {
        Glaswolle,
        Steinwolle,
        PolystyrolEPS,
        PolystyrolPS,
        PolystyrolXPS
    }

    /// <summary>
    /// Art der Ankerverteilung: Karo = Raster aus Abständen, NachReglement = Raster aus festgelegten
    /// Feldern, Ohne = Ankerpositionen von Hand (CAD), Neutral = gespeicherte Ankerpositionen.
    /// </summary>
    public enum RasterTyp
    {
        Neutral,
        Karo,
        NachReglement,
        Ohne
    }

    /// <summary>Bemessungsgrundlage (Zulassung).</summary>
    public enum TaRegulation
    {
        ZONG_15_132_Aerzen
    }

    /// <summary>Diagonalankertypen.</summary>
    public enum QueryAnkerTypes
    {
        d16
    }
}

namespace TA2.Thermisch
{
    /// <summary>Horizontalankertypen.</summary>
    public enum TDuebelChoices
    {
        d80
    }
}

namespace TA2_Calculation
{
    /// <summary>Zu welchen Schichten eine Öffnung gehört.</summary>
    public enum SchichtZuweisung
    {
        Tragschicht,
        Vorsatzschicht,
        TragUndVorsatzschicht,
        Variabel,
        Fest,
        KeineInnereSchichten,
        ÖffnungInSchicht1,
        ÖffnungInSchicht2,
        ÖffnungInAlleSchichten
    }

    /// <summary>Woher eine Änderung der Geometrie kommt.</summary>
    public enum CadQuelle
    {
        Cad,
        Programm
    }

    public enum Wandart
    {
        Sandwichwand,
        Elementwand
    }

    public enum Wandlagerung
    {
        Gestuetzt,
        Freihängend,
        FreiAuskragend
    }
}
