namespace TsPvtDevExCSharp46x86
{
    /// <summary>
    /// Empty class with no members; nothing in the program refers to it.
    /// </summary>
    class Class1
    {
    }
}
