namespace SimpleFramework.Media
{
    /// <summary>
    /// Direction in which an arc is drawn from its start point to its end point.
    /// </summary>
    public enum SSweepDirection
    {
        Counterclockwise,
        Clockwise
    }

    /// <summary>
    /// Coordinate system of a gradient brush's points: absolute units or fractions of the filled
    /// shape's bounding box.
    /// </summary>
    public enum SBrushMappingMode
    {
        Absolute,
        RelativeToBoundingBox
    }

    /// <summary>
    /// How a gradient fills the area outside its start and end points.
    /// </summary>
    public enum SGradientSpreadMethod
    {
        Pad,
        Reflect,
        Repeat
    }

    /// <summary>
    /// How text that does not fit its width is cut off.
    /// </summary>
    public enum SimpleTextTrimming
    {
        None,
        CharacterEllipsis,
        WordEllipsis
    }
}
