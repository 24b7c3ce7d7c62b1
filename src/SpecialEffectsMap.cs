using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The card materials by name: the default one, the stealth copies' and the cosmetic (foil)
/// ones. Materials are blank placeholders named after their entry.
/// </summary>
public class SpecialEffectsMap : MonoBehaviour
{
    public Material DefaultMaterial = new Material() { name = "Default" };
    public Material StealthBaseMaterial = new Material() { name = "StealthBase" };
    public Material StealthShipMaterial = new Material() { name = "StealthShip" };
    public Material[] materials = new Material[0];

    public Material GetMaterial(string name)
    {
        return materials.FirstOrDefault(m => m.name == name);
    }

    public bool HasMaterial(string name)
    {
        return GetMaterial(name) != null;
    }

    public IEnumerable<string> GetAllMaterialStrings()
    {
        return materials.Select(m => m.name);
    }
}
