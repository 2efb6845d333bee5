/*
 * Sums the stored sun counts for chapter 1, chapter 2 or both, as chosen by SunsShowMode, and
 * shows the sum once in Awake. In Total mode, 12 suns and 7 suns show 19.
 */
using UnityEngine;

public class TotalSunsView : MonoBehaviour
{
    public enum SunsMode
    {
        Total,
        Chapter1,
        Chapter2
    }

    public SunsMode SunsShowMode;
    public tk2dTextMesh CountText;

    private void Awake()
    {
        var count = 0;

        if (SunsShowMode == SunsMode.Total || SunsShowMode == SunsMode.Chapter1)
        {
            count += GameDbController.Instance.GetChapterSunsCount(1);
        }

        if (SunsShowMode == SunsMode.Total || SunsShowMode == SunsMode.Chapter2)
        {
            count += GameDbController.Instance.GetChapterSunsCount(2);
        }

        CountText.text = count.ToString();
        CountText.Commit();
    }
}
