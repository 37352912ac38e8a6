/*
 * Sends analytics events as JSON HTTP POSTs on background tasks. Most event methods first check
 * for a uid; without one they call GameServer.Instance.Reg() and send nothing. With a uid they
 * build one comma-separated line through GetCommonLog, which holds the event name, ten shared
 * columns from GetCommonColumn and nine extension fields, and hand it to StatHttpPost. Update
 * sends a Sync heartbeat on a timer. OnFinishStatPost reports each result back on the main thread
 * by reading the dataStream field, which the worker thread writes.
 */
using System;
using System.IO;
using System.Net;
using LitJson;
using U3D.Threading.Tasks;
using UnityEngine;
using System.Text;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class StatServer : MonoBehaviour
{
    public static string url = "https://stats.example/beetleB/android/log";
    /// <summary>
    /// Set to true by TimeoutCallback when a post times out.
    /// </summary>
    public static bool TimeOut;
    /// <summary>
    /// Shared by every post: a worker thread writes it once a response arrives, and
    /// OnFinishStatPost reads it on the main thread. It starts out null.
    /// </summary>
    Stream dataStream;
    //距离打点开始时间,延迟一会才打点
    private float heartBeatStartTime = 2f;
    /// <summary>
    /// Starts at 0, so the first Sync goes out as soon as the start delay has run down.
    /// </summary>
    private float heartBeatTimer;
    //打点频率
    private float heartBeatRateTime = 10f;
    /// <summary>
    /// Set in Awake, so other scripts can reach it from their Start; if several instances exist,
    /// the one that wakes last wins.
    /// </summary>
    public static StatServer Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Resets the static url in case other code changed it before this component started.
        url = "https://stats.example/beetleB/android/log";
        NativeBridge.GetIDFA(); //预先获取idfa
        // Sends Start right away, without the uid check the other events make, so its uid column
        // may be empty.
        GameStart();
    }

    // Update is called once per frame
    void Update()
    {
        heartBeatStartTime -= Time.deltaTime;
        // heartBeatStartTime only decreases, so once the 2 s delay is over this check holds on
        // every later frame.
        if (heartBeatStartTime <= 0)
        {
            heartBeatTimer -= Time.deltaTime;
            if (heartBeatTimer <= 0)
            {
                // The timer is reset before sending, so with a 10 s rate Sync goes out at about 2
                // s, 12 s, 22 s and so on.
                heartBeatTimer = heartBeatRateTime;
                GameSync(); //心跳包
            }
        }

    }

    public void GameStart()
    {
        string log = GetCommonLog("Start", SaveManager.Instance.uid, string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }

    public void GameReg()
    {
        // With no uid yet, registration is requested instead, and this event is dropped, not
        // queued.
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        string log = GetCommonLog("Reg", SaveManager.Instance.uid, string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }

    public void GameLogin()
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        string log = GetCommonLog("Login", SaveManager.Instance.uid, string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }
     
    public void GameSync()
    {
        // A heartbeat is skipped silently while there is no game model or its sync value is empty;
        // the sync value goes in the first extension field.
        if (GameServer.Instance.gameModel != null && !string.IsNullOrEmpty(GameServer.Instance.gameModel.sync))
        {
            string log = GetCommonLog("Sync", SaveManager.Instance.uid, GameServer.Instance.gameModel.sync,
                string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            StatHttpPost(url, log);
        }
    }

    //播放广告(打点插屏广告也用这个)
    public void AdVideo(int videoSource)
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        // The numeric ad source goes in the first extension field, so one event name serves
        // several ad placements.
        string log = GetCommonLog("AdVideo", SaveManager.Instance.uid, videoSource.ToString(), string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }

    //播放广告成功(打点插屏广告成功也用这个)
    public void AdVideoSucc(int videoSource)
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        string log = GetCommonLog("AdVideoSucc", SaveManager.Instance.uid, videoSource.ToString(), string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }

    //打点插屏广告
    public void AdInsertShow()
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        string log = GetCommonLog("AdInsertShow", SaveManager.Instance.uid, string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }

    public void AdInsertShowSucc()
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        string log = GetCommonLog("AdInsertShowSucc", SaveManager.Instance.uid, string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }

    //开始一盘游戏(开始一盘记性,无尽,闯关,派对,消除都用这个)
    public void BeginGame(int mode)
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        string log = GetCommonLog("BeginGame", SaveManager.Instance.uid, mode.ToString(), string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }

    //结束一盘游戏(结束一盘记性,无尽,闯关,派对,消除都用这个)
    public void EndGame(int mode, int rank)
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        // Mode fills the first extension field and rank the second; the other seven stay empty.
        string log = GetCommonLog("EndGame", SaveManager.Instance.uid, mode.ToString(), rank.ToString(), string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }

    //支付成功(真实支付成功)
    public void PaySucc(int pay, int source)
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        // Payment amount and source fill the first two extension fields.
        string log = GetCommonLog("PaySucc", SaveManager.Instance.uid, pay.ToString(), source.ToString(), string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }

    //继续再玩一次(继续一盘闯关游戏,用户实际从失败界面点击了再玩一次,且广告播放成功,看到了继续游戏)
    public void ContinueGame(int mode)
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        string log = GetCommonLog("ContinueGame", SaveManager.Instance.uid, mode.ToString(), string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }

    //插屏广告播放
    public void AdInsertLoad()
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        string log = GetCommonLog("AdInsertLoad", SaveManager.Instance.uid, string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }
    
    //插屏广告播放成功
    public void AdInsertLoadSucc()
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        string log = GetCommonLog("AdInsertLoadSucc", SaveManager.Instance.uid, string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }
    
    //插屏广告播放失败
    public void AdInsertLoadFailed()
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        string log = GetCommonLog("AdInsertLoadFailed", SaveManager.Instance.uid, string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }
    
    //插屏广告cd
    public void AdInsertCD()
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        string log = GetCommonLog("AdInsertCD", SaveManager.Instance.uid, string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }
    //插屏广告没有广告
    public void AdInsertNone()
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        string log = GetCommonLog("AdInsertNone", SaveManager.Instance.uid, string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }

    public void NickName(string nickName)
    {
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            GameServer.Instance.Reg();
            return;
        }
        byte[] bytes = Encoding.UTF8.GetBytes(nickName);
        // Base64 output contains no commas, so a nickname cannot shift the comma-separated
        // columns; a null nickName throws in GetBytes before anything is sent.
        string base64Nick = Convert.ToBase64String(bytes);
        string log = GetCommonLog("NickName", SaveManager.Instance.uid, base64Nick, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        StatHttpPost(url, log);
    }

    //打点id串
    private string GetCommonLog(string logName, string uid, string extend1, string extend2, string extend3,
    string extend4, string extend5, string extend6, string extend7, string extend8, string extend9)
    {
        string commonColumn = GetCommonColumn(uid);
        // Yields 20 fields in all: for EndGame(2, 1) the line is the event name, the ten common
        // columns, then 2, 1 and seven empty fields.
        return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10}", logName, commonColumn, extend1, extend2,
            extend3, extend4, extend5, extend6, extend7, extend8, extend9);
    }

    //通用打点列名：appversion, package, channel, os, idfa, uid, gender, level, nickname, portrait
    private string GetCommonColumn(string uid)
    {
        string appversion = Application.version;
        // Only appversion, idfa, uid and level vary; package, channel, os and gender are fixed,
        // and nickname and portrait are always empty.
        string package = "1";
        string channel = "1";
        string os = "0";
        string idfa = NativeBridge.GetIDFA();
        // An empty IDFA is sent as "0"; a null one is left as it is and formats as an empty
        // column.
        if (string.Empty.Equals(idfa))
        {
            idfa = "0";
        }
        string gender = "0";
        // Read each time an event is built, so every event carries the player's current level.
        string level = SaveManager.Instance.playerLevel.ToString();
        string nickname = string.Empty;
        string portrait = string.Empty;
        return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}", appversion, package, channel, os, idfa, uid, gender,
            level, nickname, portrait);
    }

    //打点http请求
    private void StatHttpPost(string url, string log)
    {
        // The body is the JSON object {"log": line}, encoded as UTF-8 on the calling thread and
        // captured by the worker closure.
        JsonData postData = new JsonData();
        postData["log"] = log;
        byte[] data = System.Text.Encoding.UTF8.GetBytes(postData.ToJson());
        // The outer task only waits for the inner one, so the main-thread continuation below runs
        // after the post has finished or failed.
        var task = Task.Run(() =>
         {
             var timeTask = Task.Run(() =>
             {
                // Each post has a request of its own; a shared one is overwritten when events go out together.
                HttpWebRequest request = null;
                try
                {
                    // ServicePointManager is process-wide, so assigning the callback here affects
                    // every HTTPS request in the process, not just this one.
                    ServicePointManager.ServerCertificateValidationCallback = TrustCertificate;
                    Debug.Log("StatServer url ::: " + url);
                    request = (HttpWebRequest)WebRequest.Create(url);

                    request.Method = "POST";
                    // The 5000 ms limit applies to obtaining the request stream and to
                    // GetResponse; when it runs out, a WebException with Timeout status is thrown.
                    request.Timeout = 5000;
                    // ContentLength must equal the number of bytes written to the request stream
                    // below.
                    request.ContentLength = data.Length;

                     //打点代理  需要改包才可以使用
                    if (!string.IsNullOrEmpty(SaveManager.Instance.debugProxyAddress))
                    {
                        Debug.Log("打点启用代理:" + SaveManager.Instance.debugProxyAddress);
                        // Expects host:port, for example "proxyhost:8888" splits into host
                        // "proxyhost" and port 8888.
                        string[] proxy = SaveManager.Instance.debugProxyAddress.Split(':');
                        request.Proxy = new WebProxy(proxy[0],int.Parse(proxy[1]));
                    }
                    // Disposing the stream finishes the body before GetResponse sends the request.
                    using (Stream reqStream = request.GetRequestStream()){
                         reqStream.Write(data, 0, data.Length);   
                    }

                    // The response is closed at once, so its connection is released.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    // A non-null dataStream is what OnFinishStatPost treats as success.
                    dataStream = response.GetResponseStream();
                    response.Close();
                }
                 catch (WebException e)
                 {
                    // Only a timeout aborts the request and sets the flag; other network failures
                    // are logged and then dropped.
                    if (e.Status == WebExceptionStatus.Timeout)
                     {
                        Debug.Log("StatServer download Timeout!!!"); //connection timed out
                        TimeoutCallback(request, true);
                     }
                     else
                     {
                        Debug.Log("StatServer download failed!NetWorkException: " + e.Status); //NetworkException
                     }
                 }
                 return;
             });
            timeTask.Wait();
         });
        // OnFinishStatPost runs on Unity's main thread, where it may use Debug and scene objects.
        task.ContinueInMainThreadWith(OnFinishStatPost);
    }

    public void OnFinishStatPost(U3D.Threading.Tasks.Task t)
    {
        // Failure is judged only by dataStream being null; no other use is made of the result.
        if (t.IsCompleted && dataStream == null)
        {
            Debug.Log("StatServer download fail!");
            return;
        }
    }

    /// <summary>
    /// Called from the timeout branch with the failed request; Abort cancels any I/O still pending
    /// on it before the static flag is set.
    /// </summary>
    private void TimeoutCallback(object state, bool timeout)
    {
        if (timeout)
        {
            HttpWebRequest request = state as HttpWebRequest;
            if (request != null)
            {
                request.Abort();
            }
            TimeOut = true;
        }
    }

    private static bool TrustCertificate(object sender, X509Certificate x509Certificate,
            X509Chain x509Chain, SslPolicyErrors sslPolicyErrors)
    {
        // Accepts a server certificate only when the platform's checks report no SSL policy
        // errors.
        return sslPolicyErrors == SslPolicyErrors.None;
    }
}
