/*
 * Pairs a data bus key with an untyped value, with type checks so readers can test the boxed value
 * before casting.
 */
using System.Collections;

public class DataBusObject
{
    public DataBusObject()
    {
    }

    public DataBusObject(DataBusKey id, object value)
    {
        this.Id = id;
        this.Value = value;
    }

    public DataBusKey Id { get; set; }

    public object Value { get; set; }

    public bool IsInt()
    {
        return this.Value is int;
    }

    public bool IsFloat()
    {
        return this.Value is float;
    }

    public bool IsString()
    {
        return this.Value is string;
    }

    /// <summary>
    /// A string also counts here, since string implements IEnumerable.
    /// </summary>
    public bool IsIEnumerable()
    {
        return this.Value is IEnumerable;
    }
}
