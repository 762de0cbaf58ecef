using UnityEngine;

/// <summary>
/// OK/Cancel dialog of the login scene (GameMenuUI.question, the log-out confirmation). Its buttons hide it
/// and send okFunctionName / cancelFunctionName to target, as set in the scene.
/// </summary>
public class QuestionDialog : MonoBehaviour
{
    public GameObject target;
    public string okFunctionName = "OkClick";
    public string cancelFunctionName = "CancelClick";
    public string text;

    public void Show()
    {
        NGUITools.SetActive(gameObject, true);
        UILabel[] labels = GetComponentsInChildren<UILabel>();
        for (int i = 0; i < labels.Length; i++)
        {
            if (labels[i].name == "text")
            {
                labels[i].text = text;
            }
        }
    }

    void OnOkClick()
    {
        NGUITools.SetActive(gameObject, false);
        target.SendMessage(okFunctionName);
    }

    void OnCancelClick()
    {
        NGUITools.SetActive(gameObject, false);
        target.SendMessage(cancelFunctionName);
    }
}
