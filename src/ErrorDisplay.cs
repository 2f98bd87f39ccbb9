/*
 * Captures Unity log messages through a log callback and shows them in an on-screen IMGUI panel
 * that survives scene loads. HandleLog sorts each message into an error list or a general list.
 * OnGUI draws two buttons that toggle which lists are shown and a copy button that puts the shown
 * text on the clipboard. The lists themselves are drawn in a scroll view only while the public Log
 * flag is set; the buttons appear regardless.
 */
using UnityEngine;
using System.Collections;

public class ErrorDisplay : MonoBehaviour
{
    private bool m_bShowInfo = true;
    private bool m_bShowError = true;
    /// <summary>
    /// Every message type other than Error lands here, each with a trailing newline, in arrival
    /// order; entries are kept for the life of the component.
    /// </summary>
    private ArrayList m_logs = new ArrayList();  
    private ArrayList m_errors = new ArrayList();
    /// <summary>
    /// Gates only the scrolling list in OnGUI; the buttons and copying still work while it is
    /// false.
    /// </summary>
    public bool Log = false;
    private GUIStyle _style1;
    private GUIStyle _style2;
    void Awake()
    {
        // Keeps the object, and so the collected logs, across scene changes.
        DontDestroyOnLoad(gameObject);

        _style1 = new GUIStyle();
        _style1.fontSize = 40;
        _style1.normal.textColor = new Color(255 , 255 , 255);

        _style2 = new GUIStyle();
        _style2.fontSize = 40;
        _style2.normal.textColor = new Color(255 , 0 , 0);
    }
    /// <summary>
    /// Fed back into BeginScrollView each frame so the view keeps its place.
    /// </summary>
    Vector2 m_scroll = Vector2.zero;


    internal void OnEnable()
    {
        Application.RegisterLogCallback(new Application.LogCallback(HandleLog));
    }

    internal void OnDisable()
    {
        // Passing null removes the handler, so nothing is collected while the component is
        // disabled.
        Application.RegisterLogCallback(null);
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Only LogType.Error goes to the error list; exceptions, asserts and warnings go to the
        // general list, and the stack trace is dropped.
        if (type == LogType.Error)
        {
            m_errors.Add(logString + "\n");
        }
        else
        {
            m_logs.Add(logString + "\n");
        }
    }

    internal void OnGUI()
    {
        if (GUI.Button(new Rect(200, 0, 200, 100), "信息"))
        {
            m_bShowInfo = !m_bShowInfo;
        }

        if (GUI.Button(new Rect(450, 0, 200, 100), "错误"))
        {
            m_bShowError = !m_bShowError;
        }

        if (GUI.Button(new Rect(450, 120, 200, 100), "拷贝"))
        {
            // The copied text follows the current toggles, general entries before errors; with
            // both toggles off an empty string is copied.
            string str = "";
            if (m_bShowInfo)
            {
                foreach (string info in m_logs)
                {
                    str += info;
                }
            }
            if (m_bShowError)
            {
                foreach (string info in m_errors)
                {
                    str += info;
                }
            }
            TextEditor te = new TextEditor();
            te.content = new GUIContent(str);
            te.OnFocus();
            te.Copy();
        }


        if (!Log)
            return;
        m_scroll = GUILayout.BeginScrollView(m_scroll);
        if (m_bShowInfo)
        {
            foreach (string info in m_logs)
            {
                GUILayout.Label(info, _style1);
            }
        }
        if (m_bShowError)
        {
            foreach (string info in m_errors)
            {
                GUILayout.Label(info, _style2);
            }
        }
        GUILayout.EndScrollView();
    }
}
