/*
 * Fetches the ad configuration once at startup. A JSON body holding the app version is posted to
 * the ad endpoint on a background task, and the reply is parsed into AdConf back on the main
 * thread. The worker thread leaves the response stream in a field, and OnFinishAdConfigDownload
 * reads that field after the continuation switches to the main thread. A null stream there counts
 * as a failed download. The static flags adConfigGetAlready and TimeOut report the outcome to
 * other code.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using LitJson;
using U3D.Threading.Tasks;
using UnityEngine;

/// <summary>
/// JsonMapper.ToObject fills these properties by matching their names to the JSON keys of the
/// reply, and all of them are read as strings.
/// </summary>
[System.Serializable]
public class AdConf
{
    public string bannerAd { get; set; }
    public string screenAd { get; set; }
    public string arenaActiveLevel { get; set; }
    public string arenaTime { get; set; }
    public string aiRevive { get; set; }
}

public class AdServer : MonoBehaviour
{
    /// <summary>
    /// True only after a reply whose bannerAd is non-empty, and reset to false when it is empty.
    /// </summary>
    public static bool adConfigGetAlready = false;
    /// <summary>
    /// Raised by the worker on a timeout, and again on the main thread whenever no response stream
    /// arrived.
    /// </summary>
    public static bool TimeOut = false;

    public static string adUrl = "https://game-api.example/minigame/beetleB";
    public static AdConf adConf;
    private HttpWebRequest request;
    private HttpWebResponse response;
    /// <summary>
    /// Written by the worker thread and read by the main-thread continuation; it stays null if the
    /// request threw.
    /// </summary>
    private Stream dataStream;

    public string Version = "1.0.0";
    
    void Start()
    {
        this.Version = Application.version;
        adUrl = "https://game-api.example/minigame/beetleB";
        JsonData data = new JsonData();
        // With app version 1.2.3 the body becomes {"version":"1.2.3"}.
        data["version"] = this.Version;
        string s = data.ToJson();
        Debug.Log("s:"+s);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(s);
        GetAdConfPost(adUrl,bytes);
    }
    
    private void GetAdConfPost(string url,byte[] bytes)
    {
        Action task = () =>
        {
            // The inner task runs the blocking request, and the outer one waits on it so the
            // continuation fires only once the request has finished or failed.
            Task task1 = Task.Run(() =>
            {
                try
                {
                    //设置服务器证书验证回调函数
                    ServicePointManager.ServerCertificateValidationCallback = TrustCertificate;
                    Debug.Log("AdConfig download url ::: " + url);
                    request = (HttpWebRequest)WebRequest.Create(url);
                    request.Method = "POST";
                    // The timeout is in milliseconds; exceeding five seconds surfaces as a
                    // WebException with Timeout status.
                    request.Timeout = 5000;
                
                    // The length has to be set before GetRequestStream opens the body.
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
                        Debug.Log("AdConfig download Timeout!!!");
                        TimeoutCallback(request, true);
                    }
                    else
                    {
                        // Other statuses only log, so dataStream stays null and the continuation
                        // reports failure.
                        Debug.Log ("AdConfig download failed!NetWorkException: " + ex.Status);
                    }
                }
            });
                
            task1.Wait();
            return;
        };
        Task.Run(task).ContinueInMainThreadWith(OnFinishAdConfigDownload);
    }
    
    
    public void OnFinishAdConfigDownload(Task t)
    {
        if(t.IsCompleted)
        {
            if (dataStream == null)
            {
                Debug.Log("AdConfig download fail!");
                TimeOut = true;
                return;
            }
        
            StreamReader reader = new StreamReader (dataStream);
            string s = reader.ReadToEnd();
            Debug.Log("AdConfig data:"+s);
            // A reply such as {"screenAd":"x"} leaves bannerAd null, so adConfigGetAlready ends up
            // false.
            adConf = JsonMapper.ToObject<AdConf>(s);
            string bannerAd = adConf.bannerAd;
            string screenAd = adConf.screenAd;
            Debug.Log("adConf bannerAd:"+bannerAd);
            Debug.Log("adConf screenAd:"+screenAd);
            if (string.IsNullOrEmpty(bannerAd))
            {
                adConfigGetAlready = false;
            }
            else
            {
                adConfigGetAlready = true;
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
