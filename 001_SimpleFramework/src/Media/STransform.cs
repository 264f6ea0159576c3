namespace SimpleFramework.Media
{
    /// <summary>
    /// A platform transform; Value is its matrix at the time it is read.
    /// </summary>
    public abstract class STransform
    {
        public abstract Matrix Value { get; }

        public abstract SPoint Transform(SPoint point);
    }

    /// <summary>
    /// A translation whose X and Y may change after it is assigned.
    /// </summary>
    public abstract class STranslateTransform : STransform
    {
        public abstract double X { get; set; }

        public abstract double Y { get; set; }
    }

    /// <summary>
    /// Transforms applied in the order they were added.
    /// </summary>
    public abstract class STransformGroup : STransform
    {
        public abstract void AddChild(STransform transform);

        public abstract STransformGroup Clone();
    }
}
