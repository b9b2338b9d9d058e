/*
 * Reads each public static string property of the Resources class through reflection and fails if
 * any of them returns null.
 */
using System.Linq;
using System.Reflection;
using Xunit;

namespace Isolink.Tests
{
    public class RessourcenTests
    {
        [Fact]
        public void JederTextDerRessourcenIstVorhanden()
        {
            var fehlend = typeof(Isolink.Properties.Resources)
                .GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string) && p.GetValue(null) == null)
                .Select(p => p.Name)
                .ToList();

            // Asserting on the list of names, rather than a count, makes a failure show which
            // resource texts are missing.
            Assert.Empty(fehlend);
        }
    }
}
