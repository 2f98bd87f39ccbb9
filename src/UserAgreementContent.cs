using UnityEngine;

/// <summary>
/// The user agreement's text, one UILabel child a line.
/// </summary>
public class UserAgreementContent : MonoBehaviour
{
    public void SplitText(string text)
    {
        string[] lines = (text ?? "").Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            UIFactory.AddLabel(gameObject, "Line" + i, lines[i].TrimEnd('\r'));
        }
    }
}
