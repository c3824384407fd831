using Microsoft.Deployment.WindowsInstaller;
using System.Net.Http;
using System;
using System.Threading.Tasks;
using System.Xml;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.IO;
using System.Drawing;

namespace MideVio
{
    class HTTPHelper
    {
        public static bool OutSideHours(DateTime nowTime, string[] values)
        {
            DateTime endTime = default(DateTime);
            return OutSideHoursEndTime(nowTime, values, ref endTime);
        }

        public static bool OutSideHoursEndTime(DateTime nowTime, string[] values, ref DateTime endTime)
        {
            DateTime tryTime = DateTime.Parse(values[7]);
            int iduration = Convert.ToInt32(values[8]);

            if (values[(int)DateTime.Today.DayOfWeek] == "1")
            {
                endTime = tryTime.AddMinutes(iduration);
                if (nowTime >= tryTime && nowTime <= endTime)
                    return false;
            }

            int previousday = ((int)DateTime.Today.DayOfWeek) - 1;
            if (previousday < 0)
                previousday = 6;


            if (values[previousday] == "1")
            {
                tryTime = tryTime.AddDays(-1);
                endTime = tryTime.AddMinutes(iduration);
                if (nowTime >= tryTime && nowTime <= endTime)
                    return false;
            }


            return true;
        }
        public static bool PostOCRAdminMessage(string url, string api, string action, string parameter, out string retString)
        {

            StringContent content = new StringContent(ZaldaNex.ObriLinDes3Strings.Encrypt(String.Join("|", action, parameter)));
            return UrlPost(url, api, content, out retString);
        }


        private static async Task<string> taskPost(Uri uri, string api, StringContent content)
        {
            string retString = string.Empty;
            using (var client = new HttpClient())
            {
                client.BaseAddress = uri;
                var response = await client.PostAsync(api, content);
                if (!response.IsSuccessStatusCode)
                    throw new Exception("Exit code " + response.StatusCode);
                retString = await response.Content.ReadAsStringAsync();
            }
            return retString;
        }

        public static string UrlMP4Post(string siteUrl, string api, string path, int fsrckey)
        {
            ServicePointManager.CheckCertificateRevocationList = false;
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            var task = Task.Run(() => taskMP4Post(new Uri(siteUrl), api, path, fsrckey));
            task.Wait();
            return task.Result;
        }

        internal static bool UrlMP4Post(string siteUrl, string api, string path, int fsrckey, out string retString)
        {
            retString = string.Empty;
            try
            {
                retString = UrlMP4Post(siteUrl, api, path, fsrckey);
            }
            catch (Exception ex)
            {
                retString = ex.Message;
                if (ex.InnerException != null)
                    retString = ex.InnerException.Message;
                retString = "URLPost " + siteUrl + " " + api + " failed: " + retString;
                return false;
            }
            return true;

        }
        internal static string UrlPost(string siteUrl, string api, StringContent content)
        {
            ServicePointManager.CheckCertificateRevocationList = false;
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            var task = Task.Run(() => taskPost(new Uri(siteUrl), api, content));
            task.Wait();
            return task.Result;
        }

        internal static NewStruct UrlPostTuple(string siteUrl, string api, StringContent content, out string retString)
        {
            retString = string.Empty;
            try
            {
                retString = UrlPost(siteUrl, api, content);
            }
            catch (Exception ex)
            {
                retString = ex.Message;
                if (ex.InnerException != null)
                    retString = ex.InnerException.Message;
                retString = "URLPost " + siteUrl + api + " failed: " + retString;
                return new NewStruct
                {
                    hasError = true
                };
            }
            return new NewStruct
            {
                hasError = false,
                jsonResult = retString
            };
        }

        internal static bool UrlPost(string siteUrl, string api, StringContent content, out string retString)
        {
            retString = string.Empty;
            try
            {
                retString = UrlPost(siteUrl, api, content);
            }
            catch (Exception ex)
            {
                retString = ex.Message;
                if (ex.InnerException != null)
                    retString = ex.InnerException.Message;
                retString = "URLPost " + siteUrl + " " + api + " " + content.ReadAsStringAsync().Result  + " Failed: " + retString;
                return false;
            }
            return true;

        }



        private static async Task<string> taskGet(Uri u)
        {
            string result=string.Empty;
            using (var client = new HttpClient())
            {
                result = await (await client.GetAsync(u)).Content.ReadAsStringAsync();
            }
            return result;
        }

        internal static string UrlGet(string siteUrl)
        {
            ServicePointManager.CheckCertificateRevocationList = false;
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            var task = Task.Run(() => taskGet(new Uri(siteUrl)));
            task.Wait();
            return task.Result;
        }

        internal static bool XMLUrlGet(string siteUrl, ref XmlDocument xmlOut)
        {
            string respStr = UrlGet(siteUrl);
            if (respStr == string.Empty)
                return false;
            xmlOut.LoadXml(respStr);
            XmlNodeList xnodes = xmlOut.GetElementsByTagName("response");
            if (xnodes != null)
            {
                if (xnodes.Count > 0 && xnodes[0].Attributes[0].Name == "status" && xnodes[0].Attributes[0].Value == "success")
                    return true;
            }
            return false;
        }

        internal static string CleanUrlForLog(string siteurl, string sshpass, string password)
        {
            if (password.Length > 0)
                if (siteurl.Contains(password))
                    siteurl = siteurl.Replace(password, @"xxxxxxxx");
            if (sshpass.Length > 0)
                if (siteurl.Contains(sshpass))
                    siteurl = siteurl.Replace(sshpass, @"xxxxxxxx");
            return siteurl;
        }

        internal static string FindTagValueByKey(XmlDocument xmlDocument, string key)
        {
            XmlNodeList resultList = xmlDocument.GetElementsByTagName(key);
            if (resultList == null || resultList.Count == 0)
                throw new Exception("FindTagValueByKey " + key + " not found");
            return resultList[0].InnerText;
        }

        public static string GetRequestPostData(HttpListenerRequest request)
        {
            if (!request.HasEntityBody)
            {
                return null;
            }
            using (System.IO.Stream body = request.InputStream) // here we have data  
            {
                using (var reader = new System.IO.StreamReader(body, request.ContentEncoding))
                {
                    return reader.ReadToEnd();
                }
            }
        }
        public static async Task<string> taskMP4Post(Uri uri, string api, string path, int fsrckey)
        {
            using (var multipartFormContent = new MultipartFormDataContent())
            {
                var ifile = new FileInfo(path);
                // Add the file
                using (var fileStreamContent = new StreamContent(File.OpenRead(path)))
                {
                    fileStreamContent.Headers.ContentType = new MediaTypeHeaderValue("video/mp4");
                    multipartFormContent.Add(fileStreamContent, name: "file", fileName: ifile.Name);
                    multipartFormContent.Add(new StringContent(fsrckey.ToString()),name:"fsrckey");

                    using (var httpClient = new HttpClient())
                    {
                        httpClient.BaseAddress = uri;

                        // Actually do the upload
                        var httpResponseMessage = await httpClient.PostAsync(api, multipartFormContent);

                        httpResponseMessage.EnsureSuccessStatusCode();

                        return await httpResponseMessage.Content.ReadAsStringAsync();
                    }
                }
            }
        }


        public static string ImageToBase64(string path)
        {
            // Convert Image to byte[]
            using (Image image = Image.FromFile(path))
            using (MemoryStream m = new MemoryStream())
            {
                image.Save(m, image.RawFormat);
                byte[] imageBytes = m.ToArray();

                // Convert byte[] to Base64 String
                return Convert.ToBase64String(imageBytes);
            }
        }

        public static Image Base64ToImage(string base64String)
        {
            // Convert Base64 String to byte[]
            byte[] imageBytes = Convert.FromBase64String(base64String);
            using (MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length))
            {
                // Write the correct bytes into the stream
                ms.Write(imageBytes, 0, imageBytes.Length);

                // Convert byte[] to Image
                return Image.FromStream(ms, true);
            }
        }

    }

    public struct NewStruct
    {
        public  bool hasError;
        public  string jsonResult;

        public NewStruct(bool hasError, string jsonResult)
        {
            this.hasError = hasError;
            this.jsonResult = jsonResult;
        }

        public override bool Equals(object obj)
        {
            return obj is NewStruct other &&
                   hasError == other.hasError &&
                   jsonResult == other.jsonResult;
        }

        public override int GetHashCode()
        {
            return unchecked((-1980072083 * -1521134295 + hasError.GetHashCode()) * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(jsonResult));
        }



        public void Deconstruct(out bool hasError, out string jsonResult)
        {
            hasError = this.hasError;
            jsonResult = this.jsonResult;
        }
    }
}
