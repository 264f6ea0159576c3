namespace SimpleFramework.Media.Effects
{
    /// <summary>
    /// A platform bitmap effect, such as a drop shadow.
    /// </summary>
    public abstract class SEffect
    {
    }
}
