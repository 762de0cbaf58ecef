/*
 * Fills the child labels named text1 and text2 each time the dialog is enabled, so new texts set
 * while it is hidden appear on the next show. Either button goes through Close, which hides the
 * object first and sends the chosen name to target only when that name is neither null nor empty.
 */
using UnityEngine;

/// <summary>
/// Continue/close dialog (prefab Prefabs/UI/questionDialog2, or built by GameGUI.ShowQuestionDialog):
/// its buttons hide it and send continueFuncionName / closeFuncionName to target.
/// </summary>
public class QuestionDialog2 : MonoBehaviour
{
    public GameObject target;
    public string text1;
    public string text2;
    public string continueFuncionName;
    public string closeFuncionName;

    void OnEnable()
    {
        UILabel[] labels = GetComponentsInChildren<UILabel>();
        for (int i = 0; i < labels.Length; i++)
        {
            if (labels[i].name == "text1")
            {
                labels[i].text = text1;
            }
            else if (labels[i].name == "text2")
            {
                labels[i].text = text2;
            }
        }
    }

    void OnContinueClick()
    {
        Close(continueFuncionName);
    }

    void OnCloseClick()
    {
        Close(closeFuncionName);
    }

    void Close(string functionName)
    {
        NGUITools.SetActive(gameObject, false);
        // Hidden before the send, so a receiver that shows this dialog again gets a fresh OnEnable
        // and fresh label texts.
        if (!string.IsNullOrEmpty(functionName))
        {
            target.SendMessage(functionName);
        }
    }
}
