namespace Zennotia.WelbeNo
{
    /// <summary>
    /// Lets a control or dialog call back into the form that hosts it.
    /// </summary>
    public delegate void ParentCallback();
}
