/*
 * Contract for a reader that yields a layout's top window as a cuiWindow and as window data.
 */
namespace Castle {
    public interface cuiLayoutReader {
        cuiWindow getTopWindow();

        cuiWindowDataType getTopWindowDataType();
    }
}
