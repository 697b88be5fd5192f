// Stand-in for the Krystalware.UploadHelper library, which no package registry serves: a small
// replacement written from its one caller (UploadLogManager). It posts form fields and files as
// multipart/form-data and hands back the server's response.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace Krystalware.UploadHelper
{
    /// <summary>
    /// One file to send: the file is read from Path when the request is written.
    /// </summary>
    public class UploadFile
    {
        public UploadFile(string path)
        {
            Path = path;
            FieldName = "file";
            ContentType = "application/octet-stream";
        }

        public string Path { get; set; }
        public string FieldName { get; set; }
        public string ContentType { get; set; }
    }

    public static class HttpUploadHelper
    {
        /// <summary>
        /// Posts the fields and files with the given request and returns its response. An HTTP
        /// error status throws WebException, as GetResponse does.
        /// </summary>
        public static HttpWebResponse Upload(HttpWebRequest request, UploadFile[] files, NameValueCollection form)
        {
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;

            MemoryStream body = new MemoryStream();
            foreach (string name in form.AllKeys)
            {
                Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"\r\n\r\n" + form[name] + "\r\n");
            }
            foreach (UploadFile file in files)
            {
                Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + file.FieldName + "\"; filename=\""
                    + System.IO.Path.GetFileName(file.Path) + "\"\r\nContent-Type: " + file.ContentType + "\r\n\r\n");
                // The session log may still be open for writing by the logger.
                using (FileStream data = new FileStream(file.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    data.CopyTo(body);
                }
                Write(body, "\r\n");
            }
            Write(body, "--" + boundary + "--\r\n");

            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                body.WriteTo(stream);
            }
            return (HttpWebResponse)request.GetResponse();
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
