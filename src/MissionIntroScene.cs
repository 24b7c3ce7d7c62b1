/// <summary>One step of the paged mission briefing: which page, and which sub-page of it.</summary>
public class MissionIntroScene
{
    public int page;
    public int subpage;
}
