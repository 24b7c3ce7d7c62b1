using UnityEngine;

/// <summary>
/// The root of the board's uGUI panels (the game menu).
/// </summary>
public class BattleboardUIController : MonoBehaviour
{
    [System.Serializable]
    public class Panels
    {
        public GameMenuUI gameMenu;
    }

    private static BattleboardUIController mInstance;

    public Panels panels = new Panels();

    public static BattleboardUIController Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<BattleboardUIController>();
            }
            return mInstance;
        }
    }
}
