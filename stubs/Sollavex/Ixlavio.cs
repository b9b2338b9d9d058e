// Stand-in for the maker's libraries Ixlavio.Common.Geometrie (the point value PunktS) and Ixlavio.Global.BlobSASClient
// (the blob upload; here it writes each blob as a file into the local folder %TEMP%\BlobSASClient, nothing is sent).
using System;
using System.IO;

namespace Ixlavio.Common.Geometrie
{
    /// <summary>Punkt mit Wertgleichheit: zwei PunktS mit gleichen Koordinaten sind gleich.</summary>
    public sealed class PunktS : IEquatable<PunktS>
    {
        public const double MaxValue = double.MaxValue;
        public const double MinValue = double.MinValue;
        /// <summary>Toleranz für Koordinatenvergleiche (mm).</summary>
        public const double Toleranz = 0.001;

        public PunktS(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public bool Equals(PunktS anderer) => anderer is not null && X == anderer.X && Y == anderer.Y && Z == anderer.Z;

        public override bool Equals(object obj) => Equals(obj as PunktS);

        public override int GetHashCode() => HashCode.Combine(X, Y, Z);
    }
}

namespace Ixlavio.Global.BlobSASClient
{
    public class SASClient
    {
        public SASClient(string speicherKonto, string sasToken, string containerName) { }

        public void UploadData(string blobName, byte[] daten)
        {
            var ordner = Path.Combine(Path.GetTempPath(), "BlobSASClient");
            Directory.CreateDirectory(ordner);
            File.WriteAllBytes(Path.Combine(ordner, blobName), daten);
        }
    }
}
