/*
 * A single-location shape whose record holds its type and its X and Y, 20 bytes in all.
 */
using System;
using System.IO;

namespace Zennotia.Common.Shapefile
{
    public class Point : Shape
    {
        public static ShapeType Type = ShapeType.Point;

        public Pair Location;

        public Point()
        {
        }

        public Point(double x, double y)
        {
            Location = new Pair(x, y);
        }


        public override Box GetBoundingBox()
        {
            return new Box(Location);
        }

        public override int GetContentLength()
        {
            // 4 bytes for the type plus two 8-byte doubles, matching Write.
            return 20;
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write((Int32)Type);
            writer.Write(Location.X);
            writer.Write(Location.Y);
        }

        public override ShapeType GetShapeType()
        {
            return Type;
        }

        public override bool AddPoint(double x, double y)
        {
            // Each call replaces the location, so only the last coordinate is kept.
            Location = new Pair(x, y);
            return true;
        }
    }
}
