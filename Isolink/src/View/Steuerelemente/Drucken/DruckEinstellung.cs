namespace Isolink.View.Steuerelemente.Drucken;

/// <summary>
/// Einstellungen für den Ausdruck.
/// </summary>
internal class DruckEinstellung
{
    public DruckEinstellung() {
    }
}
