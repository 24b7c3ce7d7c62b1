/*
 * Builds a uGUI list of quality levels by cloning a template row for each name and coloring the
 * current level. Clicks go through a yes/no dialog that applies the level, saves it and quits.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingsQualityScroller : MonoBehaviour
{
  public GameObject scrollerElement;
  public Transform elementsHolder;
  public Color baseColor;
  public Color selectedColor;
  public MessageBoxInputPopup applyQualityDialog;

  // Start is called before the first frame update
  void Start()
  {
    string[] names = QualitySettings.names;
    int curLevel = QualitySettings.GetQualityLevel();

    for (int i = 0; i < names.Length; i++)
    {
      GameObject row = Instantiate(scrollerElement);

      row.transform.SetParent(elementsHolder);

      TextMeshProUGUI txt = row.GetComponent<TextMeshProUGUI>();

      txt.color = (i == curLevel) ? selectedColor : baseColor;

      txt.text = names[i];

      Button rowBtn = row.GetComponent<Button>();
      AddClickEvent(rowBtn, i);
    }
    // Only the clones remain once the template is destroyed.
    Destroy(scrollerElement);
  }

  /// <summary>
  /// A separate method gives each listener its own copy of index. A lambda written inside the loop
  /// would capture the shared loop variable, and every row would see names.Length.
  /// </summary>
  private void AddClickEvent(Button b, int index)
  {
    b.onClick.AddListener(() => SetQualityLevel(index));
  }

  public void SetQualityLevel(int i)
  {
    // The handlers are replaced on each call, so Yes applies the most recently clicked level; No
    // only hides the dialog.
    applyQualityDialog.onNoClick = (o, e) =>
    {
      applyQualityDialog.gameObject.SetActive(false);
    };
    applyQualityDialog.onYesClick = (o, e) =>
    {
      SetQualityLevelDo(i);
    };
    applyQualityDialog.gameObject.SetActive(true);
  }

  private void SetQualityLevelDo(int i)
  {
    QualitySettings.SetQualityLevel(i, false);
    PlayerPrefs.SetInt("QualitySettings.QualityLevel", i);
    PlayerPrefs.Save();
    Application.Quit();
  }
}
