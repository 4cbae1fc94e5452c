// Stand-in for the phone: the app on the phone serves a web API over HTTP, and no phone exists on
// this machine. This small server answers every call the PC client makes, as the client sends and
// reads it, and does the work on its own data folder:
//   sdcard/              the phone's /mnt/sdcard
//   account.txt          the registered account (user name, then password); none = not registered
//   contacts.vcf, email.vmg, sms.vmg, bookmarks.vbm   what backup returns and restore replaces
//   battery.txt, signal.txt   battery level (0-100) and signal strength (0-4)
//   notifications.txt    one notification a line: package <TAB> text [<TAB> yyyy/MM/dd HH:mm:ss +zz00]
//   launcher.log, market.log   what applauncher and market received
//   hostname.txt         the name set by hostsetting.updateHostName
//   backup.log           the image backups cancelled or finished (gallery service)
// A POST body is read as a form only when it is sent as application/x-www-form-urlencoded, as a
// CGI form parser does.
// Usage: mono PhoneStandIn.exe <loopback address> <data folder> [--battery N] [--signal N]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace PhoneStandIn
{
    public class Program
    {
        private const string Realm = "pserver";
        private const string SdRoot = "/mnt/sdcard";
        private readonly string data;
        private readonly string nonce = NewToken();
        private readonly string token = NewToken();
        private readonly Dictionary<string, string> options;

        private Program(string data, Dictionary<string, string> options)
        {
            this.data = data;
            this.options = options;
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: PhoneStandIn <address> <data folder> [--battery N] [--signal N]");
                Environment.Exit(2);
            }
            Dictionary<string, string> options = new Dictionary<string, string>();
            for (int i = 2; i + 1 < args.Length; i += 2) options[args[i].TrimStart('-')] = args[i + 1];
            Directory.CreateDirectory(Path.Combine(args[1], "sdcard"));
            Program server = new Program(Path.GetFullPath(args[1]), options);
            TcpListener listener = new TcpListener(IPAddress.Parse(args[0]), 80);
            listener.Start();
            Console.WriteLine("listening on " + args[0] + ":80");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(delegate { server.Serve(client); });
            }
        }

        private static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }

        // ---------------------------------------------------------------- HTTP

        private class Request
        {
            public string Method, Target;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public NameValueCollection Params = new NameValueCollection();
            public byte[] File;
        }

        private class Reply
        {
            public int Status = 200;
            public string ContentType = "text/xml; charset=utf-8";
            public byte[] Body = new byte[0];
            public string Challenge;
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                Reply reply;
                try
                {
                    Request req = Read(stream);
                    if (req == null) return;
                    reply = Handle(req);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    reply = Xml("failed", "<code>1</code>");
                    reply.Status = 500;
                }
                StringBuilder head = new StringBuilder();
                head.Append("HTTP/1.1 " + reply.Status + " " + (reply.Status == 200 ? "OK" : "Error") + "\r\n");
                head.Append("Content-Type: " + reply.ContentType + "\r\n");
                head.Append("Content-Length: " + reply.Body.Length + "\r\n");
                if (reply.Challenge != null) head.Append("WWW-Authenticate: " + reply.Challenge + "\r\n");
                head.Append("Connection: close\r\n\r\n");
                byte[] h = Encoding.ASCII.GetBytes(head.ToString());
                stream.Write(h, 0, h.Length);
                stream.Write(reply.Body, 0, reply.Body.Length);
            }
        }

        private static Request Read(Stream stream)
        {
            MemoryStream buffer = new MemoryStream();
            int end = -1;
            byte[] chunk = new byte[8192];
            while (end < 0)
            {
                int n = stream.Read(chunk, 0, chunk.Length);
                if (n <= 0) return null;
                buffer.Write(chunk, 0, n);
                end = IndexOf(buffer.GetBuffer(), (int)buffer.Length, Encoding.ASCII.GetBytes("\r\n\r\n"), 0);
            }
            byte[] all = buffer.ToArray();
            string[] lines = Encoding.UTF8.GetString(all, 0, end).Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] first = lines[0].Split(' ');
            Request req = new Request { Method = first[0], Target = first[1] };
            for (int i = 1; i < lines.Length; i++)
            {
                int c = lines[i].IndexOf(':');
                if (c > 0) req.Headers[lines[i].Substring(0, c).Trim()] = lines[i].Substring(c + 1).Trim();
            }
            string lengthText;
            int length = req.Headers.TryGetValue("Content-Length", out lengthText) ? int.Parse(lengthText) : 0;
            MemoryStream body = new MemoryStream();
            body.Write(all, end + 4, all.Length - end - 4);
            while (body.Length < length)
            {
                int n = stream.Read(chunk, 0, chunk.Length);
                if (n <= 0) break;
                body.Write(chunk, 0, n);
            }
            int q = req.Target.IndexOf('?');
            if (q >= 0) req.Params.Add(HttpUtility.ParseQueryString(req.Target.Substring(q + 1), Encoding.UTF8));
            string type;
            req.Headers.TryGetValue("Content-Type", out type);
            if (type != null && type.StartsWith("multipart/form-data"))
            {
                ReadMultipart(req, body.ToArray(), type.Substring(type.IndexOf("boundary=") + 9).Trim('"'));
            }
            else if (type != null && type.StartsWith("application/x-www-form-urlencoded"))
            {
                req.Params.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body.ToArray()), Encoding.UTF8));
            }
            return req;
        }

        private static void ReadMultipart(Request req, byte[] body, string boundary)
        {
            byte[] mark = Encoding.ASCII.GetBytes("\r\n--" + boundary);
            byte[] headEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int pos = IndexOf(body, body.Length, Encoding.ASCII.GetBytes("--" + boundary + "\r\n"), 0);
            while (pos >= 0)
            {
                int start = IndexOf(body, body.Length, headEnd, pos);
                if (start < 0) break;
                string headers = Encoding.UTF8.GetString(body, pos, start - pos);
                start += headEnd.Length;
                int stop = IndexOf(body, body.Length, mark, start);
                if (stop < 0) break;
                byte[] content = new byte[stop - start];
                Array.Copy(body, start, content, 0, content.Length);
                string name = HeaderValue(headers, "name");
                if (HeaderValue(headers, "filename") != null) req.File = content;
                else if (name != null) req.Params[name] = Encoding.UTF8.GetString(content);
                pos = stop + mark.Length;
                if (pos + 2 <= body.Length && body[pos] == '-' && body[pos + 1] == '-') break;
                pos += 2;
            }
        }

        private static string HeaderValue(string headers, string key)
        {
            int i = headers.IndexOf(" " + key + "=\"");
            if (i < 0) i = headers.IndexOf(";" + key + "=\"");
            if (i < 0) return null;
            i += key.Length + 3;
            return headers.Substring(i, headers.IndexOf('"', i) - i);
        }

        private static int IndexOf(byte[] data, int length, byte[] what, int from)
        {
            for (int i = from; i <= length - what.Length; i++)
            {
                int j = 0;
                while (j < what.Length && data[i + j] == what[j]) j++;
                if (j == what.Length) return i;
            }
            return -1;
        }

        // ---------------------------------------------------------------- authentication

        private string[] Account()
        {
            string path = Path.Combine(data, "account.txt");
            if (!File.Exists(path)) return null;
            string[] lines = File.ReadAllLines(path);
            return lines.Length >= 2 ? lines : null;
        }

        private bool Authorized(Request req, string[] account)
        {
            string auth;
            if (!req.Headers.TryGetValue("Authorization", out auth) || !auth.StartsWith("Digest ")) return false;
            Dictionary<string, string> f = new Dictionary<string, string>();
            foreach (string part in SplitDigest(auth.Substring(7)))
            {
                int eq = part.IndexOf('=');
                if (eq > 0) f[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim().Trim('"');
            }
            string user, nc, cnonce, qop, response, uri, n;
            if (!f.TryGetValue("username", out user) || !f.TryGetValue("response", out response) ||
                !f.TryGetValue("uri", out uri) || !f.TryGetValue("nonce", out n) || n != nonce || user != account[0]) return false;
            string ha1 = Md5(user + ":" + Realm + ":" + account[1]);
            string ha2 = Md5(req.Method + ":" + uri);
            string expected = f.TryGetValue("qop", out qop) && f.TryGetValue("nc", out nc) && f.TryGetValue("cnonce", out cnonce)
                ? Md5(ha1 + ":" + n + ":" + nc + ":" + cnonce + ":" + qop + ":" + ha2)
                : Md5(ha1 + ":" + n + ":" + ha2);
            return expected == response;
        }

        private static IEnumerable<string> SplitDigest(string text)
        {
            bool quoted = false;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '"') quoted = !quoted;
                else if (text[i] == ',' && !quoted) { yield return text.Substring(start, i - start); start = i + 1; }
            }
            yield return text.Substring(start);
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        // ---------------------------------------------------------------- dispatch

        private Reply Handle(Request req)
        {
            string service = req.Params["service"], method = req.Params["method"];
            Console.WriteLine(req.Method + " " + service + "." + method);
            string[] account = Account();
            if (account != null && !Authorized(req, account))
            {
                Reply challenge = Xml("failed", "<code>401</code>");
                challenge.Status = 401;
                challenge.Challenge = "Digest realm=\"" + Realm + "\", nonce=\"" + nonce + "\", qop=\"auth\", algorithm=MD5";
                return challenge;
            }
            if (account == null && (service == "devicestatus" || service == "notification"))
            {
                Reply cleared = Xml("failed", "<code>501</code>");
                cleared.Status = 501;
                return cleared;
            }
            bool needsToken = service == "hostsetting" || service == "userAccount" || service == "backup" ||
                              (service == "gallery" && method != "downloadFile") ||
                              (service == "filesystem" && method != "listFiles" && method != "readFileData");
            if (needsToken && req.Params["apiToken"] != token)
            {
                if (req.Method == "GET")
                {
                    Reply forbidden = Xml("failed", "<code>20000</code>");
                    forbidden.Status = 403;
                    return forbidden;
                }
                return Xml("failed", "<code>20000</code>");
            }
            switch (service + "." + method)
            {
                case "apiToken.getToken":
                    return Xml("success", "<token>" + token + "</token><expire>600</expire>");
                case "userAccount.register":
                    File.WriteAllLines(Path.Combine(data, "account.txt"), new[] { req.Params["id"], req.Params["password"] });
                    return Xml("success", "");
                case "hostsetting.updateHostName":
                    File.WriteAllText(Path.Combine(data, "hostname.txt"), req.Params["hostName"]);
                    return Xml("success", "");
                case "devicestatus.getPropertyValueAsync":
                    return Xml("success", "<getProperty>" + Property(req.Params["property"]) + "</getProperty>");
                case "notification.getNotifications":
                    return Xml("success", Notifications());
                case "notification.getNotificationUpdateInfo":
                    return Xml("success", "<updateInfo>" + (Updated(req.Params["fromWhen"]) ? "true" : "false") + "</updateInfo>");
                case "applauncher.launchApplication":
                    File.AppendAllText(Path.Combine(data, "launcher.log"), req.Params["appURI"] + "\n");
                    return Xml("success", "");
                case "market.findApp":
                    File.AppendAllText(Path.Combine(data, "market.log"), req.Params["filter"] + "\n");
                    return Xml("success", "");
                case "backup.backup":
                    return Backup(req.Params["resultType"], req.Params["dataType"]);
                case "backup.restore":
                    return Restore(req.Params["objectType"], req.File);
                default:
                    if (service == "filesystem") return FileSystem(method, req);
                    if (service == "gallery") return Gallery(method, req);
                    return Xml("failed", "<code>1</code>");
            }
        }

        private static Reply Xml(string result, string rest)
        {
            return new Reply
            {
                Body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><response><result>" + result + "</result>" +
                                              (result == "failed" && !rest.Contains("<code>") ? "<code>1</code>" : "") + rest + "</response>")
            };
        }

        // ---------------------------------------------------------------- device status, notifications

        private string Property(string name)
        {
            switch (name)
            {
                // A real phone reports its measured battery level and signal strength, while here
                // both stay fixed for the run: the --battery or --signal option wins, then
                // battery.txt or signal.txt, else 100 and 4.
                case "batteryLevel": return Setting("battery", "100");
                case "signalStrength": return Setting("signal", "4");
                default: return Format(DateTime.Now);
            }
        }

        private string Setting(string name, string fallback)
        {
            string value;
            if (options.TryGetValue(name, out value)) return value;
            string path = Path.Combine(data, name + ".txt");
            return File.Exists(path) ? File.ReadAllText(path).Trim() : fallback;
        }

        private static string Format(DateTime time)
        {
            return time.ToString("yyyy/MM/dd HH:mm:ss zz00", CultureInfo.InvariantCulture);
        }

        private string NotificationsPath { get { return Path.Combine(data, "notifications.txt"); } }

        private string Notifications()
        {
            StringBuilder sb = new StringBuilder("<notifications>");
            if (File.Exists(NotificationsPath))
            {
                foreach (string line in File.ReadAllLines(NotificationsPath))
                {
                    string[] f = line.Split('\t');
                    if (f.Length < 2) continue;
                    string when = f.Length > 2 ? f[2] : Format(File.GetLastWriteTime(NotificationsPath));
                    sb.Append("<notification><pkg>" + SecurityElement(f[0]) + "</pkg><id>1</id><tickerText>" + SecurityElement(f[1]) +
                              "</tickerText><when>" + SecurityElement(when) + "</when></notification>");
                }
            }
            return sb.Append("</notifications>").ToString();
        }

        private bool Updated(string fromWhen)
        {
            DateTime from;
            if (!File.Exists(NotificationsPath) ||
                !DateTime.TryParseExact(fromWhen, "yyyy/MM/dd HH:mm:ss zz00", CultureInfo.InvariantCulture, DateTimeStyles.None, out from)) return true;
            return File.GetLastWriteTime(NotificationsPath) > from;
        }

        private static string SecurityElement(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }

        // ---------------------------------------------------------------- backup

        private string BackupFile(string type, string dataType)
        {
            switch (type)
            {
                case "vcard": return "contacts.vcf";
                case "vbookmark": return "bookmarks.vbm";
                case "vmessage": return dataType == "2" ? "sms.vmg" : "email.vmg";
                default: return null;
            }
        }

        private Reply Backup(string type, string dataType)
        {
            string name = BackupFile(type, dataType);
            if (name == null) return Xml("failed", "");
            string path = Path.Combine(data, name);
            return new Reply { ContentType = "text/x-" + type, Body = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0] };
        }

        private Reply Restore(string type, byte[] content)
        {
            if (content == null) return Xml("failed", "");
            // Restore carries no dataType: an SMS vMessage is told from mail by its own X-IRMC-BOX or TYPE line.
            string text = Encoding.UTF8.GetString(content).ToUpperInvariant();
            string name = BackupFile(type, type == "vmessage" && (text.Contains("TYPE:SMS") || text.Contains("X-IRMC-BOX:SMS")) ? "2" : "1");
            if (name == null) return Xml("failed", "");
            File.WriteAllBytes(Path.Combine(data, name), content);
            return Xml("success", "");
        }

        // ---------------------------------------------------------------- gallery and image backup

        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };
        private static readonly string[] MovieExtensions = { ".mp4", ".3gp", ".avi", ".mov", ".wmv" };
        private readonly Dictionary<string, bool> backups = new Dictionary<string, bool>();

        private Reply Gallery(string method, Request req)
        {
            lock (backups)
            {
                switch (method)
                {
                    case "getMediaFileList":
                        // type 3 = images, 2 = movies; the capture time is the file's write time.
                        string[] extensions = req.Params["type"] == "3" ? ImageExtensions : MovieExtensions;
                        string root = Path.Combine(data, "sdcard");
                        StringBuilder sb = new StringBuilder("<files>");
                        int id = 0;
                        foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                        {
                            string ext = Path.GetExtension(file).ToLowerInvariant();
                            if (Array.IndexOf(extensions, ext) < 0) continue;
                            string when = File.GetLastWriteTime(file).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                            sb.Append("<file><id>" + (++id) + "</id><name>" + SecurityElement(SdRoot + file.Substring(root.Length).Replace('\\', '/')) +
                                      "</name><size>" + new FileInfo(file).Length + "</size><modified>" + when + "</modified><date>" + when +
                                      "</date><mimeType>" + (req.Params["type"] == "3" ? "image/" : "video/") + ext.Substring(1) + "</mimeType><isDrm>0</isDrm></file>");
                        }
                        return Xml("success", sb.Append("</files>").ToString());
                    case "startBackup":
                        string backupId = NewToken();
                        backups[backupId] = true;
                        return Xml("success", "<backupId>" + backupId + "</backupId>");
                    case "downloadFile":
                        // A file is read only within a running backup session; 409 = the session ended.
                        if (req.Params["backupId"] == null || !backups.ContainsKey(req.Params["backupId"])) return new Reply { Status = 409 };
                        string path = Local(req.Params["absolutePath"]);
                        if (path == null || !File.Exists(path)) return new Reply { Status = 404 };
                        return new Reply { ContentType = "application/octet-stream", Body = File.ReadAllBytes(path) };
                    case "cancelBackup":
                    case "finishBackup":
                        File.AppendAllText(Path.Combine(data, "backup.log"), method + " " + req.Params["reason"] + "\n");
                        return Xml(req.Params["backupId"] != null && backups.Remove(req.Params["backupId"]) ? "success" : "failed", "");
                    default:
                        return Xml("failed", "");
                }
            }
        }

        // ---------------------------------------------------------------- file system

        private string Local(string devicePath)
        {
            if (devicePath == null) return null;
            devicePath = devicePath.TrimEnd('/');
            if (devicePath != SdRoot && !devicePath.StartsWith(SdRoot + "/")) return null;
            string root = Path.Combine(data, "sdcard");
            string local = Path.GetFullPath(root + devicePath.Substring(SdRoot.Length));
            return local.StartsWith(root) ? local : null;
        }

        private Reply FileSystem(string method, Request req)
        {
            string path = Local(req.Params["absolutePath"]);
            if (path == null) return Xml("failed", "");
            switch (method)
            {
                case "listFiles":
                    if (!Directory.Exists(path)) return Xml("failed", "");
                    StringBuilder sb = new StringBuilder("<files>");
                    string device = req.Params["absolutePath"].TrimEnd('/');
                    foreach (string entry in Directory.GetFileSystemEntries(path))
                    {
                        bool dir = Directory.Exists(entry);
                        sb.Append("<file><absolutePath>" + SecurityElement(device + "/" + Path.GetFileName(entry)) + "</absolutePath><isDirectory>" +
                                  (dir ? "true" : "false") + "</isDirectory><filesize>" + (dir ? 0 : new FileInfo(entry).Length) +
                                  "</filesize><modified>" + File.GetLastWriteTime(entry).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) +
                                  "</modified></file>");
                    }
                    return Xml("success", sb.Append("</files>").ToString());
                case "readFileData":
                    if (!File.Exists(path)) return new Reply { Status = 404 };
                    return new Reply { ContentType = "application/octet-stream", Body = File.ReadAllBytes(path) };
                case "writeFileData":
                    if (req.File == null || !Directory.Exists(Path.GetDirectoryName(path))) return Xml("failed", "");
                    File.WriteAllBytes(path, req.File);
                    return Xml("success", "");
                case "createDirectory":
                    Directory.CreateDirectory(path);
                    return Xml("success", "");
                case "deleteFile":
                    if (!File.Exists(path)) return Xml("failed", "");
                    if ((File.GetAttributes(path) & FileAttributes.ReadOnly) != 0) return Xml("failed", "<code>8002</code>");
                    File.Delete(path);
                    return Xml("success", "");
                case "renameFile":
                    string target = Local(req.Params["newAbsolutePath"]);
                    if (!File.Exists(path) || target == null || File.Exists(target) || Directory.Exists(target)) return Xml("failed", "");
                    File.Move(path, target);
                    return Xml("success", "");
                case "deleteDirectory":
                    if (!Directory.Exists(path)) return Xml("failed", "");
                    Directory.Delete(path, true);
                    return Xml("success", "");
                default:
                    return Xml("failed", "");
            }
        }
    }
}
