using System.Collections.Generic;

/// <summary>
/// A chapter of the campaign, read with XmlSerializer from Resources "chapters/&lt;name&gt;":
/// &lt;ChapterInfo&gt;&lt;title/&gt;&lt;NormalLevels&gt;&lt;LevelInfo&gt;...&lt;/LevelInfo&gt;&lt;/NormalLevels&gt;&lt;HardLevels&gt;...&lt;/HardLevels&gt;&lt;/ChapterInfo&gt;.
/// </summary>
public class ChapterInfo
{
    public string title;
    public List<LevelInfo> NormalLevels = new List<LevelInfo>();
    public List<LevelInfo> HardLevels = new List<LevelInfo>();
}
