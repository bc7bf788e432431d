/*
 * Contract for a radio button group with a settable position and size, buttons fetched by int and
 * one button event.
 */
using Castle.Units;

namespace Castle {

    public interface cuiRadioButtonGroupInterface {
        event Defines.OnRadioButtonEvent onButtonEvent;
        Vector2i Pos { get; set; }
        Vector2i Size { get; set; }

        cuiRadioButton getButton( int button );
    }
}
