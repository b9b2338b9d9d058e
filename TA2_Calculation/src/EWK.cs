/*
 * Holds one load combination's partial factors and characteristic loads for a facing layer. Each
 * load or factor setter goes through Eingabe.Setze, which raises Geaendert only when the value
 * really changes, so a position subscribed to it recalculates. Kopie produces an independent copy
 * for copying a whole position and detaches its listeners.
 */
namespace TA2_Calculation
{
    /// <summary>
    /// Einwirkungskombination einer Vorsatzschicht. Lasten charakteristisch: Eigengewicht in kN/m³,
    /// Flächenlasten in kN/m², Auflast in kN/m, Temperaturdifferenzen in K.
    /// </summary>
    public class EWK : Eingabe
    {
        private double _gammaG = 1.35;
        private double _gammaQ = 1.5;
        private double _eigengewicht = 25;
        private double _gewichtBekleidung;
        private double _erddruck;
        private double _winddruck = 0.65;
        private double _windsog = 0.65;
        private double _frischbetondruck = 25;
        private double _temperaturdifferenz = 30;
        private double _temperaturdifferenzLinear;
        private double _auflast;
        private bool _auskragungBeruecksichtigen;

        /// <summary>
        /// A plain auto-property, so renaming a combination raises no Geaendert and causes no
        /// recalculation.
        /// </summary>
        public string Bezeichnung { get; set; } = "EWK";

        /// <summary>
        /// Setze compares with EqualityComparer&lt;double&gt;.Default, so setting the current value
        /// again, even NaN, raises nothing.
        /// </summary>
        public double GammaG { get => _gammaG; set => Setze(ref _gammaG, value); }
        public double GammaQ { get => _gammaQ; set => Setze(ref _gammaQ, value); }
        public double Eigengewicht { get => _eigengewicht; set => Setze(ref _eigengewicht, value); }
        public double GewichtBekleidung { get => _gewichtBekleidung; set => Setze(ref _gewichtBekleidung, value); }
        public double Erddruck { get => _erddruck; set => Setze(ref _erddruck, value); }
        public double Winddruck { get => _winddruck; set => Setze(ref _winddruck, value); }
        public double Windsog { get => _windsog; set => Setze(ref _windsog, value); }
        /// <summary>Nur bei Elementwänden (nicht Sandwich).</summary>
        public double Frischbetondruck { get => _frischbetondruck; set => Setze(ref _frischbetondruck, value); }
        public double Temperaturdifferenz { get => _temperaturdifferenz; set => Setze(ref _temperaturdifferenz, value); }
        public double TemperaturdifferenzLinear { get => _temperaturdifferenzLinear; set => Setze(ref _temperaturdifferenzLinear, value); }
        public double Auflast { get => _auflast; set => Setze(ref _auflast, value); }
        public bool AuskragungBeruecksichtigen { get => _auskragungBeruecksichtigen; set => Setze(ref _auskragungBeruecksichtigen, value); }

        #region Weitere Schlüssel der Projektdatei
        /// <summary>
        /// These keys are plain auto-properties without Setze, so changing them raises no Geaendert
        /// and triggers no recalculation.
        /// </summary>
        public double p { get; set; }
        public double MatEf { get; set; }
        public double QkEf { get; set; }
        public double MhgEigenEf { get; set; }
        public double VvkEf { get; set; }
        public double erhoehungZugkraefte { get; set; }
        public double Effektivitaetsbeiwerte { get; set; }
        public double iZuganker { get; set; }
        public double Az1 { get; set; }
        public double qSchD { get; set; }
        public double KDS { get; set; }
        #endregion

        internal EWK Kopie()
        {
            // Every field here is a value type or string, so the shallow clone shares no mutable
            // state, but it also copies the inherited Geaendert delegate.
            var kopie = (EWK)MemberwiseClone();
            // Without clearing it, edits to the copy would notify the source's subscribers and
            // make them recalculate.
            kopie.LoeseEreignisse();
            return kopie;
        }
    }
}
