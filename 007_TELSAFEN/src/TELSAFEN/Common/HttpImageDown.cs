/*
 * Downloads an image over HTTP without blocking the caller and passes its bytes to subscribers.
 * OnRequest records the URL and starts a GET request. ResponseCallback later copies the whole body
 * into memory and raises OnRequestComplected, or logs the failure and raises it with null.
 */
using System;
using System.Net;
using System.IO;

namespace TelsaFen.Common
{
    /// <summary>
    /// 图片请求完成后触发
    /// </summary>
    /// <param name="httpImageDown">每个文件的HTTP请求属性</param>
    public delegate void RequestComplectedEventHandle(HttpImageDown httpImageDown, byte[] byts);

    public class HttpImageDown
    {
        /// <summary>
        /// Handlers run on the response callback thread, not on the thread that called OnRequest.
        /// </summary>
        public event RequestComplectedEventHandle OnRequestComplected;

        private string _Url;
        public string Url{
            get { return _Url; }
            set { _Url = value; }
        }

        public void OnRequest(string url)
        {
            Url = url;

            HttpWebRequest req = System.Net.WebRequest.Create(url) as HttpWebRequest;
            req.Method = "GET";
            req.Timeout = 60000;

            // Returns at once; the request is passed as async state so the callback can end it.
            req.BeginGetResponse(new AsyncCallback(ResponseCallback), req);
        }

        private void ResponseCallback(IAsyncResult asyncResult)
        {
            try
            {
                HttpWebRequest req = asyncResult.AsyncState as HttpWebRequest;
                if (req != null)
                {
                    HttpWebResponse resp = (req.EndGetResponse(asyncResult) as HttpWebResponse);
                    byte[] bytes;
                    byte[] buffer = new byte[1024];
                    int count = 0;
                    using (Stream str = resp.GetResponseStream())
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Read returns 0 only at end of stream, so a 2500-byte image takes three
                        // reads of up to 1024 bytes.
                        while ((count = str.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            ms.Write(buffer, 0, count);
                        }
                        bytes = ms.ToArray();
                    }

                    RequestComplected(bytes);
                }
            }
            catch(Exception ex)
            {
                LogHelper.Error(this, "Download image error,message:" + ex.Message);
                // Handlers must check for null bytes.
                RequestComplected(null);
            }
        }
        private void RequestComplected(byte[] byts)
        {
            if (OnRequestComplected != null)
            {
                OnRequestComplected(this, byts);
            }
        }
    }
}
