/// <summary>
/// Holder type of a BubbleManager field; the bubble shooter uses none of its members.
/// </summary>
public class Propsscript
{
}
