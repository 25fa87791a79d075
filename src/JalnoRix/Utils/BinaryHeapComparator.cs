/*
 * Internal ordering contract on T: a less-than test plus a same-instance check on two values.
 */
namespace JalnoRix.Utils
{
    internal interface BinaryHeapComparator<T>
    {
        bool LesserThan(T a, T b);
        bool IsSameInstance(T a, T b);
    }
} // namespace JalnoRix.Utils
