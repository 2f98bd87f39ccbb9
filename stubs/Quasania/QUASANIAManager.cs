// Stand-in for the publisher's account sign-in SDK (QUASANIAManager), whose screens and requests
// are not here: a login or register completes at once for the phone's guest account (a register
// binds it) and calls loginCallback when one is set.
using System;
using System.IO;
using UnityEngine;

public class QUASANIAManager : MonoBehaviour
{
    public QUASANIAUser user = new QUASANIAUser();

    public Action<bool, string> loginCallback;

    void Complete(string what)
    {
        if (string.IsNullOrEmpty(user.id)) user.id = "guest-" + SystemInfo.deviceUniqueIdentifier;
        Debug.Log("[QUASANIA] " + what + " done for " + user.id);
        if (loginCallback != null) loginCallback(true, user.id);
    }

    public void OpenLogin(bool showBackBtn = false) { Complete("login"); }

    /// <summary>A register binds the account.</summary>
    public void OpenRegister()
    {
        user.isbind = true;
        Complete("register");
    }

    public void Logout()
    {
        Debug.Log("[QUASANIA] logout " + user.id);
        user = new QUASANIAUser();
    }

    public void OnSwitchAcc(bool success, string message) { Debug.Log("[QUASANIA] switched account: " + success + " " + message); }

    public void OnRegister(bool success, string message) { Debug.Log("[QUASANIA] registered: " + success + " " + message); }

    public string GetLoginDataPath() { return Path.Combine(Application.persistentDataPath, "quasaniaLogin.dat"); }
}
