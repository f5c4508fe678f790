/// <summary>
/// implemented IArrayElement will also affect array element
/// </summary>
public interface IArrayElementAttribute
{
    
}
