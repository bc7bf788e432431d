/*
 * Contract for writing a layout, given the window data of its top window.
 */
namespace Castle
{
    public interface cuiLayoutWriter
    {
        void write( cuiWindowDataType topWindow );
    }
}
