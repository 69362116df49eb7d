/*
 * Class : Box
 *
 * Description
 *  A box representing a minimum bounding box for shapefiles (specifically
 *  the polygons and polylines).
 */

using System;
using System.IO;
using System.Collections.Generic;

namespace Zennotia.Common.Shapefile
{
    public class Box
    {
        public double XMin;
        public double XMax;
        public double YMin;
        public double YMax;

        /// <summary>
        /// Starts inverted, with the minimums at Double.MaxValue and the maximums at
        /// Double.MinValue (the most negative double), so the first Union takes the other values
        /// outright; a box that nothing was united into keeps these extremes.
        /// </summary>
        public Box()
        {
            XMin = Double.MaxValue;
            YMin = Double.MaxValue;
            XMax = Double.MinValue;
            YMax = Double.MinValue;
        }

        /// <summary>
        /// Arguments come maximum first on each axis: xmax, xmin, ymax, ymin.
        /// </summary>
        public Box(double xmax, double xmin, double ymax, double ymin)
        {
            XMax = xmax;
            XMin = xmin;
            YMax = ymax;
            YMin = ymin;
        }

        /// <summary>
        /// A zero-area box at the single point p.
        /// </summary>
        public Box(Pair p)
        {
            XMax = p.X;
            XMin = p.X;
            YMax = p.Y;
            YMin = p.Y;
        }

        public Box(Box other)
        {
            XMax = other.XMax;
            XMin = other.XMin;
            YMax = other.YMax;
            YMin = other.YMin;
        }

        /// <summary>Unions this bounding box with another to get the actual 
        /// bounding box of both objects.</summary>
        public void Union(Box other)
        {
			
            // Each bound only widens, for example {XMin 0, XMax 2, YMin 0, YMax 1} united with
            // {XMin 1, XMax 5, YMin -1, YMax 1} becomes {XMin 0, XMax 5, YMin -1, YMax 1}.
            XMax = Math.Max(this.XMax, other.XMax);
            YMax = Math.Max(this.YMax, other.YMax);
            XMin = Math.Min(this.XMin, other.XMin);
            YMin = Math.Min(this.YMin, other.YMin);
        }

        /// <summary>Unions a along with a coordinate pair.</summary>
        public void Union(Pair p)
        {
            XMax = Math.Max(this.XMax, p.X);
            YMax = Math.Max(this.YMax, p.Y);
            XMin = Math.Min(this.XMin, p.X);
            YMin = Math.Min(this.YMin, p.Y);
        }

        /// <summary>
        /// An empty list returns the inverted box from the default constructor.
        /// </summary>
        public static Box ComputeBound(List<Pair> points)
        {
            Box box = new Box();
            foreach (Pair p in points)
                box.Union(p);

            return box;
        }

        /// <summary>
        /// Each shape's own bounding box is merged in; an empty list again gives the inverted
        /// starting box.
        /// </summary>
        public static Box ComputeBound(List<Shape> shapes)
        {
            Box box = new Box();
            foreach (Shape s in shapes)
            {
                box.Union(s.GetBoundingBox());
            }

            return box;
        }

        /// <summary>
        /// Writes 32 bytes, XMin, YMin, XMax, YMax as doubles, the order used in the SHP and SHX
        /// headers and in PolyLine and Polygon records.
        /// </summary>
        public void WriteXY(BinaryWriter writer)
        {
            writer.Write(XMin);
            writer.Write(YMin);
            writer.Write(XMax);
            writer.Write(YMax);
        }
    }
}
