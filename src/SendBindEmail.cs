/*
 * Sends a bind-email request to the game server and shows the server's message when the reply
 * reports failure. The request and the reply both use command 3301 on the shared UJNet client.
 * init must run before SendEmailAd, because init stores the client and registers the reply
 * listener.
 */
using UJNet;
using UJNet.Data;
using UnityEngine;

public class SendBindEmail : MonoBehaviour {

    public static SendBindEmail sendBindEmail;
    private NetClient client;

    /// <summary>
    /// Awake stores the instance, so once the component has woken no search is needed; before that,
    /// this falls back to a scene search and logs when none exists.
    /// </summary>
    public static SendBindEmail Instance() {
        if (sendBindEmail == null) {
            sendBindEmail = FindObjectOfType(typeof(SendBindEmail)) as SendBindEmail;
            if (sendBindEmail == null) {
                Debug.Log("sendBindEmailsendBindEmailsendBindEmailsendBindEmailsendBindEmailsendBindEmailsendBindEmailsendBindEmail is null");
            }
        }

        return sendBindEmail;
    }

    void Awake() {
        sendBindEmail = this;
    }

    public void init() {
        client = UJNetManager.Instance.Client;
        // Each call adds another listener, so calling init twice runs SendEmailBack twice per
        // reply.
        client.AddResponseListener(new NetClient.OnResponseDelegate(OnResponse));
    }

    void Update() {
    }

    private void OnResponse(int cmd, UJObject param) {
        switch (cmd) {
            case 3301:
                this.SendEmailBack(cmd, param);
                break;
        }
    }
    private void SendEmailBack(int cmd, UJObject param) {
        Debug.Log("SendEmailBack(int cmd,UJObject param)");
        int state = param.GetInt("state");
        // Any state other than 1 shows the server's msg text; success shows nothing.
        if (state != 1) {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
        }
    }

    public void SendEmailAd(string email, int type) {
        Debug.Log("SSendEmailAd (string email,int type)");
        UJObject sendObje = UJObject.NewInstance();
        sendObje.PutUtfString("email", email);
        sendObje.PutInt("type", type);
        client.SendRequest(3301, sendObje);
    }

}
