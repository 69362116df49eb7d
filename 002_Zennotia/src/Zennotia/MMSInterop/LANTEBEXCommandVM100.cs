namespace Zennotia.MMSInterop
{
    /// <summary>
    /// Commands of the VM-100: only those of the base.
    /// </summary>
    public class LANTEBEXCommandVM100 : LantebexInterface
    {
    }
}
