/*
 * Validity check shared by dtFontInterface and dtTextInterface.
 */
namespace Castle {
    public interface dtAliasable {
        bool isValid();
    }
}
