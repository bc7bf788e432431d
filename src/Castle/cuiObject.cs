/*
 * Empty base type whose protected constructor lets only subclasses create instances.
 */
namespace Castle
{
	public class cuiObject
	{
        protected cuiObject() { }
	}
}
