/*
 * Class : Pair
 *
 * Descriptions
 * A transport class that houses a number a pair (in 2D space)
 */

using System.IO;

namespace Zennotia.Common.Shapefile
{
    /// <summary>
    /// A 2D coordinate, written as two little-endian doubles.
    /// </summary>
    public class Pair
    {
        public double X;
        public double Y;

        public Pair()
        {
            X = 0;
            Y = 0;
        }

        public Pair(double x, double y)
        {
            X = x;
            Y = y;
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(X);
            writer.Write(Y);
        }
    }
}
