/// <summary>A card and how many of it.</summary>
public class CardQty
{
    public int qty;
    public string card;
}
