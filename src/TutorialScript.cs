using System;
using System.Linq;

/// <summary>
/// A tutorial's text (Resources "tutorial/<n>"): its non-empty lines.
/// </summary>
public class TutorialScript
{
    public string[] lines;

    public static TutorialScript Parse(string text)
    {
        return new TutorialScript {
            lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray()
        };
    }
}
