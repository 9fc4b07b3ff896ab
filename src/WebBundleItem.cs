/// <summary>
/// Line item of a modifier bundle; Quantity is display text, not a number.
/// </summary>
public class WebBundleItem
{
    public string Name;
    public string Quantity; //X10, etc.
}
