using Isolink.ViewModels;

namespace Isolink
{
    /// <summary>
    /// Names of the CAD drawings that the printed report captures; each is one of the CAD window names.
    /// </summary>
    public static class GlobaleConstanten
    {
        public static class Zeichnung
        {
            public const string cadGrundriss = CADViewModel.FensternameWand;
            public const string cadAnsicht = CADViewModel.FensternameWand;
            public const string cadDasAnsicht = CADViewModel.FensternameWand;
            public const string cadVorsatzschicht = CADViewModel.FensternameVorsatzschicht;
        }
    }
}
