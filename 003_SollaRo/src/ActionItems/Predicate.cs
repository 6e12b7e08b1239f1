/*
 * Base for a yes-or-no condition read through the Result property.
 */
using System;

namespace SollaRo.ActionItems
{
    public abstract class Predicate
    {
        public abstract bool Result { get; }
    }
}
