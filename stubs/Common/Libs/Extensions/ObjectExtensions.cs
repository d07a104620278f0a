// Stand-in for Common.Libs.Extensions.ObjectExtensions: a deep copy that keeps the runtime types of what it copies.
using System.Collections;
using System.Text.Json;

namespace Common.Libs.Extensions;

public static class ObjectExtensions
{
    /// <summary>
    /// A deep copy: dictionaries, lists and arrays are copied element by element into new ones of the same type (so a
    /// Dictionary&lt;string, object&gt; holding a Dictionary&lt;string, string&gt; gets a new one of those); strings and
    /// values stay as they are; any other object is copied through JSON as its own type.
    /// </summary>
    public static T Clone<T>(this T value) => (T)Copy(value)!;

    private static object? Copy(object? value)
    {
        switch (value)
        {
            case null or string or ValueType:
                return value;
            case Array array:
                var arrayCopy = (Array)array.Clone();
                for (var i = 0; i < arrayCopy.Length; i++)
                    arrayCopy.SetValue(Copy(array.GetValue(i)), i);
                return arrayCopy;
            case IDictionary dictionary:
                var dictionaryCopy = (IDictionary)Activator.CreateInstance(value.GetType())!;
                foreach (DictionaryEntry entry in dictionary)
                    dictionaryCopy[entry.Key] = Copy(entry.Value);
                return dictionaryCopy;
            case IList list:
                var listCopy = (IList)Activator.CreateInstance(value.GetType())!;
                foreach (var item in list)
                    listCopy.Add(Copy(item));
                return listCopy;
            default:
                return JsonSerializer.Deserialize(JsonSerializer.SerializeToUtf8Bytes(value, value.GetType()), value.GetType());
        }
    }
}
