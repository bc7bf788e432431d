/*
 * Settings that a layout hands to cuiTemplatable objects through applyTemplate.
 */
namespace Castle {
    public class cuiLayoutTemplate {
    }
}
