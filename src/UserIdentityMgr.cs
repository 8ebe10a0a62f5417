/*
 * Keeps the player's identity check and play-time limits. The lazily created singleton restores
 * the last accepted verification JSON and the stored online time; assigning UserIdDataRespone
 * recomputes Age from the birthday and broadcasts UpdateUserIDDataRespone. SendIDCard signs and
 * sends a blocking GET to the verification service and hands the body to GetResponse, which stores
 * and applies only responses marked isok. Beat is a coroutine the caller starts; each tick it adds
 * to the online time, raises notices as thresholds are crossed and persists the total.
 * CheckTimeSlot and CheckOverTime decide whether play is allowed.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;

public class UserIdentityMgr
{
    private static UserIdentityMgr instacne;

    /// <summary>
    /// Created on first access, which is when the stored identity and online time are loaded.
    /// </summary>
    public static UserIdentityMgr Instacne
    {
        get
        {
            if (instacne == null)
            {
                instacne = new UserIdentityMgr();
            }

            return instacne;
        }
    }


    private UserIDDataRespone userIDDataRespone;
    private int age;
    private float onlineTime;
    /// <summary>
    /// Seconds between Beat ticks, and the amount added to onlineTime on each tick.
    /// </summary>
    private int _InverterTime = 1;


    public UserIDDataRespone UserIdDataRespone
    {
        get { return userIDDataRespone; }
        set
        {
            // Every assignment, including null, re-runs the update and broadcast; Age is
            // recomputed only for non-null values and otherwise keeps its last value.
            userIDDataRespone = value;
            UpdateUserIDDataRespone();
        }
    }

    public float OnlineTime
    {
        get
        {
            return onlineTime;
        }
    }

    public int Age
    {
        get { return age; }
    }

   private UserIdentityMgr()
    {
        string userIDDataResponeJson =PlayerPrefsManager.GetString("UserIDDataRespone", "");
        onlineTime = PlayerPrefsManager.GetOnlineTime();
        // Assigning through the property rather than the field makes a stored birthday set Age and
        // broadcast during construction.
        UserIdDataRespone = JsonUtility.FromJson<UserIDDataRespone>(userIDDataResponeJson);
    }

    /// <summary>
    /// 是否做过实名认证
    /// </summary>
    /// <returns></returns>
    public bool CheckHasAuthentication()
    {
        // Only accepted responses are stored and assigned, so a non-null value means a
        // verification was accepted.
        return UserIdDataRespone != null;
    }

    private void UpdateUserIDDataRespone()
    {
        if (UserIdDataRespone != null)
        {
            // Convert.ToDateTime parses with the current culture, so the birthday text must be in
            // a form that culture accepts.
            DateTime birthDate = Convert.ToDateTime(UserIdDataRespone.result.IdCardInfor.birthday);
            age = GetAgeByBirthdate(birthDate);
        }

        EventManager.Broadcast(EventType.UpdateUserIDDataRespone);
    }


#region 基础API

    public string HMACSHA1Text(string EncryptText, string EncryptKey) {
        HMACSHA1 hmacsha1 = new HMACSHA1();
        hmacsha1.Key = System.Text.Encoding.UTF8.GetBytes(EncryptKey);


        byte[] dataBuffer = System.Text.Encoding.UTF8.GetBytes(EncryptText);

        // Key and message are both UTF-8 encoded, and the 20-byte HMAC-SHA1 digest is returned as
        // Base64, 28 characters.
        return Convert.ToBase64String(hmacsha1.ComputeHash(dataBuffer));
    }


    public void SendIDCard(string name, string IDCard)
    {
        string url = "https://idcard-service.example/release/idcard/VerifyIdcardv2";
        string method = "GET";

        string parms = "cardNo=" + IDCard + "&realName=" + name;
        string skey = "market";
        string skeyId = "YOUR_SECRET_ID";
        string skeyValue = "YOUR_SECRET_KEY";
        // Format 'r' gives the RFC 1123 GMT form; the same string is signed and sent as X-Date, so
        // they must match exactly.
        string xDate = DateTime.UtcNow.GetDateTimeFormats('r')[0];
        url = url + "?" + parms;
        // The signed text lists the two headers in the order named in the Authorization header,
        // joined by a newline.
        string source = "x-date: " + xDate + "\n" + "x-source: " + skey;
        string signature = HMACSHA1Text(source, skeyValue);


        // Authorization carries the key id, the algorithm, the names of the signed headers and the
        // Base64 signature.
        string authorization = "hmac id=\"" + skeyId + "\", algorithm=\"hmac-sha1\", headers=\"x-date x-source\", signature=\"";
        authorization = authorization + signature + "\"";


        HttpWebRequest httpWebRequest;
        HttpWebResponse httpWebResponse;
        // The validation callback is set on the process-wide ServicePointManager, so it also
        // applies to later HttpWebRequest connections elsewhere in the app.
        if (url.Contains("https://"))
        {
            //验证服务器证书
            ServicePointManager.ServerCertificateValidationCallback =
                new RemoteCertificateValidationCallback(CheckValidationResult);
            httpWebRequest = (HttpWebRequest) WebRequest.CreateDefault(new Uri(url));

        }
        else
        {
            httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
        }

        httpWebRequest.Method = method;
        httpWebRequest.Headers.Add("Authorization", authorization);
        httpWebRequest.Headers.Add("X-Source", skey);
        httpWebRequest.Headers.Add("X-Date", xDate);

        try
        {
            // GetResponse blocks the calling thread until the service answers.
            httpWebResponse = (HttpWebResponse) httpWebRequest.GetResponse();
        }
        catch (WebException ex)
        {
            // An HTTP error status still carries a response, whose body is read and parsed like a
            // success; only a failure with no response, such as a connection error, ends the call
            // silently.
            httpWebResponse = (HttpWebResponse) ex.Response;
            if (httpWebResponse == null)
            {
                return;
            }
        }

        Debug.Log(httpWebResponse.StatusCode);
        Debug.Log(httpWebResponse.Headers);

        Stream stream = httpWebResponse.GetResponseStream();
        StreamReader streamReader = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
        string content = streamReader.ReadToEnd();
        streamReader.Close();
        httpWebResponse.Close();
        Debug.Log(content);
        GetResponse(content);
    }


    public void GetResponse(string json)
    {
        UserIDDataRespone userIDDataRespone = JsonUtility.FromJson<UserIDDataRespone>(json);
        // A parsed response with isok is persisted as raw JSON and applied through the property;
        // one without isok only shows a text hint and leaves the stored data alone.
        if (userIDDataRespone != null)
        {
            if (userIDDataRespone.result.isok)
            {
                PlayerPrefsManager.SetString("UserIDDataRespone", json);
                UserIdDataRespone = userIDDataRespone;
            }
            else
            {
                EventManager.Broadcast(EventType.ShowTextContent, "检测未通过！ 请输入正确格式的身份证号码");
            }
        }
    }


    public bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain,
        SslPolicyErrors errors)
    {
        // Accepts the server certificate only when no SSL policy errors were reported.
        return errors == SslPolicyErrors.None;
    }

    #endregion
    /// <summary>
    /// 根据 生日获取年龄
    /// </summary>
    /// <param name="birthdate"></param>
    /// <returns></returns>
    public int GetAgeByBirthdate(DateTime birthdate)
    {
        DateTime current = DateTime.Now;
        // Worked example: a year difference of 10 gives 9 when today's month and day come before
        // the birthday's; a future birthdate is clamped to 0.
        int age = current.Year - birthdate.Year;
        if (current.Month < birthdate.Month || (current.Month == birthdate.Month && current.Day < birthdate.Day))
        {
            age -= 1;
        }

        return age < 0 ? 0 : age;
    }

    /// <summary>
    /// 检查身份证长度是否符合要求
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool CheckIDCard(string id)
    {
        // Only the length is checked, 15 or 18 characters; the content is left to the remote
        // service.
        if (id.Length == 15 || id.Length == 18)
        {
            return true;
        }

        return false;
    }

    public IEnumerator Beat()
    {
        while (true)
        {
            yield return new WaitForSeconds(_InverterTime);
            // CheckOnlineTime sees the new total while onlineTime still holds the old one, so each
            // threshold fires only on the tick that crosses it; saving afterwards keeps the total
            // across restarts.
            float time = onlineTime + _InverterTime;
            CheckOnlineTime(time);
            onlineTime = time;
            PlayerPrefsManager.SetOnlineTime(onlineTime);
        }
    }

    /// <summary>
    /// 检查总游戏时间是否超过90分钟
    /// </summary>
    /// <returns></returns>
    public bool CheckOverTime()
    {
        // 90 * 60 is 5400 seconds; exactly 5400 still counts as not over.
        if (onlineTime > (90 * 60))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 检测时间段 22点-8点
    /// </summary>
    /// <returns></returns>
    public bool CheckTimeSlot()
    {
        // Hours 22 to 23 and 0 to 7 are blocked; besides returning true it shows a notice and
        // broadcasts Logout.
        if (DateTime.Now.Hour >= 22 || DateTime.Now.Hour < 8)
        {
            EventManager.Broadcast(EventType.OpenNoticePanel, new NoticePanelData("未成年人在22时至次日8时禁止进入游戏", 0, null));
            EventManager.Broadcast(EventType.Logout);
            return true;
        }

        return false;
    }

    /// <summary>
    /// 检查记录的游戏时长
    /// </summary>
    /// <param name="time"></param>
    private void CheckOnlineTime(float time)
    {
        // Checked from the highest threshold down, so one tick raises at most one notice: 5400 s
        // shows a notice whose button quits and broadcasts Logout, while 5340, 5100 and 3600 s
        // warn of 1, 5 and 30 minutes left. Example: going from 3600 to 3601 fires the 3600 notice
        // once.
        if (time > 90 * 60 && OnlineTime <= (90 * 60))
        {
            EventManager.Broadcast(EventType.OpenNoticePanel, new NoticePanelData("游戏时长不足,请退出游戏", 0, () => { Application.Quit(); }));

            EventManager.Broadcast(EventType.Logout);
        }
        else if (time > 89 * 60 && OnlineTime <= (89 * 60))
        {
            EventManager.Broadcast(EventType.OpenNoticePanel, new NoticePanelData("今日游戏时间不足1分钟！", 0, null));
        }
        else if (time > 5100 && OnlineTime <= 5100)
        {
            EventManager.Broadcast(EventType.OpenNoticePanel, new NoticePanelData("今日游戏时间不足5分钟！", 0, null));
        }
        else if (time > 3600 && OnlineTime <= 3600)
        {
            EventManager.Broadcast(EventType.OpenNoticePanel, new NoticePanelData("今日游戏时间不足30分钟！", 0, null));
        }
    }
}
/// <summary>
/// JsonUtility maps these public fields by name, so they must match the service's JSON keys; result
/// is read by GetResponse and UpdateUserIDDataRespone.
/// </summary>
[System.Serializable]
public class UserIDDataRespone
{
    public int error_code;
    public string reason;
    public UserIDData result;
}
[System.Serializable]
public class UserIDData
{
    public string realname;

    public string idcard;

    public bool isok;

    public IdCardInfor IdCardInfor;
}

[System.Serializable]
public class IdCardInfor
{
    public string area;

    public string sex;

    public string birthday;

}
