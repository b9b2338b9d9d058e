/*
 * Holds the calculation core's version as a compile-time string constant.
 */
namespace OnlineLibrary
{
    public static class Constants
    {
        /// <summary>Version des Thermoanker-Berechnungskerns.</summary>
        public const string TAVersion = "2.0.0";
    }
}
