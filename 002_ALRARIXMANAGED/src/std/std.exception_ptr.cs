/*
 * Describes an 8-byte native exception_ptr with no managed fields, so its contents change only
 * through Module1 helpers that copy or destroy it through pointers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size=8)]
    internal struct exception_ptr
    {
        [SpecialName]
        unsafe public static void _op_Assign(exception_ptr* target, exception_ptr* source)
        {
            Module1.__ExceptionPtrCopy(target, source);
        }

        [SpecialName]
        unsafe public static void _op_Destruct(exception_ptr* pointer)
        {
            Module1.__ExceptionPtrDestroy(pointer);
        }
    };
}
