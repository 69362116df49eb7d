namespace Zennotia.Common.Shapefile
{
    /// <summary>
    /// Shape type codes of the shapefile format.
    /// </summary>
    public enum ShapeType
    {
        Point = 1,
        PolyLine = 3,
        Polygon = 5
    }
}
