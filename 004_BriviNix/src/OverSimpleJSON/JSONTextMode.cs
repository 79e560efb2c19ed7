/*
 * Selects between compact and indented JSON text layout.
 */
namespace OverSimpleJSON
{
    public enum JSONTextMode
    {
        Compact,
        Indent
    }
}
