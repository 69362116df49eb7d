/*
 * A multi-part line shape: Parts holds lists of coordinate pairs, and its record is the type, the
 * bounding box, the part and point counts, each part's start index and then every point.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zennotia.Common.Shapefile
{
    public class PolyLine : Shape
    {
        public static ShapeType Type = ShapeType.PolyLine;

        private List<List<Pair>> parts;

        public List<List<Pair>> Parts { get { if (parts == null) { parts = new List<List<Pair>>(); } return parts; } set { parts = value; } }

        public PolyLine()
        {
        }

        /// <summary>
        /// Points go to the last part, and the first part is created on demand, so AddPoint alone
        /// only ever builds one part; more parts have to be added through Parts.
        /// </summary>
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
            // 4 type + 32 box + 4 part count + 4 point count = 44, plus 4 per part index and 16
            // per point; one part of 3 points is 44 + 4 + 48 = 96 bytes.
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
            // Start indexes are running point counts: parts of 3 and 2 points give 0 and 3.
            int offset = 0;
            foreach (List<Pair> part in Parts)
            {
                writer.Write(offset);
                offset += part.Count;
            }

            foreach (List<Pair> part in Parts)
            {
                foreach (Pair p in part)
                {
                    p.Write(writer);
                }
            }
        }

        public int GetNumPoints()
        {
            int numPoints = 0;
            foreach (List<Pair> part in Parts)
            {
                numPoints += part.Count;
            }
            return numPoints;
        }
    }


}
