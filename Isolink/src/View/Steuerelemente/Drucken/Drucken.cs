namespace Isolink.View.Steuerelemente.Drucken
{
#pragma warning disable IDE1006 // Benennungsstile
    /// <summary>
    /// Gibt die Methode des Ausdruckens an.
    /// </summary>
    public enum DruckDokumentArt
    {
        /// <summary>
        /// Statik wird ausgedruckt.
        /// </summary>
        Statik = 0,

        /// <summary>
        /// Stückliste wird ausgedruckt.
        /// </summary>
        Stueckliste = 1,

        /// <summary>
        /// Pläne werden ausgedruckt.
        /// </summary>
        Plaene = 2,
    }

    /// <summary>
    /// Gibt die Art der zu druckenden Positionen an.
    /// </summary>
    public enum DruckPositionenArt
    {
        /// <summary>
        /// Nur die Position, welche sich im aktuellen Fenster und der aktuellen Zeile befindet wird ausgedruckt.
        /// </summary>
        AktuellePosition = 0,

        /// <summary>
        /// Alle Positionen in der Übersicht werden ausgedruckt.
        /// </summary>
        AllePosition = 1,

        /// <summary>
        /// Nur die Positionen, welche selektiert sind, werden ausgedruckt.
        /// </summary>
        NurSelektiertePositionen = 2,
    }

    /// <summary>
    /// Gibt die Sprache für den Ausdruck an.
    /// </summary>
    public enum SpracheAusdruck
    {
        /// <summary>
        /// Die Ausdrucke werden auf Deutsch gedruckt.
        /// </summary>
        Deutschland = 0,

        /// <summary>
        /// Die Ausdrucke werden auf Englisch gedruckt.
        /// </summary>
        Großbritannien = 1,
    }
}
