// Part of the stand-in for the online service (see Program.cs): the session log upload the
// program's UploadLogManager posts (multipart/form-data with the fields sid and logSid and the
// log file).
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace ServiceReplacement
{
    public partial class Service
    {
        /// <summary>
        /// Keeps each received file as logs/&lt;login&gt;/&lt;file name&gt; in the data folder and
        /// answers response_status 0, or 1 when sid names no open session or no file came.
        /// </summary>
        private void HandleUpload(HttpListenerContext context)
        {
            // Latin-1 maps every byte to one char, so file contents pass through unchanged.
            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, latin1))
            {
                body = reader.ReadToEnd();
            }
            string boundary = "--" + Regex.Match(context.Request.ContentType ?? "", "boundary=\"?([^\";]+)").Groups[1].Value;

            string sid = null;
            JArray saved = new JArray();
            foreach (string part in body.Split(new[] { boundary }, System.StringSplitOptions.None))
            {
                int headerEnd = part.IndexOf("\r\n\r\n");
                if (headerEnd < 0)
                {
                    continue;
                }
                string headers = part.Substring(0, headerEnd);
                string content = part.Substring(headerEnd + 4);
                content = content.EndsWith("\r\n") ? content.Substring(0, content.Length - 2) : content;
                string name = Regex.Match(headers, "name=\"([^\"]*)\"").Groups[1].Value;
                Match fileName = Regex.Match(headers, "filename=\"([^\"]*)\"");
                if (!fileName.Success)
                {
                    if (name == "sid")
                    {
                        sid = Encoding.UTF8.GetString(latin1.GetBytes(content));
                    }
                    continue;
                }
                Account account = Store.SessionAccount(sid);
                if (account == null)
                {
                    break; // the form fields come before the files
                }
                string folder = Store.PathOf("logs", Store.SafeName(account.Login));
                Directory.CreateDirectory(folder);
                string file = Path.Combine(folder, Store.SafeName(Path.GetFileName(fileName.Groups[1].Value)));
                File.WriteAllBytes(file, latin1.GetBytes(content));
                saved.Add(file.Substring(Store.Folder.Length + 1));
            }
            if (saved.Count == 0)
            {
                JsonReply(context, 1, Store.SessionAccount(sid) == null ? "Invalid session." : "No file received.", null);
                return;
            }
            JsonReply(context, 0, "Log file received.", new JObject { ["files"] = saved });
        }
    }
}
