/*
 * Declares an empty Library class in the layout engine namespace.
 */
namespace ALRARIX.MANAGED.LAYOUTENGINE
{
    public class Library
    {
    };
}
