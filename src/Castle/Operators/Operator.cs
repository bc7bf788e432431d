/*
 * Contracts for input operators: valid tests an input event, create builds an operator for it, and
 * begin and end bracket its run. WindowOperator adds a target window to both.
 */
using Castle;
using UnityEngine;

namespace Castle.Operators {
    public interface Operator {
        bool valid( cuiInputEvent ev );
        Operator create ( cuiInputEvent ev );

        string Title { get; }
        void begin();
        void end();
    }

    public interface WindowOperator : Operator {
        bool valid( cuiInputEvent ev, cuiWindow window );
        WindowOperator create( cuiInputEvent ev, cuiWindow target );
    }
}
