using System;
using System.Collections.Generic;

namespace TA2_Calculation
{
    /// <summary>
    /// Basis der Eingabeobjekte einer Position: meldet jede echte Änderung einer Eingabe, damit die
    /// Position neu rechnet. Ein Setter, der seinen aktuellen Wert erhält, meldet nichts.
    /// </summary>
    public abstract class Eingabe
    {
        public event EventHandler Geaendert;

        protected bool Setze<T>(ref T feld, T wert)
        {
            if (EqualityComparer<T>.Default.Equals(feld, wert))
            {
                return false;
            }
            feld = wert;
            MeldeAenderung();
            return true;
        }

        /// <summary>Für Kopien mit MemberwiseClone: die Kopie meldet an niemanden der Quelle.</summary>
        internal void LoeseEreignisse()
        {
            Geaendert = null;
        }

        protected void MeldeAenderung()
        {
            Geaendert?.Invoke(this, EventArgs.Empty);
        }
    }
}
