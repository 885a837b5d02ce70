/// <summary>
/// Holds Storage&lt;T&gt;, a class that wraps one public field of type T.
/// </summary>
public static class SerializableDictionary
{
    public class Storage<T>
    {
        public T data;
    }
}
