/*
 * Wraps an existing IGrouping so that two wrappers count as equal when their keys are equal. Key
 * and enumeration are passed straight through to the wrapped grouping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Birthday
{
    public class GroupingLayer<TKey, TElement> : IGrouping<TKey, TElement>, IEnumerable<TElement>, IEnumerable
    {
        private readonly IGrouping<TKey, TElement> grouping;

        public GroupingLayer(IGrouping<TKey, TElement> unit)
        {
            grouping = unit;
        }

        // 相同Key判別要Override GetHashCode() 與 Equals()
        public override bool Equals(object obj)
        {
            // A null argument, or one that is not a wrapper of the same type arguments, fails the
            // cast and gives false. Two wrappers over different groupings with equal keys are
            // equal.
            GroupingLayer<TKey, TElement> name = obj as GroupingLayer<TKey, TElement>;
            if (name != null)
            { return Key.Equals(name.Key); }
            return false;
        }
        public override int GetHashCode()
        {
            // Hashing the key alone keeps hash codes consistent with Equals, so hash-based lookups
            // treat same-key wrappers as one.
            return Key.GetHashCode();
        }
        #region IGrouping<TKey,TElement> 成員
        public TKey Key
        {
            get { return grouping.Key; }
        }
        #endregion

        #region IEnumerable<TElement> 成員
        public IEnumerator<TElement> GetEnumerator()
        {
            return grouping.GetEnumerator();
        }
        #endregion

        #region IEnumerable 成員
        IEnumerator IEnumerable.GetEnumerator()
        {
            return grouping.GetEnumerator();
        }
        #endregion
    }
}
