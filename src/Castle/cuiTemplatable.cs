/*
 * Contract for objects that take settings from a cuiLayoutTemplate.
 */
namespace Castle {
    public interface cuiTemplatable {
        void applyTemplate( cuiLayoutTemplate template );
    }
}
