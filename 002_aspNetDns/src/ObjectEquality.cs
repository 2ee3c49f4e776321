/// <summary>
/// Null-aware equality: two nulls are equal; otherwise the first object's Equals decides.
/// </summary>
internal class ObjectEquality
{
    public static bool AreEqual(object first, object second)
    {
        if (first == null)
        {
            return second == null;
        }

        return first.Equals(second);
    }
}
