namespace Delusion
{
    /// <summary>
    /// Default and Rotation are the two values this enum offers to whatever code switches between
    /// them.
    /// </summary>
    public enum Mode { Default, Rotation };
}
