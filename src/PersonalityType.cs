/// <summary>An opponent's personality; the menus name the type in type aliases only.</summary>
public enum PersonalityType
{
}
