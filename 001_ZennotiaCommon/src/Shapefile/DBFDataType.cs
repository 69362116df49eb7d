namespace Zennotia.Common.Shapefile
{
    /// <summary>
    /// dBASE field types; ShortDescription is the type letter written into a field descriptor.
    /// </summary>
    public enum DBFDataType
    {
        [Description(ShortDescription = "C", LongDescription = "Character")]
        String,

        [Description(ShortDescription = "N", LongDescription = "Number")]
        Number,

        [Description(ShortDescription = "L", LongDescription = "Logical")]
        Boolean,

        [Description(ShortDescription = "D", LongDescription = "Date")]
        Date
    }
}
