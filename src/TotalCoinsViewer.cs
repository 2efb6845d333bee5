using UnityEngine;

/// <summary>
/// Shows the stored coin balance once, when the object wakes.
/// </summary>
public class TotalCoinsViewer : MonoBehaviour
{
    public tk2dTextMesh CountText;

    private void Awake()
    {
        CountText.text = GameDbController.Instance.GetMoney().ToString();
        CountText.Commit();
    }
}
