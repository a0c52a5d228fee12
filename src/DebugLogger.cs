/*
 * Mirrors Unity log messages into an on-screen text that survives scene loads. It subscribes while
 * enabled and appends each message on its own line. Errors and exceptions are colored red and
 * warnings yellow with rich text tags, and the text is trimmed to the newest 10000 characters.
 */
using System;
using TMPro;
using UnityEngine;

public class DebugLogger : MonoBehaviour
{
    public TextMeshProUGUI logText;
    public GameObject ScrollObject;
    private void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
        
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    private string logMessages = "";

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Coloring messages depending on the type
        string coloredLog = logString;

        switch (type)
        {
            case LogType.Error:
            case LogType.Exception:
                coloredLog = "<color=red>" + logString + "</color>";
                break;
            case LogType.Warning:
                coloredLog = "<color=yellow>" + logString + "</color>";
                break;
        }

        logMessages += coloredLog + "\n";

        // Limiting the number of messages so that the text does not get too long
        if (logMessages.Length > 10000)
        {
            // Keeps the tail: at 10050 characters, the first 50 are dropped.
            logMessages = logMessages.Substring(logMessages.Length - 10000);
        }

        logText.text = logMessages;
    }
    public void ButtonDebugToggle()
    {
        // Shows or hides the log panel on each press.
        ScrollObject.SetActive(!ScrollObject.activeSelf);
    }
}
