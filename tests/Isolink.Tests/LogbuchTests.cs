/*
 * Tests that LogCleaner keeps only the newest log files with a given prefix in a folder reached
 * through an environment variable, and that it does nothing when the folder is missing. The
 * Logbuch collection stops xUnit from running these tests in parallel with other tests that change
 * the static Fehler settings.
 */
using System;
using System.IO;
using System.Linq;
using Isolink.Projekt;
using Sollavex.Gemeinsam.Logbuch;
using Xunit;

namespace Isolink.Tests
{
    [Collection("Logbuch")]
    public class LogbuchTests
    {
        [Fact]
        public void ClearLogBehältNurDieNeuestenLogbücherImAufgelöstenPfad()
        {
            // Wie die Einstellung LogbuchPfad ("%USERPROFILE%\..."): der Pfad kommt mit einer Umgebungsvariable.
            var ordner = Path.Combine(Path.GetTempPath(), "Logbuch_" + Guid.NewGuid().ToString("N"));
            // The variable exists only in this process, so Fehler and LogCleaner are handed the
            // unexpanded "%LOGBUCH_TEST_ORDNER%" and must resolve it themselves.
            Environment.SetEnvironmentVariable("LOGBUCH_TEST_ORDNER", ordner);
            Fehler.IstLogbuchSpeichern = true;
            Fehler.LogbuchPfad = "%LOGBUCH_TEST_ORDNER%";
            foreach (var name in new[] { "Logbuch_A", "Logbuch_B", "Logbuch_C" })
            {
                Fehler.LogbuchDateiname = name;
                Fehler.Info("Eintrag " + name, false, true);
            }
            File.WriteAllText(Path.Combine(ordner, "Anderes.txt"), "");

            // Keeping 2 removes Logbuch_A, the oldest; Anderes.txt lacks the prefix and stays.
            LogCleaner.ClearLog(Fehler.LogbuchPfad, "Logbuch", 2);

            var übrig = Directory.GetFiles(ordner).Select(Path.GetFileName).OrderBy(n => n).ToArray();
            Assert.Equal(3, übrig.Length);
            Assert.Equal("Anderes.txt", übrig[0]);
            Assert.StartsWith("Logbuch_B_", übrig[1]);
            Assert.StartsWith("Logbuch_C_", übrig[2]);
            Directory.Delete(ordner, true);
        }

        [Fact]
        public void ClearLogOhneLogbuchordnerLöschtNichts()
        {
            var ordner = Path.Combine(Path.GetTempPath(), "Logbuch_" + Guid.NewGuid().ToString("N"));

            LogCleaner.ClearLog(ordner, "Logbuch", 0);

            Assert.False(Directory.Exists(ordner));
        }
    }
}
