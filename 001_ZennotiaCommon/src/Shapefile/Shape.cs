/*
 * Base for the Point, PolyLine and Polygon shapes, with a factory that returns one of them for its
 * ShapeType and null for any other type.
 */
using System;
using System.IO;

namespace Zennotia.Common.Shapefile
{
    public abstract class Shape
    {
        public abstract void Write(BinaryWriter writer);
        public abstract int GetContentLength();
        public abstract Box GetBoundingBox();
        public abstract ShapeType GetShapeType();
        public abstract Boolean AddPoint(double x, double y);

        public static Shape CreatShape(ShapeType type)
        {
            if (type == ShapeType.Point) return new Point();
            else if (type == ShapeType.PolyLine) return new PolyLine();
            else if (type == ShapeType.Polygon) return new Polygon();
            else return null;
        }
    }
}
