/*
 * Abstract policy supplying a type code, a description and integer-to-string conversion.
 */
using ALRARIX.MANAGED;

using ALRARIX;

namespace ALRARIX.MANAGED.LAYOUTENGINE.NUMBERINGPOLICY
{
    public abstract class ICustomNumberingPolicy
    {
        /// <summary>
        /// Hides object.GetType(): through this class's type the call returns a uint, not a
        /// System.Type.
        /// </summary>
        abstract public uint GetType();
        abstract public string GetDescription();
        abstract public string GetIntegerAsString(uint value);
    };
}
