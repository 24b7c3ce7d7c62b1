/// <summary>
/// Whether the board's animation queue is still playing.
/// </summary>
public class QualeniaAnimController
{
    public bool IsAnimating;
}
