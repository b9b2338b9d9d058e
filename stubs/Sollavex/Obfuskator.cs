// Stand-in for the obfuscator's string table SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N. It decodes nothing: every id gives
// an empty string, no text is recovered.
namespace SG9KiyIbtdgGDf12qr
{
    public static class z2jc63fLkugS1X8Q9N
    {
        public static string tE1kD1vbB(int id) => string.Empty;
    }
}
