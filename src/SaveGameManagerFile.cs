using System.IO;
using UnityEngine;

/// <summary>
/// A save file in the data folder: the start record, then one move a line.
/// </summary>
public class SaveGameManagerFile
{
    public string Name;

    public SaveGameManagerFile(string name)
    {
        Name = name;
    }

    public string Filename
    {
        get { return Path.Combine(Application.persistentDataPath, Name); }
    }

    public bool Exists
    {
        get { return File.Exists(Filename); }
    }
}
