using Cadida.CAD.EngineDWG.Elemente;

namespace TA2_Calculation.contracts
{
    /// <summary>Ein Bauteil, das im CAD als Umriss oder Block gezeichnet wird.</summary>
    public interface ICadidaCad
    {
        ObjektID ElemId { get; set; }
        Umriss Umrisspunkte { get; }
        Punkt Minxy { get; }
        Punkt Maxxy { get; }
        void Aktualisiere();
    }

    public interface IBenennbar
    {
        string Bezeichnung { get; }
    }
}
