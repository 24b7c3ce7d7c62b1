/// <summary>
/// Plays with the unchanged ranking logic and its default ranking file.
/// </summary>
public class MediumAiBehavior : RankingAiBehavior
{
    public MediumAiBehavior()
    {
    }
}
