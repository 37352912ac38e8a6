/*
 * Registers or logs in the player with the game server. Start chooses registration when
 * SaveManager holds no uid, and otherwise logs in with that uid; both paths post a small JSON body
 * through DoPost. DoPost runs the blocking HTTPS request on a worker task and hands completion to
 * the main thread. There, OnFinishGameDownload takes the shared response stream, parses it into
 * GameModel and acts on the act code. A registration reply stores the returned uid and reports to
 * StatServer, and a login reply reports the login.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using LitJson;
using U3D.Threading.Tasks;
using UnityEngine;

[System.Serializable]
public class GameModel
{
    /// <summary>
    /// Reply codes: 1 means registration, 2 means login, 0 leaves GetAlready false, and any other
    /// value only logs an error.
    /// </summary>
    public int act { get; set; }
    public string uid { get; set; }
    public string sync { get; set; }
}

public class GameServer : MonoBehaviour
{
    /// <summary>
    /// Whichever instance runs Awake last becomes Instance.
    /// </summary>
    public static GameServer Instance { get; private set; }
    /// <summary>
    /// Set true for every nonzero act, including unknown codes that only log an error.
    /// </summary>
    public static bool GetAlready = false;
    public static bool TimeOut = false;

    public static string gameUrl = "https://game-api.example/beetleB/android/game";
    public GameModel gameModel;
    private HttpWebRequest request;
    private HttpWebResponse response;
    /// <summary>
    /// Filled by the worker thread, then read and cleared on the main thread.
    /// </summary>
    private Stream dataStream;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        gameUrl = "https://game-api.example/beetleB/android/game";
        // A null or empty uid means no registration has been stored yet, as on a first launch.
        if (string.IsNullOrEmpty(SaveManager.Instance.uid))
        {
            Reg();
        }
        else
        {
            Login();   
        }
    }
    
    public void Reg()
    {
        //注册
        JsonData data = new JsonData();
        // The body {"act":1} carries no uid; the reply supplies one.
        data["act"] = 1;
        string s = data.ToJson();
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(s);
        DoPost(gameUrl,bytes);
    }

    public void Login()
    {
        //登录
        JsonData data = new JsonData();
        data["act"] = 2;
        data["uid"] = SaveManager.Instance.uid;
        string s = data.ToJson();
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(s);
        DoPost(gameUrl,bytes);
    }
    
    private void DoPost(string url,byte[] bytes)
    {
        Action task = () =>
        {
            Task task1 = Task.Run(() =>
            {
                try
                {
                    //设置服务器证书验证回调函数
                    ServicePointManager.ServerCertificateValidationCallback = TrustCertificate;
                    Debug.Log("GameServer url ::: " + url);
                    // The request is kept in a field so the timeout handler can abort it.
                    request = (HttpWebRequest)WebRequest.Create(url);
                    request.Method = "POST";
                    request.Timeout = 5000;

                    request.ContentLength = bytes.Length;
                    using (Stream post = request.GetRequestStream())
                    {
                        post.Write(bytes, 0, bytes.Length);
                    }

                    response = (HttpWebResponse)request.GetResponse();
                    dataStream = response.GetResponseStream();
                }
                catch (WebException ex)
                {
                    if (ex.Status == WebExceptionStatus.Timeout)
                    {
                        Debug.Log("GameServer download Timeout!!!");
                        TimeoutCallback(request, true);
                    }
                    else
                    {
                        Debug.Log ("GameServer download failed!NetWorkException: " + ex.Status);
                    }
                }
            });
                
            task1.Wait();
            return;
        };
        Task.Run(task).ContinueInMainThreadWith(OnFinishGameDownload);
    }

    public void OnFinishGameDownload(Task t)
    {
        if(t.IsCompleted)
        {
            // This is null when the request threw or an earlier answer already consumed it; unlike
            // AdServer, TimeOut is not set here.
            if (dataStream == null)
            {
                Debug.Log("GameServer download fail!");
                return;
            }

            StreamReader reader = new StreamReader (dataStream);
            string s = reader.ReadToEnd();
            // Taken once: a second answer in the same frame would find it read out.
            dataStream = null;
            Debug.Log("GameModel data:"+s);
            gameModel = JsonMapper.ToObject<GameModel>(s);
            int act = gameModel.act;
            string uid = gameModel.uid;
            string sync = gameModel.sync;
            Debug.Log("act:" + act + " uid:" + uid + " sync:" + sync);
            // For example, {"act":1,"uid":"u7"} sets GetAlready, saves u7 and reports GameReg,
            // while {"act":0} clears GetAlready.
            if (act != 0)
            {
                GetAlready = true;
                //注册
                if (act == 1)
                {
                    // Once this uid is saved, later runs of Start take the Login branch instead of
                    // registering again.
                    SaveManager.Instance.SaveUid(uid);
                    StatServer.Instance.GameReg();
                }
                //登录
                else if (act == 2)
                {
                    StatServer.Instance.GameLogin();
                }
                else
                {
                    Debug.LogError("game act error:"+act);
                }
            }
            else
            {
                GetAlready = false;
            }
        }
    }
    
    /// <summary>
    /// A null or non-request state skips Abort, but TimeOut is still raised.
    /// </summary>
    private void TimeoutCallback(object state, bool timeout)
    {
        if (timeout) {
            HttpWebRequest request = state as HttpWebRequest;
            if (request != null) {
                request.Abort();
            }
            TimeOut = true;
        }
    }
    
    /// <summary>
    /// Accepts a server certificate only when the SSL policy check reported no errors.
    /// </summary>
    private static bool TrustCertificate(object sender, X509Certificate x509Certificate, X509Chain x509Chain, SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == SslPolicyErrors.None;
    }
}
