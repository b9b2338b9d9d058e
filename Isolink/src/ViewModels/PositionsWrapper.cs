/*
 * Plain holder for a position's name, count and remark, filled by the constructor and settable
 * afterwards, with no behaviour of its own.
 */
namespace Isolink.ViewModels
{
    public class PositionsWrapper
    {
        public string Name { get; set; }
        public int Anzahl { get; set; }
        public string Bemerkung { get; set; }

        public PositionsWrapper(string name, int anzahl, string bemerkung)
        {
            Name = name;
            Anzahl = anzahl;
            Bemerkung = bemerkung;
        }
    }
}
