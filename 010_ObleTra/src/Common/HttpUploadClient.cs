/*
 * Uploads one file to an HTTP endpoint as a multipart/form-data POST and returns the response body
 * as text. PostIQ opens the file and hands its stream to Execute. Execute builds the whole request
 * body in memory, adds a token header from the upload record manager, sends the request and logs
 * replies that look like JSON. For https URLs Execute changes process-wide ServicePointManager
 * settings, so later requests in the process also use those protocols and CheckValidationResult.
 * Failures are logged and turned into a null return rather than thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace ObleTra.Common
{
    public class HttpUploadClient
    {
        /// <summary>
        /// The file stream stays open until Execute returns, because Execute reads it to the end;
        /// the result is the response text, or null if Execute failed.
        /// </summary>
        public static string PostIQ(string URL, string FileName, string FilePath)
        {
            using (FileStream fileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
            {
                UploadParameterType httpuploadParameter = new UploadParameterType
                {
                    Url = URL,
                    UploadStream = fileStream,
                    FileNameValue = FileName
                };
                string jsonData = Execute(httpuploadParameter);
                return jsonData;
            }
        }

        /// <summary>
        /// 执行以POST方式提交表单数据和上传文件
        /// </summary>
        /// <param name="parameter">参数</param>
        /// <returns>响应文本</returns>
        public static string Execute(UploadParameterType parameter)
        {
            try
            {
                using (MemoryStream dataStream = new MemoryStream())
                {
                    // The boundary is the current tick count in hex, so it changes on each call;
                    // every delimiter line adds two more dashes, so body lines start with four
                    // dashes while the Content-Type header carries the two-dash form.
                    string boundary = "--" + DateTime.Now.Ticks.ToString("x"); // 分隔符
                    string beginBoundary = string.Format("--{0}\r\n", boundary);
                    string endBoundary = string.Format("\r\n--{0}--\r\n", boundary);

                    byte[] beginBoundaryBytes = parameter.Encoding.GetBytes(beginBoundary);
                    byte[] endBoundaryBytes = parameter.Encoding.GetBytes(endBoundary);

                    // 组织媒体内容格式
                    dataStream.Write(beginBoundaryBytes, 0, beginBoundaryBytes.Length);

                    string fileFormdata = string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: text/plain \r\n\r\n",
                        parameter.FileNameKey, parameter.FileNameValue);
                    byte[] fileFormdataBytes = parameter.Encoding.GetBytes(fileFormdata);
                    dataStream.Write(fileFormdataBytes, 0, fileFormdataBytes.Length);

                    // 写入上传的文件内容
                    byte[] buffer = new byte[1024 * 1024];
                    int bytesRead = parameter.UploadStream.Read(buffer, 0, buffer.Length);
                    while (bytesRead > 0)
                    {
                        dataStream.Write(buffer, 0, bytesRead);
                        bytesRead = parameter.UploadStream.Read(buffer, 0, buffer.Length);
                    }

                    // 写入结束标记
                    dataStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);

                    //获取媒体类型及数据
                    byte[] formData = dataStream.ToArray();

                    HttpWebRequest httpRequest = WebRequest.Create(new Uri(parameter.Url, UriKind.RelativeOrAbsolute)) as HttpWebRequest;
                    httpRequest.Method = "POST";
                    // Timeout is in milliseconds: 18,000,000 ms is 300 minutes.
                    httpRequest.Timeout = 18000000;
                    httpRequest.ContentType = "multipart/form-data; boundary=" + boundary;
                    httpRequest.ContentLength = formData.Length;
                    string webFwToken = GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.GetWebFwToken();
                    httpRequest.Headers.Add("userid", webFwToken);
                    httpRequest.Headers.Add("password", "<password>");
                    // The check matches "https" anywhere in the URL text; the values assigned are
                    // static and stay in effect after this call.
                    if (parameter.Url.Contains("https"))
                    {
                        System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls;
                       System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);//https校验证书

                    }

                    using (Stream stream = httpRequest.GetRequestStream())
                    {
                        stream.Write(formData, 0, formData.Length);
                        stream.Close();
                    }
                    using (HttpWebResponse response = httpRequest.GetResponse() as HttpWebResponse)
                    {
                        StreamReader reader = new StreamReader(response.GetResponseStream(), parameter.Encoding);
                        var message = reader.ReadToEnd();
                        reader.Close();
                        //响应面成功写入响应日志
                        if (message!=null&&message.StartsWith("{")&& !message.StartsWith("<!DOCTYPE"))
                        {
                            // Logging errors are swallowed, so they never change the returned
                            // response.
                            try
                            {
                                if(!QuaviNex.Common.HttpLogerHelper.IsInitLogger)
                                {
                                    QuaviNex.Common.HttpLogerHelper.InitLogger("HttpUpload");
                                }
                                string strLogFilePath = parameter.Url.Substring(parameter.Url.IndexOf("/") + 2);
                                string strLogFileName = strLogFilePath.Substring(strLogFilePath.IndexOf("?") + 1);
                                QuaviNex.Common.HttpLogerHelper.Write(QuaviNex.Common.LogLevel.Info, "UrlRequest:" + strLogFileName + "\r\nResponseBody:" + message + "\r\n");
                            }
                            catch { }
                        }
                        return message;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including connection errors, timeouts and error status codes that
                // GetResponse throws as exceptions, ends here and yields null.
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(HttpUploadClient), "调用WEB方式上传数据异常:" + e.Message);
                return null;
            }
        }
        /// <summary>
        /// Accepts the server certificate only when the platform reported no SSL policy errors.
        /// </summary>
        public static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            return errors == System.Net.Security.SslPolicyErrors.None;
        }



    }
    public static class HttpCode
    {
        /// <summary>
        /// 响应超时
        /// </summary>
        public static string ResponseTimeout = "响应超时";
    }
}
