// Stand-in for the maker's older names Cadida.Gemeinsam.Allgemein.Liste and Cadida.Gemeinsam.WPF.Sprache.Lokalisation:
// the same helpers as under Sollavex.Gemeinsam, so they hand every call on to those.
namespace Cadida.Gemeinsam.Allgemein
{
    public static class Liste
    {
        public static string MacheNamenGültig(string name, System.Collections.Generic.List<string> vorhandeneNamen) =>
            Sollavex.Gemeinsam.Allgemein.Liste.MacheNamenGültig(name, vorhandeneNamen);
    }
}

namespace Cadida.Gemeinsam.WPF.Sprache
{
    public static class Lokalisation
    {
        public static string GebeLaenderspezifischenText(string schlüssel) =>
            Sollavex.Gemeinsam.WPF.Sprache.Lokalisation.GebeLaenderspezifischenText(schlüssel);
    }
}
