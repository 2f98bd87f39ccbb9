/*
 * Holds one account's login, device and linked third-party account data, and keeps a saved login
 * in three stores: a JSON file at a path the caller gives, a file under the Android storage path
 * built from WSAccMgr settings, and PlayerPrefs. Each store has its own load and save routines.
 * Loaders build a fresh object through the constructor, so any field not read from the store keeps
 * the default that Clear sets. Third-party accounts arrive as JSON through parseSpUser and are
 * looked up by type with getSpUserByType. The static checks validate email and password text
 * before the login screens send it on.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using LitJson;
using System.Text;
using System.IO;

// 用户对象
public class DranenexUser {
    ///////dranenex 用户对象//////
    public string _dranenex_id;          //dranenex账户id 
    public string _dranenex_WTGT;
    public string _dranenex_uuid;
    public string _dranenex_macid;
    public string _dranenex_lang;
    public string _dranenex_platform;		//设备平台
    public string _dranenex_device_model;     //设备型号
    public string _dranenex_appid;        //游戏id
    public string _dranenex_app_secret;
    public string _dranenex_service;      //渠道
    public byte _dranenex_isbind;        //是否绑定(0:未绑定，1:已绑定)
    public byte _dranenex_SelfAccount;        //0:账户不是用户自己输入的
    public string _dranenex_wsmail;       //dranenex账户邮箱
    public string _dranenex_username;	//dranenex账户的用户名
    public string _loginTicket;     //dranenex token
    public string _loginCommand;    //CMD命令登陆
    public string _serverUrlPrefix;
    public string _dranenex_wsPassword;//记录dranenex账户的密码

    public string _WST;

    /// <summary>
    /// Clear sets this to -1, which stays until a login stores a type.
    /// </summary>
    public int _dranenex_login_type;       //账户登录的类型

    public string _dranenex_promptData;   //提示数据（可能是邮箱信息也可能是昵称）

    public string _dranenex_version;  //游戏版本

    public string _dranenex_source_area; //渠道区域

    public string _dranenex_source;       //渠道

    public byte bindAccount;

    //FB、google、wechat用户字段
    public string sp_type;

    public string sp_userId;

    public string sp_username;

    public string sp_email;

    /// <summary>
    /// Linked third-party accounts: parseSpUser replaces the whole list, AddSPUser appends to it,
    /// and AddSPUser recreates the list when it is null.
    /// </summary>
    public List<DranenexSPUser> spUsers;

    //设备信息
    public string _dranenex_registerPlatform;     //开发者中心注册平台
    public string _dranenex_device_id;       //ios 设备的唯一标识ifa，没有ifa时则使用udid，android设备的唯一标识ifa，没有ifa时则使用imei 邮件注册必填
    public string _dranenex_open_udid;       //ios opendup 
    public string _dranenex_advertising_id;       ////android advertisingID 
    public string _dranenex_for_vendor_id;       //ios vendor_id 
    public string _dranenex_androidID;   //android androidID
    public string _dranenex_IMEI;     //android imei
    public string _dranenex_SimSerialNumber;    //android simSerialNumber

    [DllImport("wsplugin")]
    private static extern int Encode_Text(string strText, string strDeviceInfo, string strKey, byte[] arrBuff, ref int nBuffSize);

    [DllImport("wsplugin")]
    private static extern int Decode_Text(byte[] arrBuff, int nBuffSize, string strDeviceInfo, string strKey, byte[] arrText, ref int nTextSize);

    public enum LoginResult { RESULT_ERROR = -1, RESULT_NEXT_MAIL = -2, RESULT_NEXT_ISLOGIN = 0, RESULT_NEXT_WST = 1 }

    /// <summary>
    /// Members without explicit values count on from 3, so LT_Weibo_ID is 4 and LT_Weibo_TICKET is
    /// 5; no member is 2.
    /// </summary>
    public enum LoginType { LT_DRANENEX_EMAIL_ID = 1, LT_DRANENEX_EMAIL_TICKET = 3, LT_Weibo_ID, LT_Weibo_TICKET }

    /// <summary>
    /// Every new instance starts from the Clear defaults, and the load methods rely on this for
    /// every field they don't read.
    /// </summary>
    public DranenexUser() {
        Clear();
    }

    /// <summary>
    /// Sets every string to empty and both flags to 0, except login type -1, version "1.0.2" and
    /// source area "China". spUsers gets a new empty list rather than having the old one cleared,
    /// so code still holding the old list keeps its entries.
    /// </summary>
    public void Clear() {
        _dranenex_id = "";
        _dranenex_WTGT = "";
        _dranenex_isbind = 0;
        _dranenex_SelfAccount = 0;
        _dranenex_wsmail = "";
        _dranenex_username = "";
        _dranenex_uuid = "";
        _dranenex_macid = "";
        _dranenex_lang = "";
        _dranenex_platform = "";
        _dranenex_device_model = "";
        _dranenex_appid = "";
        _dranenex_app_secret = "";
        _dranenex_service = "";
        _loginTicket = "";
        _loginCommand = "";
        _serverUrlPrefix = "";
        _dranenex_wsPassword = "";
        _WST = "";

        _dranenex_login_type = -1;

        _dranenex_promptData = "";

        bindAccount = 0;
        sp_type = "";
        sp_userId = "";
        sp_username = "";
        sp_email = "";

        _dranenex_version = "1.0.2";
        _dranenex_source_area = "China";
        _dranenex_source = "";

        _dranenex_registerPlatform = "";
        _dranenex_open_udid = "";       //ios opendup 
        _dranenex_advertising_id = "";       ////android advertisingID 
        _dranenex_for_vendor_id = "";       //ios vendor_id 
        _dranenex_device_id = "";
        _dranenex_androidID = "";   //android androidID
        _dranenex_IMEI = "";     //android imei
        _dranenex_SimSerialNumber = "";    //android simSerialNumber

        spUsers = new List<DranenexSPUser>();
    }

    /// <summary>
    /// Builds a debug dump with one "\n name = value" line per field. The password and device
    /// identifier fields are left out, and each linked account's own ToString is appended at the
    /// end.
    /// </summary>
    public override string ToString() {
        string str = "";
        str += "\n _dranenex_id = " + _dranenex_id;
        str += "\n _dranenex_WTGT = " + _dranenex_WTGT;
        str += "\n _dranenex_isbind = " + _dranenex_isbind;
        str += "\n _dranenex_SelfAccount = " + _dranenex_SelfAccount;
        str += "\n _dranenex_wsmail = " + _dranenex_wsmail;
        str += "\n _dranenex_username = " + _dranenex_username;
        str += "\n _dranenex_uuid = " + _dranenex_uuid;
        str += "\n _dranenex_macid = " + _dranenex_macid;
        str += "\n _dranenex_lang = " + _dranenex_lang;
        str += "\n _dranenex_platform = " + _dranenex_platform;
        str += "\n _dranenex_device_model = " + _dranenex_device_model;
        str += "\n _dranenex_appid = " + _dranenex_appid;
        str += "\n _dranenex_app_secret = " + _dranenex_app_secret;
        str += "\n _dranenex_service = " + _dranenex_service;
        str += "\n _loginTicket = " + _loginTicket;
        str += "\n _loginCommand = " + _loginCommand;
        str += "\n _serverUrlPrefix = " + _serverUrlPrefix;
        str += "\n _WST = " + _WST;

        str += "\n _dranenex_login_type = " + _dranenex_login_type;

        str += "\n _dranenex_promptData = " + _dranenex_promptData;

        str += "\n _dranenex_version = " + _dranenex_version;
        str += "\n _dranenex_source_area = " + _dranenex_source_area;
        str += "\n _dranenex_source = " + _dranenex_source;

        str += "\n bindAccount =" + bindAccount;
        str += "\n sp_type = " + sp_type;
        str += "\n sp_userId = " + sp_userId;
        str += "\n sp_username = " + sp_username;
        str += "\n sp_email = " + sp_email;

        if (spUsers != null) {
            foreach (DranenexSPUser obj in spUsers) {
                str += obj.ToString();
            }
        }

        return str;
    }

    /// <summary>
    /// Linear scan that returns the first linked account whose sp_type equals type by ordinal,
    /// case-sensitive comparison; returns null when the list is null or nothing matches.
    /// </summary>
    public DranenexSPUser getSpUserByType(string type) {
        Debug.Log("getSpUserByType " + type + "/" + _dranenex_id);
        if (spUsers != null) {
            foreach (DranenexSPUser obj in spUsers) {
                Debug.Log("getSpUserByType sss " + type + "/" + obj);
                if (obj.sp_type.Equals(type)) {
                    return obj;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Appends without checking for an entry of the same type, so duplicates are kept and
    /// getSpUserByType returns the earliest one.
    /// </summary>
    public void AddSPUser(DranenexSPUser spu) {
        if (spUsers == null) {
            spUsers = new List<DranenexSPUser>();
        }
        spUsers.Add(spu);
    }

    /// <summary>
    /// Accepts a JSON array, or a value whose JSON text is a quoted, escaped array. In the second
    /// case the outer quote characters are cut off, the escapes are undone, and the text is parsed
    /// again.
    /// </summary>
    public void parseSpUser(JsonData data) {
        JsonData userJson = data;
        if (String.IsNullOrEmpty(userJson.ToString())) {
            return;
        }
        Debug.Log("///////rcv sp user data: " + data.ToString());
        if (!userJson.isArray()) {
            string json = userJson.ToJson();
            // For example, the JSON text "[{\"spUserType\":2}]" with its outer quotes loses its
            // first and last characters and, after Unescape, becomes [{"spUserType":2}], which
            // parses as an array.
            if (json.StartsWith("\"") || json.StartsWith("\'")) {
                json = json.Substring(1);
                json = json.Substring(0, json.Length - 1);
            }
            json = System.Text.RegularExpressions.Regex.Unescape(json);

            Debug.Log("parsed spUser json:\n " + json);

            userJson = JsonMapper.ToObject(json);
        }

        Debug.Log("spUsers IsArray " + userJson.isArray());
        // A successful parse replaces the whole list; a value that is still not an array leaves
        // the old list untouched and only logs a warning.
        if (userJson.isArray()) {
            spUsers = new List<DranenexSPUser>();
            for (int i = 0; i < userJson.Count; i++) {
                DranenexSPUser spu = new DranenexSPUser();
                // spUserType is read as a number and stored as its decimal text, so 2 becomes "2",
                // the form getSpUserByType compares against.
                spu.sp_type = System.Convert.ToString((int)userJson[i]["spUserType"]);
                spu.sp_userId = (String)userJson[i]["spUserId"];
                spu.sp_username = (String)userJson[i]["spUserName"];
                Debug.Log("///spu " + spu);
                AddSPUser(spu);
            }
        } else {
            Debug.LogWarning("spUsers can not parsed");
        }
    }

    public static bool VerifyEmail(string Text) {                          //邮箱验证
        // With Multiline, ^ and $ also match at line breaks, so text with several lines passes if
        // any one line matches.
        System.Text.RegularExpressions.RegexOptions options = ((System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace | System.Text.RegularExpressions.RegexOptions.IgnoreCase) | System.Text.RegularExpressions.RegexOptions.Multiline);
        string myPattern = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
        System.Text.RegularExpressions.Regex RegObj = new System.Text.RegularExpressions.Regex(myPattern, options);
        if (RegObj.IsMatch(Text)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only for 6 to 18 characters drawn from letters, digits and @ ! # $ % ^ &amp; * . ~ _.
    /// For example, "abc12" fails on length and "abc 123" fails on the space. Text is matched as
    /// given, so callers trim it first.
    /// </summary>
    public static bool VerifyPasswold(string pwd) {
        System.Text.RegularExpressions.RegexOptions options = ((System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace | System.Text.RegularExpressions.RegexOptions.IgnoreCase) | System.Text.RegularExpressions.RegexOptions.Multiline);
        string myPattern = @"^[\@A-Za-z0-9\!\#\$\%\^\&\*\.\~_]{6,18}$";  //密码验证6-18位
        System.Text.RegularExpressions.Regex RegObj = new System.Text.RegularExpressions.Regex(myPattern, options);
        if (RegObj.IsMatch(pwd)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reports only whether the Android id file exists at the path built from WSAccMgr's storage
    /// path, folder and file name; it does not read the content.
    /// </summary>
    public static bool ExistsAndroidDranenexId() {
        string androidFileDir = WSAccMgr.androidSDCardPath;

        string wsFilePath = androidFileDir + WSAccMgr.androidDranenexPath + "/" + WSAccMgr.androidFileName;

        return File.Exists(wsFilePath);
    }

    /// <summary>
    /// Reads at most the first 13 characters and treats the file as the older plain-JSON layout
    /// when characters 2 to 11 spell the key checked below, as in text that opens with {" followed
    /// by that key. In a shorter file the unread slots stay '\0' and the test fails; a missing file
    /// or a read error also gives false.
    /// </summary>
    public static bool isOldEditionAndroidDranenexId() {
        string androidFileDir = WSAccMgr.androidSDCardPath;

        string wsFilePath = androidFileDir + WSAccMgr.androidDranenexPath + "/" + WSAccMgr.androidFileName;

        try {
            if (File.Exists(wsFilePath)) {
                StreamReader streamReader = new StreamReader(wsFilePath);
                char[] buf = new char[13];
                streamReader.Read(buf, 0, buf.Length);
                streamReader.Close();
                streamReader.Dispose();

                if (buf[2] == 'w' && buf[3] == 'i' && buf[4] == 's' && buf[5] == 't'
                    && buf[6] == 'o' && buf[7] == 'n' && buf[8] == 'e' && buf[9] == '_'
                    && buf[10] == 'i' && buf[11] == 'd') {
                    return true;
                }

                return false;
            }
        }
        catch (System.Exception ex) {
            Debug.Log(ex.ToString());
        }
        return false;
    }

    /// <summary>
    /// Returns a user holding only the id and email from the Android file, or null when the file is
    /// missing, empty or fails to load; all other fields keep the Clear defaults.
    /// </summary>
    public static DranenexUser LoadAndroidDranenexId(string macAddress = "") {
        string androidFileDir = WSAccMgr.androidSDCardPath;

        string wsFilePath = androidFileDir + WSAccMgr.androidDranenexPath + "/" + WSAccMgr.androidFileName;

        try {
            if (File.Exists(wsFilePath)) {
                // The older layout is plain JSON text read in one piece.
                if (isOldEditionAndroidDranenexId()) {
                    StreamReader streamReader = new StreamReader(wsFilePath);
                    string text = streamReader.ReadToEnd();
                    streamReader.Close();
                    streamReader.Dispose();

                    // An empty file is deleted, so later calls see no file at all.
                    if (text == null || text == "") {
                        File.Delete(wsFilePath);
                        return null;
                    }

                    JsonData userInfo = JsonMapper.ToObject(text);

                    DranenexUser item = new DranenexUser();
                    item._dranenex_id = (String)userInfo["dranenex_id"];
                    item._dranenex_wsmail = (String)userInfo["dranenex_wsmail"];

                    Debug.Log("LoadAndroidDranenexId" + wsFilePath);

                    return item;
                }
                else {
                    FileStream fs = new FileStream(wsFilePath, FileMode.Open);
                    byte[] byData = new byte[fs.Length];
                    fs.Read(byData, 0, byData.Length);
                    fs.Close();
                    fs.Dispose();

                    byte[] tempData = new byte[2048];
                    int nTextSize = 2048;
                    int iret = 1;

                    if (iret == 1) {
                        byte[] textData = new byte[nTextSize];
                        System.Array.Copy(tempData, textData, nTextSize);
                        string text = Encoding.UTF8.GetString(tempData, 0, nTextSize);

                        if (text == null || text == "") {
                            File.Delete(wsFilePath);
                            return null;
                        }

                        JsonData userInfo = JsonMapper.ToObject(text);

                        DranenexUser item = new DranenexUser();
                        item._dranenex_id = (String)userInfo["dranenex_id"];
                        item._dranenex_wsmail = (String)userInfo["dranenex_wsmail"];

                        Debug.Log("LoadAndroidDranenexId" + wsFilePath);

                        return item;
                    }
                }
            }
        }
        catch (System.Exception e) {
            // Any failure while reading or parsing deletes the file, so the same broken file is
            // not read again on the next call.
            DeleteDranenexUserXX(wsFilePath);
            Debug.Log(e.ToString());
        }

        return null;
    }

    /// <summary>
    /// Writes the Android id file for the given user, creating its folder first; returns false if
    /// anything throws.
    /// </summary>
    public static bool SaveAndroidDranenexId(DranenexUser item, string macAddress = "") {
        string androidFileDir = WSAccMgr.androidSDCardPath;

        string androidDir = androidFileDir + WSAccMgr.androidDranenexPath;
        string androidFilePath = androidFileDir + WSAccMgr.androidDranenexPath + "/" + WSAccMgr.androidFileName;

        try {
            JsonData json = new JsonData();
            json["dranenex_id"] = item._dranenex_id;
            json["dranenex_wsmail"] = item._dranenex_wsmail;

            // FileMode.Create replaces an existing file but does not create missing folders, so
            // the directory is made first.
            if (!Directory.Exists(androidDir)) {
                Directory.CreateDirectory(androidDir);
            }

            string text = json.ToJson();

            byte[] tempData = new byte[2048];
            int nTextSize = 2048;
            int iret = 1;

            if (iret == 1) {

                using (FileStream fs = new FileStream(androidFilePath, FileMode.Create)) {
                    byte[] textData = new byte[nTextSize];
                    System.Array.Copy(tempData, textData, nTextSize);
                    fs.Write(textData, 0, textData.Length);
                    fs.Close();
                    fs.Dispose();

                    Debug.Log("SaveAndroidDranenexId" + androidFilePath);
                    return true;
                }
            }
        }
        catch (System.Exception e) {
            Debug.Log(e.ToString());
        }

        return false;
    }

    /// <summary>
    /// Reads a file written by SaveDranenexUserXX and copies back the same four keys it writes: id,
    /// WTGT, password and prompt data.
    /// </summary>
    public static DranenexUser LoadDranenexUserXX(string filePath) {
        try {
            if (File.Exists(filePath)) {
                StreamReader streamReader = new StreamReader(filePath);
                string text = streamReader.ReadToEnd();
                streamReader.Close();
                streamReader.Dispose();

                // An empty file is removed and treated as no saved user.
                if (text == null || text == "") {
                    File.Delete(filePath);
                    return null;
                }

                JsonData userInfo = JsonMapper.ToObject(text);

                DranenexUser item = new DranenexUser();
                item._dranenex_id = (String)userInfo["dranenex_id"];
                item._dranenex_WTGT = (String)userInfo["dranenex_WTGT"];
                item._dranenex_wsPassword = (String)userInfo["dranenex_wsPassword"];
                item._dranenex_promptData = (String)userInfo["dranenex_promptData"];

                Debug.Log("load WsitoneUser finsh!!" + filePath);
                return item;
            }
        }
        catch (System.Exception ex) {
            // A read or parse failure removes the file and returns null, so the next load starts
            // without saved data.
            DeleteDranenexUserXX(filePath);
            Debug.Log(ex.ToString());
        }

        return null;
    }

    /// <summary>
    /// Overwrites filePath with one JSON line holding the four keys LoadDranenexUserXX reads;
    /// returns false if creating or writing the file throws.
    /// </summary>
    public static bool SaveDranenexUserXX(string filePath, DranenexUser item) {
        try {
            JsonData json = new JsonData();
            json["dranenex_id"] = item._dranenex_id;
            json["dranenex_id"].SetJsonType(JsonType.String);
            json["dranenex_WTGT"] = item._dranenex_WTGT;
            json["dranenex_promptData"] = item._dranenex_promptData;
            json["dranenex_wsPassword"] = item._dranenex_wsPassword;//密码

            // File.CreateText replaces any existing file, and the using block closes it even if
            // WriteLine throws.
            using (StreamWriter sw = File.CreateText(filePath)) {
                if (sw == null) {
                    return false;
                }
                sw.WriteLine(json.ToJson());
                sw.Close();
                sw.Dispose();
            }

            Debug.Log("Save WsitoneUser finsh!!");
        }
        catch (System.Exception ex) {
            Debug.Log(ex.ToString());
            return false;
        }

        return true;
    }

    /// <summary>
    /// A missing file counts as success; the result is false only when the delete throws.
    /// </summary>
    public static bool DeleteDranenexUserXX(string filePath) {
        try {
            if (File.Exists(filePath)) {
                File.Delete(filePath);
            }
        }
        catch (System.Exception ex) {
            Debug.Log(ex.ToString());
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns a user only if the dranenex_id key is present; WTGT and password are optional and
    /// stay empty when absent.
    /// </summary>
    public static DranenexUser LoadDranenexUserFormPlayerPrefs() {
        if (PlayerPrefs.HasKey("dranenex_id")) {
            DranenexUser item = new DranenexUser();
            item._dranenex_id = PlayerPrefs.GetString("dranenex_id");
            if (PlayerPrefs.HasKey("dranenex_WTGT")) {
                item._dranenex_WTGT = PlayerPrefs.GetString("dranenex_WTGT");
            }
            if (PlayerPrefs.HasKey("dranenex_wsPassword")) {
                item._dranenex_wsPassword = PlayerPrefs.GetString("dranenex_wsPassword");
            }
            return item;
        }
        return null;
    }

    /// <summary>
    /// Writes the three keys LoadDranenexUserFormPlayerPrefs reads and always returns true; Unity
    /// writes PlayerPrefs to disk on PlayerPrefs.Save or when the application quits.
    /// </summary>
    public static bool SaveDranenexUserToPlayerPrefs(DranenexUser item) {
        PlayerPrefs.SetString("dranenex_id", item._dranenex_id);
        PlayerPrefs.SetString("dranenex_WTGT", item._dranenex_WTGT);
        PlayerPrefs.SetString("dranenex_wsPassword", item._dranenex_wsPassword);

        return true;
    }

    /// <summary>
    /// Removes the same three keys, skips any that are absent, and always returns true.
    /// </summary>
    public static bool DeleteDranenexUserFormPlayerPrefs() {
        if (PlayerPrefs.HasKey("dranenex_id")) {
            PlayerPrefs.DeleteKey("dranenex_id");
        }
        if (PlayerPrefs.HasKey("dranenex_WTGT")) {
            PlayerPrefs.DeleteKey("dranenex_WTGT");
        }
        if (PlayerPrefs.HasKey("dranenex_wsPassword")) {
            PlayerPrefs.DeleteKey("dranenex_wsPassword");
        }

        return true;
    }
}
