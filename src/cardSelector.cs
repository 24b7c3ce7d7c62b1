/// <summary>
/// Any method that takes one GameCard and returns a bool fits this delegate.
/// </summary>
public delegate bool cardSelector(GameCard gc);
