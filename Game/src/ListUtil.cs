/*
 * Compares two lists element by element using IEquatable equality. Two nulls count as equal, while
 * a single null or differing counts count as unequal.
 */
using System.Collections.Generic;

public static class ListUtil {
    public static bool ElementWiseEqual<T>(IList<T> lhs, IList<T> rhs) where T : System.IEquatable<T> {
        if (lhs == null && rhs == null) {
            return true;
        } else if (lhs == null || rhs == null) {
            return false;
        } else {
            if (lhs.Count != rhs.Count) {
                return false;
            }
            IEnumerator<T> iter1 = lhs.GetEnumerator();
            IEnumerator<T> iter2 = rhs.GetEnumerator();
            while (true) {
                bool hasNext1 = iter1.MoveNext();
                bool hasNext2 = iter2.MoveNext();
                // Counts already match, so for ordinary lists both enumerators finish on the same
                // step, and reaching the end means every pair compared equal.
                if (!hasNext1 && !hasNext2) {
                    break;
                }
                if (!iter1.Current.Equals(iter2.Current)) {
                    return false;
                }
            }
            return true;
        }
    }
}
