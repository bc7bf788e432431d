/*
 * Keeps a single registry of operator prototypes and of the operator instances started from them.
 * get lazily builds the desktop subclass, whose constructor hooks mouse input. beginOperator takes
 * the first registered operator whose Title matches, has it create a fresh instance for the input
 * event, begins that instance and records it until closeAll ends it.
 */
using System.Collections.Generic;

namespace Castle.Operators
{
    public class ContextMenu
    {
        protected List<Operator> operatorList = new List<Operator>();
        protected List<Operator> activeOperatorList = new List<Operator>();

        static ContextMenu inst = null;
        public static ContextMenu get()
        {
            if (inst == null)
            {
                // Every static member goes through get, so whichever is called first creates the
                // instance.
                inst = new ContextMenu_Desktop();
            }
            return inst;
        }

        public static void addOperator(Operator oper)
        {
            get()._addOperator(oper);
        }

        public static void beginOperator(string title, cuiInputEvent input)
        {
            foreach (Operator op in get().operatorList)
            {
                if (op.Title == title)
                {
                    Operator o = op.create(input);
                    o.begin();
                    get().activeOperatorList.Add(o);
                    return;
                }
            }
        }

        protected virtual void _addOperator(Operator oper)
        {
            operatorList.Add(oper);
        }

        protected virtual void closeAll()
        {
            foreach (Operator op in activeOperatorList)
            {
                op.end();
            }

            activeOperatorList.Clear();
        }
    }
}
