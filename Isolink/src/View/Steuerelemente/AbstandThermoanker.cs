/*
 * Plain record pairing an anchor spacing direction with millimetres.
 */
namespace Isolink.View.Steuerelemente
{
	public class AbstandThermoanker
	{
		public string AbstandRichtung { get; set; }
		public double AbstandMillimeter { get; set; }
	}
}
