/*
 * Init returns a new registry wrapper, which creates its native object.
 */
namespace ALRARIX.MANAGED.COREREGISTRY
{
    public class Library
    {
        static public ICoreRegistry Init()
        {
            return new ICoreRegistry();
        }
    }
}
