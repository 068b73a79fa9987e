using System;
using System.IO;
using System.Net.Http;

namespace FlyClock
{
    public class HttpUpload
    {
        /// <summary>
        /// 上传文件，返回服务器的应答；请求失败时返回错误信息
        /// </summary>
        public static string uploadFile(string filePath, string softName, int type)
        {
            // Any failure, including a missing file or no server, is returned as text rather than
            // thrown.
            try
            {
                using (HttpClient client = new HttpClient())
                using (MultipartFormDataContent form = new MultipartFormDataContent())
                {
                    form.Add(new StringContent(softName), "softName");
                    form.Add(new StringContent(type.ToString()), "type");
                    form.Add(new ByteArrayContent(File.ReadAllBytes(filePath)), "file", Path.GetFileName(filePath));
                    // .Result blocks the calling thread until the reply arrives.
                    HttpResponseMessage rsp = client.PostAsync(CommonFuns.getFCAvailableURL() + "/upload.php", form).Result;
                    return rsp.Content.ReadAsStringAsync().Result;
                }
            }
            catch (Exception ex)
            {
                // .Result wraps failures in an AggregateException, so the inner exception holds
                // the useful message.
                return (ex.InnerException ?? ex).Message;
            }
        }
    }
}
