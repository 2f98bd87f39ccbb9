using UnityEngine;

public class UserAgreementPanelCtrl : MonoBehaviour
{
    public const int CMD_SEND_USER_AGREEMENT = 106;//发送获取协议

    public GameObject closeBtn;//关闭按钮
    public GameObject content;//协议内容
    public UILabel title;//协议头部
    public UIScrollView detailScrollList;//协议内容滑动列表
    public UITable table;

    private UJNet.NetClient client;
    private string contentText;//协议文本
    private string titleText;//协议头部文本
    
    protected void Awake()
    {

    }

    /// <summary>
    /// Must run before SendRequestText, which uses the client set here.
    /// </summary>
    public void Init()
    {
        UIEventListener.Get(closeBtn).onClick = OnCloseBtnPress;//关闭按钮
        client = UJNetManager.Instance.Client;
        client.AddResponseListener(OnResponse);//响应
    }
    /// <summary>
    /// 关闭按纽事件
    /// </summary>
    /// <param name="obj"></param>
    private void OnCloseBtnPress(GameObject obj)
    {
        HidePanel();
    }
    /// <summary>
    /// 隐藏面板
    /// </summary>
    public void HidePanel()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 显示面板,返回顶部，赋值界面内容
    /// </summary>
    public void ShowPanel()
    {        
        detailScrollList.ResetPosition();
        title.text = titleText;
        gameObject.SetActive(true);
        detailScrollList.ResetPosition();//第二次调用保持文本顶部位置重合。
    }
    /// <summary>
    /// 获取文本
    /// </summary>
    public void SendRequestText()
    {
        UJNet.Data.UJObject obj = UJNet.Data.UJObject.NewInstance();
        client.SendRequest(CMD_SEND_USER_AGREEMENT, obj);
    }
    /// <summary>
    /// 响应函数
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="param"></param>
    private void OnResponse(int cmd, UJNet.Data.UJObject param)
    {
        // A null response is reported for every command, not only this one.
        if(param == null)
        {
            TipBoxCtrl.Instance.Show("Response Error.Class UserAgreementPanelCtrl cmd:" + cmd);
            return;
        }
        if (cmd == CMD_SEND_USER_AGREEMENT)
        {
            LoadUserRegister(cmd, param);
        }
    }
    /// <summary>
    /// 协议响应数据处理
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="param"></param>
    private void LoadUserRegister(int cmd, UJNet.Data.UJObject param)
    {
        // Any state other than 1 shows the server message and leaves the panel unchanged.
        int type = param.GetInt("state");
        if (type != 1)
        {
            Debug.Log("state = " + type);
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        // If "date" is missing, the previous title and content are shown again.
        UJNet.Data.UJObject data = param.GetUJObject("date");
        if (data != null)
        {
            contentText = data.GetUtfString("content");
            titleText = data.GetUtfString("subject");
        }
        // The old items are cleared before the new one is added, so the table ends up holding only
        // this one item.
        Clear();
        GameObject obj = NGUITools.AddChild(table.gameObject, content);
        obj.GetComponent<UserAgreementContent>().SplitText(contentText);//分离字符
        ShowPanel();
    }
    /// <summary>
    /// 清除表格子项
    /// </summary>
    void Clear()
    {
        foreach (Transform g in table.children)
        {
            // Destroyed immediately, so old items are gone before the new item joins the table in
            // the same frame.
            if (g != null)
                DestroyImmediate(g.gameObject);

        }
    }
}
