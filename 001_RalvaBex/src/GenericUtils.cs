/// <summary>
/// Generic helpers that exchange two variables by reference and copy array elements at listed
/// indices into a new array.
/// </summary>
public static class GenericUtils
{
    public static void Swap<T>(ref T lhs, ref T rhs)
    {
        T tmp = lhs;
        lhs = rhs;
        rhs = tmp;
    }

    public static T[] Subset<T>(T[] source, System.Collections.Generic.List<int> subset)
    {
        // An empty source comes back as the same array, even when subset lists indices.
        if (source.Length == 0)
        {
            return source;
        }

        T[] result = new T[subset.Count];
        for (int i = 0; i < subset.Count; i++)
        {
            result[i] = source[subset[i]];
        }

        return result;
    }
}
