/*
 * Lists three text case modes: unchanged, lower and upper.
 */
namespace Paris.Menu
{
    public enum TextCase
    {
        Normal,
        Lowercase,
        Uppercase
    }
}
