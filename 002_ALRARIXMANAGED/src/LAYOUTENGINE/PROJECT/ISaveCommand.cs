/*
 * Declares ISaveCommand as an ICommand subclass with no members of its own.
 */
using ALRARIX.MANAGED.COMMON;

namespace ALRARIX.MANAGED.LAYOUTENGINE.PROJECT
{
    public class ISaveCommand : ICommand
    {
    };
}
