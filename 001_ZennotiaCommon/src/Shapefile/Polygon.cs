/*
 * A multi-part area shape written like PolyLine, except that each part is closed on output by
 * repeating its first point after its last. Stored parts therefore hold open rings, while the
 * point count, the start indexes and the content length all include one extra point per part.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zennotia.Common.Shapefile
{
    public class Polygon : Shape
    {
        public static ShapeType Type = ShapeType.Polygon;

        private List<List<Pair>> parts;

        public List<List<Pair>> Parts { get { if (parts == null) { parts = new List<List<Pair>>(); } return parts; } set { parts = value; } }

        public Polygon()
        {
        }

        public override bool AddPoint(double x, double y)
        {
            List<Pair> currentPart;
            if (Parts.Count == 0)
            {
                currentPart = new List<Pair>();
                Parts.Add(currentPart);
            }
            else
            {
                currentPart = Parts[Parts.Count - 1];
            }
            currentPart.Add(new Pair(x, y));
            return true;
        }

        public override Box GetBoundingBox()
        {
            Box bBox = new Box();

            foreach (List<Pair> part in Parts)
            {
                foreach (Pair p in part)
                {
                    bBox.Union(p);
                }
            }

            return bBox;
        }
        public override int GetContentLength()
        {
            // A 3-point triangle counts as 4 points: 44 + 4 + 64 = 112 bytes.
            return 44 + 4 * Parts.Count + 16 * GetNumPoints();
        }

        public override ShapeType GetShapeType()
        {
            return Type;
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write((Int32)Type);
            Box bbox = GetBoundingBox();
            bbox.WriteXY(writer);
            writer.Write(Parts.Count);
            writer.Write(GetNumPoints());
            int offset = 0;
            foreach (List<Pair> part in Parts)
            {
                writer.Write(offset);
                // Each start index also skips the closing point: parts of 3 and 4 points start at
                // 0 and 4.
                offset += part.Count + 1;
            }

            foreach (List<Pair> part in Parts)
            {
                foreach (Pair p in part)
                {
                    p.Write(writer);
                }

                // Closes the ring; a part with no points throws here.
                part[0].Write(writer);
            }
        }

        public int GetNumPoints()
        {
            int numPoints = 0;
            foreach (List<Pair> part in Parts)
            {
                numPoints += part.Count + 1;
            }
            return numPoints;
        }
    }
}
