/*
 * Turns calls from the rest of the program into asynchronous HTTP requests to one paired server,
 * and reports each result through a WebapiManagerCallback. Pairing stores the server name and
 * Digest credentials. Most request methods then build a RequestInfo and an argument queue, get a
 * current API token through ValidateApiToken when the command needs one, hand both to a new Webapi
 * object and record the RequestInfo in reqDataList. Webapi later calls WebapiCallback,
 * BkBackupCallback or BkRestoreCallback, which forward the status to the caller and drop the
 * pending entry; for file transfers they also start the next RequestParam left in the shared
 * queue. CancelRequest marks pending transfer and listing entries so those callbacks stop the
 * chain, and the token with its lifetime and fetch time is shared by every request and refreshed
 * on demand.
 */
using System;
using System.Net;
using System.Xml;
using System.Text;
using System.IO;
using System.Web;
using System.Collections;

namespace EasyDataTransfer
{
    //--------------------------------------------------
    // processing class of Webapi
    //--------------------------------------------------
    class WebapiManager
    {
        /// <summary>
        /// Created once, when the type is first used. The private constructor keeps other code from
        /// making a second manager, so all requests share one token, one credential cache and one
        /// pending list.
        /// </summary>
        private static readonly WebapiManager _Instance = new WebapiManager();

        /// <summary>
        /// Tags each RequestInfo so the completion callbacks and CancelRequest can tell commands
        /// apart. TYPE_MIN and TYPE_MAX are bounds, and no method below sends them.
        /// </summary>
        internal enum COMMAND_TYPE : uint
        {
            TYPE_MIN = 0,
            SET_UPDATEHOSTNAME,
            UAC_REGISTER,
            MKT_FINDAPP,
            APL_LAUNCHAPPLICATION,
            NF_GETNOTIFICATIONS,
            NF_GETNOTIFICATIONUPDATEINFO,
            DEV_GETPROPERTYVALUEASYNC,
            BK_BACKUP,
            BK_RESTORE,
            FS_LISTFILES,
            FS_CREATEDIRECTORY,
            FS_DELETEFILE,
            FS_DELETEDIRECTORY,
            FS_READFILEDATA,
            FS_WRITEFILEDATA,
            FS_RENAMEFILE,
            GL_REQUEST,
            GL_DOWNLOADFILE,
            TOK_GETTOKEN,
            TYPE_MAX,
        }

        /// <summary>
        /// Value type: each copy is independent, so a change to cancelled made on the copy stored
        /// in reqDataList is not seen by the copy that travels inside the Webapi argument queue.
        /// That is why CancelRequest writes its copy back into the list, and why the completion
        /// callbacks read cancelled from the list entry rather than from their own copy.
        /// </summary>
        internal struct RequestInfo
        {
            internal COMMAND_TYPE type;
            /// <summary>
            /// The Webapi instance that carries only this request. CancelRequest aborts through it,
            /// and WebapiCallback matches list entries by it.
            /// </summary>
            internal Webapi wa;
            /// <summary>
            /// For single requests the first element is the caller's userToken, followed by the
            /// request arguments. For file transfers it is the caller's queue of RequestParam
            /// entries, whose head is the entry in progress. The completion callbacks dequeue from
            /// this same queue object.
            /// </summary>
            internal Queue data;
            /// <summary>
            /// Set only by CancelRequest, on the list copy. BkBackupCallback and BkRestoreCallback
            /// read it to stop sending further queued entries.
            /// </summary>
            internal bool cancelled;
            /// <summary>
            /// Receives a Queue of results whose layout depends on which completion handler calls
            /// it: WebapiCallback, BkBackupCallback or BkRestoreCallback.
            /// </summary>
            internal WebapiManagerCallback callback;
        }

        private string ServerName;
        private string Id;
        private string Password;
        private NetworkCredential WMCredential;
        private CredentialCache WMCache;
        /// <summary>
        /// The current API token, set by CheckApiTokenResult and appended to requests that need
        /// one. ValidateApiToken fails while it is null or empty.
        /// </summary>
        private string apiToken;
        /// <summary>
        /// Token lifetime in seconds, taken from the server's expire element. Together with getTime
        /// it gives the expiry moment, getTime plus expired seconds.
        /// </summary>
        private uint expired;
        /// <summary>
        /// Local time at which the current token was parsed.
        /// </summary>
        private DateTime getTime;
        /// <summary>
        /// Pending requests, stored as boxed RequestInfo values. Every access goes through
        /// ArrayList.Synchronized, and each wrapper returns the underlying list's SyncRoot, so the
        /// lock statements in the callbacks and in CancelRequest all lock the same object.
        /// </summary>
        private ArrayList reqDataList;

        /// <summary>
        /// getTime keeps its default, DateTime.MinValue. With expired at 0, the first
        /// ValidateApiToken therefore always fetches a token.
        /// </summary>
        private WebapiManager()
        {
            LogOut.FUNC_IN( System.Reflection.MethodBase.GetCurrentMethod().Name );

            ServerName = null;
            Id = null;
            Password = null;
            WMCredential = null;
            WMCache = null;
            apiToken = null;
            expired = 0;
            reqDataList = new ArrayList();

            LogOut.FUNC_OUT( System.Reflection.MethodBase.GetCurrentMethod().Name );
        }

        public static WebapiManager Instance
        {
            get { return _Instance; }
        }

        public string serverName
        {
            get { return ServerName; }
        }

        public string id
        {
            get { return Id; }
        }

        public string password
        {
            get { return Password; }
        }

        //--------------------------------------------------
        // pair with certification 
        //--------------------------------------------------
        public bool Pairing(string name, string id, string pass)
        {
            // Stores the target and builds Digest credentials, but sends nothing. It must run
            // before any request method, since those return false while ServerName is null.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            // These values are kept even when the credential setup below fails, so later requests
            // still go to this name.
            ServerName = name;
            Id = id;
            Password = pass;

            string url = "http://" + name;
            bool result = true;

            // Resetting getTime to DateTime.MinValue together with a zero lifetime forces a token
            // fetch on the next validation, so no token of an earlier pairing is sent.
            apiToken = null;
            getTime = new DateTime();
            expired = 0;

            if ((id != null) && (pass != null))
            {
                try
                {
                    WMCredential = new NetworkCredential(id, pass);
                    WMCache = new CredentialCache();
                    // Registering under Digest means the cache supplies these credentials only
                    // when the server asks for Digest authentication. new Uri throws for a name
                    // that does not form a valid URI.
                    WMCache.Add(new Uri(url), "Digest", WMCredential);
                }
                catch (Exception ex)
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "Pairing failed : " + ex.Message);
                    LogOut.WriteLine(LogOut.LogType_Error, "StackTrace : " + ex.StackTrace);
                    // A name that makes no valid URL cannot be paired with.
                    result = false;
                }
            }
            else
            {
                // Without an id or a password the previous credentials are dropped, so requests
                // after this pairing are sent without Credentials.
                WMCredential = null;
                WMCache = null;
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Returns false only when the credential URI could not be built. It returns true
            // otherwise, including when the credentials were cleared.
            return result;
        }

        //--------------------------------------------------
        // 005 SetDeviceName
        //--------------------------------------------------
        public bool SetUpdateHostName(
            string name,
            WebapiManagerCallback callback,
            object userToken)
        {
            // Returns true only when the request was handed to Webapi. It returns false when the
            // server is not paired, an argument is null, no valid token can be had or Webapi
            // refuses the request. A WebException from the token fetch propagates to the caller.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();
            string param = null;

            if ((ServerName != null) &&
                (name != null) &&
                (callback != null))
            {
                // userToken goes first, because WebapiCallback hands the first element of ri.data
                // back to the callback.
                data.Enqueue(userToken);
                data.Enqueue(name);

                // ri is built before the token check, but it is recorded in reqDataList only once
                // the send is accepted.
                RequestInfo ri;
                ri.type = COMMAND_TYPE.SET_UPDATEHOSTNAME;
                ri.wa = wa;
                ri.data = data;
                ri.cancelled = false;
                ri.callback = callback;

                if (ValidateApiToken())
                {
                    // The host name is URL-encoded, like the password, filter and app URI in the
                    // other requests.
                    param = "hostName=" + HttpUtility.UrlEncode(name) + "&apiToken=" + apiToken + "&resultType=xml";
                    // Every SendRequestAsync call in this class enqueues server, service, method,
                    // query and RequestInfo in this order. The RequestInfo comes back as the first
                    // element of the queue WebapiCallback receives.
                    args.Enqueue(ServerName);
                    args.Enqueue(ServicesList.Setting);
                    args.Enqueue(MethodsList.GetToken);
                    args.Enqueue(param);
                    args.Enqueue(ri);

                    // 60000 ms, so the request is given 60 seconds.
                    wa.TimeOut = 60000;

                    if (WMCache != null)
                    {
                        wa.Credentials = WMCache;
                    }

                    if (wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback)))
                    {
                        result = true;

                        // A new synchronized wrapper is made on each access. All wrappers share
                        // the underlying list's SyncRoot, so adds from different threads are
                        // serialized.
                        ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                        reqDataListSync.Add(ri);
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 105 Register
        //--------------------------------------------------
        public bool UacRegister(
            string id,
            string pass,
            WebapiManagerCallback callback,
            object userToken)
        {
            // Same flow as SetUpdateHostName. The id and password are URL-encoded so characters
            // such as & or = in them cannot split the query; for example, a password a&b is sent
            // as a%26b.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();
            string param = null;

            if ((ServerName != null) &&
                (id != null) &&
                (pass != null) &&
                (callback != null))
            {
                // data holds userToken, id and password, but WebapiCallback returns only userToken
                // to the callback.
                data.Enqueue(userToken);
                data.Enqueue(id);
                data.Enqueue(pass);

                RequestInfo ri;
                ri.type = COMMAND_TYPE.UAC_REGISTER;
                ri.wa = wa;
                ri.data = data;
                ri.cancelled = false;
                ri.callback = callback;

                if (ValidateApiToken())
                {
                    // Example: id user1 and password p w! give
                    // id=user1&password=p+w!&apiToken=<token>&resultType=xml.
                    param = "id=" + HttpUtility.UrlEncode(id) + "&password=" + HttpUtility.UrlEncode(pass) 
                            + "&apiToken=" + apiToken + "&resultType=xml";
                    args.Enqueue(ServerName);
                    args.Enqueue(ServicesList.UserAccount);
                    args.Enqueue(MethodsList.GetToken);
                    args.Enqueue(param);
                    args.Enqueue(ri);

                    wa.TimeOut = 60000;

                    if (WMCache != null)
                    {
                        wa.Credentials = WMCache;
                    }

                    if (wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback)))
                    {
                        result = true;

                        ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                        reqDataListSync.Add(ri);
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 205 FindApp
        //--------------------------------------------------
        public bool MktFindApp(
            string filter,
            WebapiManagerCallback callback,
            object userToken)
        {
            // Sent without an API token and without calling ValidateApiToken, so it works before
            // any token has been fetched and cannot throw from a token fetch.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();
            string param = null;

            if ((ServerName != null) &&
                (filter != null) &&
                (callback != null))
            {
                data.Enqueue(userToken);
                data.Enqueue(filter);

                RequestInfo ri;
                ri.type = COMMAND_TYPE.MKT_FINDAPP;
                ri.wa = wa;
                ri.data = data;
                ri.cancelled = false;
                ri.callback = callback;

                // The filter is URL-encoded; HttpUtility.UrlEncode turns a space into +.
                param = "filter=" + HttpUtility.UrlEncode(filter) + "&resultType=xml";
                args.Enqueue(ServerName);
                args.Enqueue(ServicesList.Market);
                args.Enqueue(MethodsList.GetToken);
                args.Enqueue(param);
                args.Enqueue(ri);

                wa.TimeOut = 60000;

                if (WMCache != null)
                {
                    wa.Credentials = WMCache;
                }

                if (wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback)))
                {
                    result = true;

                    ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                    reqDataListSync.Add(ri);
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 303 LaunchApplication
        //--------------------------------------------------
        public bool AplLaunchApplication(
            bool scheme,
            string url,
            WebapiManagerCallback callback,
            object userToken)
        {
            // No token is needed here either. The scheme flag is stored in data but takes no part
            // in the query.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();
            string param = null;

            if ((ServerName != null) &&
                (url != null) &&
                (callback != null))
            {
                data.Enqueue(userToken);
                data.Enqueue(scheme);
                data.Enqueue(url);

                RequestInfo ri;
                ri.type = COMMAND_TYPE.APL_LAUNCHAPPLICATION;
                ri.wa = wa;
                ri.data = data;
                ri.cancelled = false;
                ri.callback = callback;

                param = "appURI=" + HttpUtility.UrlEncode(url) + "&resultType=xml";
                args.Enqueue(ServerName);
                args.Enqueue(ServicesList.AppLauncher);
                args.Enqueue(MethodsList.GetToken);
                args.Enqueue(param);
                args.Enqueue(ri);

                wa.TimeOut = 60000;

                if (WMCache != null)
                {
                    wa.Credentials = WMCache;
                }

                if (wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback)))
                {
                    result = true;

                    ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                    reqDataListSync.Add(ri);
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 401 GetNotificationsAsync
        //--------------------------------------------------
        public bool NfGetNotifications(
            WebapiManagerCallback callback,
            object userToken)
        {
            // Needs only a paired server and a callback. The query carries nothing but the result
            // type, and no token is fetched.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();
            string param = null;

            if ((ServerName != null) &&
                (callback != null))
            {
                data.Enqueue(userToken);

                RequestInfo ri;
                ri.type = COMMAND_TYPE.NF_GETNOTIFICATIONS;
                ri.wa = wa;
                ri.data = data;
                ri.cancelled = false;
                ri.callback = callback;

                param = "resultType=xml";
                args.Enqueue(ServerName);
                args.Enqueue(ServicesList.Notification);
                args.Enqueue(MethodsList.GetToken);
                args.Enqueue(param);
                args.Enqueue(ri);

                wa.TimeOut = 60000;

                if (WMCache != null)
                {
                    wa.Credentials = WMCache;
                }

                if (wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback)))
                {
                    result = true;

                    ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                    reqDataListSync.Add(ri);
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 402 GetNotificationUpdateInfo
        //--------------------------------------------------
        public bool NfGetNotificationUpdateInfo(
            string from,
            WebapiManagerCallback callback,
            object userToken)
        {
            // fromWhen is URL-encoded exactly as given; its format is not checked here.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();
            string param = null;

            if ((ServerName != null) &&
                (from != null) &&
                (callback != null))
            {
                data.Enqueue(userToken);
                data.Enqueue(from);

                RequestInfo ri;
                ri.type = COMMAND_TYPE.NF_GETNOTIFICATIONUPDATEINFO;
                ri.wa = wa;
                ri.data = data;
                ri.cancelled = false;
                ri.callback = callback;

                param = "fromWhen=" + HttpUtility.UrlEncode(from) + "&resultType=xml";
                args.Enqueue(ServerName);
                args.Enqueue(ServicesList.Notification);
                args.Enqueue(MethodsList.GetNotificationUpdateInfo);
                args.Enqueue(param);
                args.Enqueue(ri);

                wa.TimeOut = 60000;

                if (WMCache != null)
                {
                    wa.Credentials = WMCache;
                }

                if (wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback)))
                {
                    result = true;

                    ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                    reqDataListSync.Add(ri);
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 504 GetPropertyValues
        //--------------------------------------------------
        public bool DevGetPropertyValueAsync(
            string property,
            WebapiManagerCallback callback,
            object userToken)
        {
            // Only the three property names below are sent. Any other name, null included, returns
            // false without a request and without fetching a token.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();
            string param = null;

            if (ServerName != null)
            {
                if ((property == "batteryLevel") ||
                    (property == "signalStrength") ||
                    (property == "currentTime"))
                {
                    if (callback != null)
                    {
                        data.Enqueue(userToken);
                        data.Enqueue(property);

                        RequestInfo ri;
                        ri.type = COMMAND_TYPE.DEV_GETPROPERTYVALUEASYNC;
                        ri.wa = wa;
                        ri.data = data;
                        ri.cancelled = false;
                        ri.callback = callback;

                        // property needs no URL encoding, because it can only be one of the three
                        // plain names checked above.
                        param = "property=" + property + "&resultType=xml";
                        args.Enqueue(ServerName);
                        args.Enqueue(ServicesList.DeviceStatus);
                        args.Enqueue(MethodsList.GetToken);
                        args.Enqueue(param);
                        args.Enqueue(ri);

                        wa.TimeOut = 60000;

                        if (WMCache != null)
                        {
                            wa.Credentials = WMCache;
                        }

                        if (wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback)))
                        {
                            result = true;

                            ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                            reqDataListSync.Add(ri); 
                        }
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 061 ExportAsync
        //--------------------------------------------------
        public bool BkBackup(Queue data, WebapiManagerCallback callback)
        {
            // Starts the first file of a backup chain. data is the caller's queue of RequestParam;
            // its head is read with Peek and stays queued until BkBackupCallback dequeues it on
            // completion and then calls BkBackup again for the next head. An empty queue makes
            // Peek throw InvalidOperationException.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            string param = null;
            string outFile = null;
            RequestParam reqParam;
            Webapi wa = new Webapi();

            if ((ServerName != null) &&
                (data != null) &&
                (callback != null))
            {

                RequestInfo ri;
                ri.type = COMMAND_TYPE.BK_BACKUP;
                ri.wa = wa;
                ri.data = data;
                ri.cancelled = false;
                ri.callback = callback;

                // The cast assumes the caller queued only RequestParam values.
                reqParam = (RequestParam)data.Peek();
                outFile = reqParam.localFilePath;

                bool ret = ValidateApiToken();
                if (ret)
                {
                    // Example: an SMS entry gives resultType=vmessage&dataType=2&apiToken=<token>,
                    // and Email gives dataType=1. A type outside these four cases leaves param
                    // null, so nothing is sent and false is returned; BkBackupCallback then
                    // reports that entry as OtherError.
                    switch (reqParam.type)
                    {
                        case (int)BackupType.Contact:
                            param = "resultType=vcard" + "&apiToken=" + apiToken;
                            break;
                        case (int)BackupType.SMS:
                            param = "resultType=vmessage&dataType=2" + "&apiToken=" + apiToken;
                            break;
                        case (int)BackupType.Email:
                            param = "resultType=vmessage&dataType=1" + "&apiToken=" + apiToken;
                            break;
                        case (int)BackupType.Bookmark:
                            param = "resultType=vbookmark" + "&apiToken=" + apiToken;
                            break;
                        default:
                            param = null;
                            break;
                    }

                    // A null localFilePath also stops the request here, since the download needs
                    // somewhere to write.
                    if ((param != null) && (outFile != null))
                    {
                        if (WMCache != null)
                        {
                            wa.Credentials = WMCache;
                        }

                        Queue args = new Queue();
                        args.Enqueue(ServerName);
                        args.Enqueue(ServicesList.Backup);
                        args.Enqueue(MethodsList.GetToken);
                        args.Enqueue(param);
                        // Download requests put the local file path between the query and the
                        // RequestInfo, and the RequestInfo still goes last.
                        args.Enqueue(outFile);
                        args.Enqueue(ri);

                        // BkBackupCallback handles completion instead of WebapiCallback, because
                        // it must also continue with the rest of the queue.
                        ret = wa.ExportAsync(
                            args,
                            new WebapiDownloadFileCallback(BkBackupCallback));
                        if (ret)
                        {
                            result = true;

                            ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                            reqDataListSync.Add(ri);
                        }
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 062 ImportAsync
        //--------------------------------------------------
        public bool BkRestore(Queue files, WebapiManagerCallback callback)
        {
            // Upload counterpart of BkBackup: the head RequestParam stays in files until
            // BkRestoreCallback dequeues it. The token is fetched before MakeBodyData runs,
            // because the body embeds apiToken.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            RequestParam reqParam;
            Webapi wa = new Webapi();
            bool ret = false;
            Queue body = null;

            if ((ServerName != null) &&
                (files != null) &&
                (callback != null))
            {

                RequestInfo ri;
                ri.type = COMMAND_TYPE.BK_RESTORE;
                ri.wa = wa;
                ri.data = files;
                ri.cancelled = false;
                ri.callback = callback;

                reqParam = (RequestParam)files.Peek();

                ret = ValidateApiToken();

                if (ret)
                {
                    // body holds the multipart header bytes, the footer bytes and the content-type
                    // string. The file contents are not in it; only the localFilePath, enqueued
                    // next, points to them.
                    body = MakeBodyData(reqParam);
                    if (body != null)
                    {
                        if (WMCache != null)
                        {
                            wa.Credentials = WMCache;
                        }

                        Queue args = new Queue();
                        args.Enqueue(ServerName);
                        args.Enqueue(ServicesList.Backup);
                        args.Enqueue(MethodsList.GetNotificationUpdateInfo);
                        // For uploads, the body queue takes the place of the query string.
                        args.Enqueue(body);
                        args.Enqueue(reqParam.localFilePath);
                        args.Enqueue(ri);

                        ret = wa.ImportAsync(
                            args,
                            new WebapiUploadFileCallback(BkRestoreCallback));
                        if (ret)
                        {
                            result = true;

                            ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                            reqDataListSync.Add(ri);
                        }
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 102 ListFiles
        //--------------------------------------------------
        public bool FsListFiles(
            string path,
            WebapiManagerCallback callback,
            object userToken)
        {
            // No token is sent and, unlike most requests, no TimeOut is set, so a new Webapi's own
            // timeout applies. This is one of the commands CancelRequest can cancel.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();
            string param = null;

            if ((ServerName != null) &&
                (path != null) &&
                (callback != null))
            {
                data.Enqueue(userToken);
                data.Enqueue(path);

                RequestInfo ri;
                ri.type = COMMAND_TYPE.FS_LISTFILES;
                ri.wa = wa;
                ri.data = data;
                ri.cancelled = false;
                ri.callback = callback;

                // listType=0 is fixed, and the path is URL-encoded; for example, /a b becomes
                // %2fa+b.
                param = "absolutePath=" + HttpUtility.UrlEncode(path) + "&listType=0" + "&resultType=xml";
                args.Enqueue(ServerName);
                args.Enqueue(ServicesList.Filesystem);
                args.Enqueue(MethodsList.GetToken);
                args.Enqueue(param);
                args.Enqueue(ri);

                if (WMCache != null)
                {
                    wa.Credentials = WMCache;
                }

                if (wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback)))
                {
                    result = true;

                    ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                    reqDataListSync.Add(ri);
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 203 DeleteFile
        //--------------------------------------------------
        public bool FsDeleteFile(
            string file,
            WebapiManagerCallback callback,
            object userToken)
        {
            // A token-based single request answered through WebapiCallback. No TimeOut is set.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();
            string param = null;

            if ((ServerName != null) &&
                (file != null) &&
                (callback != null))
            {
                data.Enqueue(userToken);
                data.Enqueue(file);

                RequestInfo ri;
                ri.type = COMMAND_TYPE.FS_DELETEFILE;
                ri.wa = wa;
                ri.data = data;
                ri.cancelled = false;
                ri.callback = callback;

                bool ret = ValidateApiToken();
                if (ret)
                {
                    // apiToken comes first here, and its value is not URL-encoded.
                    param = "apiToken=" + apiToken + "&absolutePath=" + HttpUtility.UrlEncode(file) + "&resultType=xml";
                    args.Enqueue(ServerName);
                    args.Enqueue(ServicesList.Filesystem);
                    args.Enqueue(MethodsList.GetNotificationUpdateInfo);
                    args.Enqueue(param);
                    args.Enqueue(ri);

                    if (WMCache != null)
                    {
                        wa.Credentials = WMCache;
                    }

                    ret = wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback));
                    if (ret)
                    {
                        result = true;

                        ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                        reqDataListSync.Add(ri);
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 401 Gallery (getMediaFileList, startBackup, cancelBackup, finishBackup)
        //--------------------------------------------------
        public bool GlSendRequest(
            MethodsList method,
            string param,
            WebapiManagerCallback callback,
            object userToken)
        {
            // A thin wrapper: the caller supplies the gallery method and its query, already
            // URL-encoded where needed, and SendPostRequest adds the token and the result type.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);
            bool result = SendPostRequest(COMMAND_TYPE.GL_REQUEST, ServicesList.Gallery, method, param, callback, userToken);
            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // POST request with the API token, answered through WebapiCallback
        //--------------------------------------------------
        private bool SendPostRequest(
            COMMAND_TYPE type,
            ServicesList service,
            MethodsList method,
            string param,
            WebapiManagerCallback callback,
            object userToken)
        {
            // Shared path for token-based requests whose only stored data is userToken. Returns
            // false when the server is not paired, callback is null, no valid token is available
            // or Webapi refuses the request. A WebException from the token fetch propagates.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();

            if ((ServerName != null) &&
                (callback != null))
            {
                data.Enqueue(userToken);

                RequestInfo ri;
                ri.type = type;
                ri.wa = wa;
                ri.data = data;
                ri.cancelled = false;
                ri.callback = callback;

                bool ret = ValidateApiToken();
                if (ret)
                {
                    args.Enqueue(ServerName);
                    args.Enqueue(service);
                    args.Enqueue(method);
                    // Example: param backupId=7 gives apiToken=<token>&backupId=7&resultType=xml.
                    // param is inserted as given, without encoding.
                    args.Enqueue("apiToken=" + apiToken + "&" + param + "&resultType=xml");
                    args.Enqueue(ri);

                    if (WMCache != null)
                    {
                        wa.Credentials = WMCache;
                    }

                    ret = wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback));
                    if (ret)
                    {
                        result = true;

                        ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                        reqDataListSync.Add(ri);
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 402 Gallery downloadFile (one file of a backup session, read like ReadFileData)
        //--------------------------------------------------
        public bool GlDownloadFile(RequestParam reqParam, string backupId, WebapiManagerCallback callback)
        {
            // Downloads one file into reqParam.localFilePath. The RequestParam is wrapped in a new
            // one-entry queue, so when BkBackupCallback dequeues it nothing is left to send. No
            // token check is made before sending.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue files = new Queue();

            if ((ServerName != null) &&
                (reqParam.remoteFilePath != null) &&
                (reqParam.localFilePath != null) &&
                (callback != null))
            {
                files.Enqueue(reqParam);

                RequestInfo ri;
                ri.type = COMMAND_TYPE.GL_DOWNLOADFILE;
                ri.wa = wa;
                ri.data = files;
                ri.cancelled = false;
                ri.callback = callback;

                if (WMCache != null)
                {
                    wa.Credentials = WMCache;
                }

                Queue args = new Queue();
                args.Enqueue(ServerName);
                args.Enqueue(ServicesList.Gallery);
                args.Enqueue(MethodsList.DownloadFile);
                // Only the remote path is URL-encoded; backupId is inserted as given.
                args.Enqueue("absolutePath=" + HttpUtility.UrlEncode(reqParam.remoteFilePath) + "&backupId=" + backupId + "&resultType=binary");
                args.Enqueue(reqParam.localFilePath);
                args.Enqueue(ri);

                // BkBackupCallback reports the status and, with no file left in the queue, ends.
                if (wa.ExportAsync(args, new WebapiDownloadFileCallback(BkBackupCallback)))
                {
                    result = true;

                    ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                    reqDataListSync.Add(ri);
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 206 RenameFile
        //--------------------------------------------------
        public bool FsRenameFile(
            string file,
            string newFile,
            WebapiManagerCallback callback,
            object userToken)
        {
            // Both paths are checked here, while ServerName and callback are checked in
            // SendPostRequest. Example: renaming /a.txt to /b.txt sends
            // absolutePath=%2fa.txt&newAbsolutePath=%2fb.txt after the token.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            if ((file != null) && (newFile != null))
            {
                result = SendPostRequest(COMMAND_TYPE.FS_RENAMEFILE, ServicesList.Filesystem, MethodsList.RenameFile,
                    "absolutePath=" + HttpUtility.UrlEncode(file) + "&newAbsolutePath=" + HttpUtility.UrlEncode(newFile), callback, userToken);
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 205 DeleteDirectory
        //--------------------------------------------------
        public bool FsDeleteDirectory(
            string dir,
            WebapiManagerCallback callback,
            object userToken)
        {
            // Same flow as FsDeleteFile, but with the DeleteDirectory method. No TimeOut is set.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();
            string param = null;

            if ((ServerName != null) &&
                (dir != null) &&
                (callback != null))
            {
                data.Enqueue(userToken);
                data.Enqueue(dir);

                RequestInfo ri;
                ri.type = COMMAND_TYPE.FS_DELETEDIRECTORY;
                ri.wa = wa;
                ri.data = data;
                ri.cancelled = false;
                ri.callback = callback;

                bool ret = ValidateApiToken();
                if (ret)
                {
                    param = "apiToken=" + apiToken + "&absolutePath=" + HttpUtility.UrlEncode(dir) + "&resultType=xml";
                    args.Enqueue(ServerName);
                    args.Enqueue(ServicesList.Filesystem);
                    args.Enqueue(MethodsList.DeleteDirectory);
                    args.Enqueue(param);
                    args.Enqueue(ri);

                    if (WMCache != null)
                    {
                        wa.Credentials = WMCache;
                    }

                    ret = wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback));
                    if (ret)
                    {
                        result = true;

                        ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                        reqDataListSync.Add(ri);
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 206 FsCreateDirectory
        //--------------------------------------------------
        public bool FsCreateDirectory(
            string path,
            WebapiManagerCallback callback,
            object userToken)
        {
            // Same flow as FsDeleteDirectory, with a 60 second timeout.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();
            string param = null;

            if ((ServerName != null) &&
                (path != null) &&
                (callback != null))
            {
                data.Enqueue(userToken);
                data.Enqueue(path);

                RequestInfo ri;
                ri.type = COMMAND_TYPE.FS_CREATEDIRECTORY;
                ri.wa = wa;
                ri.data = data;
                ri.cancelled = false;
                ri.callback = callback;

                bool ret = ValidateApiToken();
                if (ret)
                {
                    param = "apiToken=" + apiToken + "&absolutePath=" + HttpUtility.UrlEncode(path) + "&resultType=xml";
                    args.Enqueue(ServerName);
                    args.Enqueue(ServicesList.Filesystem);
                    args.Enqueue(MethodsList.CreateDirectory);
                    args.Enqueue(param);
                    args.Enqueue(ri);

                    wa.TimeOut = 60000;

                    if (WMCache != null)
                    {
                        wa.Credentials = WMCache;
                    }

                    ret = wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback));
                    if (ret)
                    {
                        result = true;

                        ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                        reqDataListSync.Add(ri);
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 305 ReadFileData
        //--------------------------------------------------
        public bool FsReadFileData(Queue files, WebapiManagerCallback callback)
        {
            // Download counterpart for plain files: entries of type -1 carry remote and local
            // paths and reuse BkBackupCallback to continue through the queue. The head stays
            // queued until that callback dequeues it. No token is fetched or sent.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            string param = null;
            RequestParam reqParam;
            Webapi wa = new Webapi();
            bool ret = false;
            string outFile = null;

            if ((ServerName != null) &&
                (files != null) &&
                (callback != null))
            {

                RequestInfo ri;
                ri.type = COMMAND_TYPE.FS_READFILEDATA;
                ri.wa = wa;
                ri.data = files;
                ri.cancelled = false;
                ri.callback = callback;

                // The cast assumes the caller queued only RequestParam values.
                reqParam = (RequestParam)files.Peek();
                // Type -1 marks a filesystem entry; BkBackupCallback routes types 0 and above to
                // BkBackup instead. An entry failing this test returns false and is reported as
                // OtherError by the callback loop.
                if (reqParam.type == -1 && reqParam.remoteFilePath != null && reqParam.localFilePath != null)
                {
                    outFile = reqParam.localFilePath;
                    param = "absolutePath=" + HttpUtility.UrlEncode(reqParam.remoteFilePath) + "&resultType=binary";

                    if ((param != null) && (outFile != null))
                    {
                        if (WMCache != null)
                        {
                            wa.Credentials = WMCache;
                        }

                        Queue args = new Queue();
                        args.Enqueue(ServerName);
                        args.Enqueue(ServicesList.Filesystem);
                        args.Enqueue(MethodsList.ReadFileData);
                        args.Enqueue(param);
                        args.Enqueue(outFile);
                        args.Enqueue(ri);

                        ret = wa.ExportAsync(
                            args,
                            new WebapiDownloadFileCallback(BkBackupCallback));
                        if (ret)
                        {
                            result = true;

                            ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                            reqDataListSync.Add(ri);
                        }
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 306 WriteFileData
        //--------------------------------------------------
        public bool FsWriteFileData(Queue files, WebapiManagerCallback callback)
        {
            // Upload of a plain file, the counterpart of FsReadFileData; MakeBodyData builds the
            // filesystem writeFileData form for type -1. Completion goes to BkRestoreCallback,
            // which sends the next queued entry.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            RequestParam reqParam;
            Webapi wa = new Webapi();
            bool ret = false;
            Queue body = null;

            if ((ServerName != null) &&
                (files != null) &&
                (callback != null))
            {

                RequestInfo ri;
                ri.type = COMMAND_TYPE.FS_WRITEFILEDATA;
                ri.wa = wa;
                ri.data = files;
                ri.cancelled = false;
                ri.callback = callback;

                reqParam = (RequestParam)files.Peek();

                ret = ValidateApiToken();

                if (ret)
                {
                    body = MakeBodyData(reqParam);
                    if (body != null)
                    {
                        if (WMCache != null)
                        {
                            wa.Credentials = WMCache;
                        }

                        Queue args = new Queue();
                        args.Enqueue(ServerName);
                        args.Enqueue(ServicesList.Filesystem);
                        args.Enqueue(MethodsList.WriteFileData);
                        args.Enqueue(body);
                        args.Enqueue(reqParam.localFilePath);
                        args.Enqueue(ri);

                        ret = wa.ImportAsync(
                            args,
                            new WebapiUploadFileCallback(BkRestoreCallback));
                        if (ret)
                        {
                            result = true;

                            ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                            reqDataListSync.Add(ri);
                        }
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // cancel the request of processing implementation
        //--------------------------------------------------
        public bool CancelRequest()
        {
            // Marks every pending transfer or listing request as cancelled and aborts its Webapi
            // if it is still busy. Other commands keep running. The completion callbacks then see
            // the flag on the list entry and send no further entries from that queue.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
            if (reqDataListSync.Count > 0)
            {
                object elem;
                RequestInfo ri;
                // The list is locked while it is walked, since callbacks on other threads add
                // and remove entries meanwhile.
                lock (reqDataListSync.SyncRoot)
                {
                    // Indexing rather than foreach lets the loop replace items in place. Assigning
                    // an element does not change Count, so the loop bounds stay valid.
                    for (int i = 0; i < reqDataListSync.Count; i++)
                    {
                        elem = reqDataListSync[i];
                        ri = (RequestInfo)(elem);

                        switch (ri.type)
                        {
                            case COMMAND_TYPE.BK_BACKUP:
                            case COMMAND_TYPE.BK_RESTORE:
                            case COMMAND_TYPE.FS_LISTFILES:
                            case COMMAND_TYPE.FS_READFILEDATA:
                            case COMMAND_TYPE.FS_WRITEFILEDATA:
                            case COMMAND_TYPE.GL_DOWNLOADFILE:
                                ri.cancelled = true;
                                if (ri.wa.IsBusy)
                                {
                                    // CancelAsync is called only while the request is in flight;
                                    // an idle entry just keeps the flag.
                                    ri.wa.CancelAsync();
                                }
                                // RequestInfo is a struct, so ri is a copy. Writing it back is
                                // what makes cancelled visible to BkBackupCallback and
                                // BkRestoreCallback.
                                reqDataListSync[i] = ri;
                                break;
                        }
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // 000 GetToken
        //--------------------------------------------------
        public bool TokGetToken(WebapiManagerCallback callback, object userToken)
        {
            // Fetches a token asynchronously. WebapiCallback parses the reply into apiToken and
            // then reports the status to callback if there is one; unlike the other public request
            // methods, callback may be null here.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();
            string param = null;

            if (ServerName != null)
            {
                data.Enqueue(userToken);

                // new RequestInfo() zero-initializes the struct, so cancelled starts as false.
                RequestInfo ri = new RequestInfo();
                ri.type = COMMAND_TYPE.TOK_GETTOKEN;
                ri.wa = wa;
                ri.data = data;
                ri.callback = callback;

                param = "resultType=xml";
                args.Enqueue(ServerName);
                args.Enqueue(ServicesList.ApiToken);
                args.Enqueue(MethodsList.GetToken);
                args.Enqueue(param);
                args.Enqueue(ri);

                // 10 seconds, shorter than the 60 used for most other requests.
                wa.TimeOut = 10000;

                if (WMCache != null)
                {
                    wa.Credentials = WMCache;
                }

                if (wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback)))
                {
                    result = true;

                    ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                    reqDataListSync.Add(ri);
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        /// <summary>
        /// Same asynchronous fetch with no caller callback: data holds the command type instead of
        /// a user token, and WebapiCallback skips the callback because ri.callback is null.
        /// </summary>
        public bool TokGetToken()
        {
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Webapi wa = new Webapi();
            Queue data = new Queue();
            Queue args = new Queue();
            string param = null;

            if (ServerName != null)
            {
                data.Enqueue(COMMAND_TYPE.TOK_GETTOKEN);

                RequestInfo ri = new RequestInfo();
                ri.type = COMMAND_TYPE.TOK_GETTOKEN;
                ri.wa = wa;
                ri.data = data;
                ri.callback = null;

                param = "resultType=xml";
                args.Enqueue(ServerName);
                args.Enqueue(ServicesList.ApiToken);
                args.Enqueue(MethodsList.GetToken);
                args.Enqueue(param);
                args.Enqueue(ri);

                wa.TimeOut = 10000;

                if (WMCache != null)
                {
                    wa.Credentials = WMCache;
                }

                if (wa.SendRequestAsync(args, new WebapiOpenReadAsyncCallback(WebapiCallback)))
                {
                    result = true;

                    ArrayList reqDataListSync = ArrayList.Synchronized(reqDataList);
                    reqDataListSync.Add(ri);
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // get API-Token
        //--------------------------------------------------
        private bool GetApiToken()
        {
            // Synchronous token fetch used by ValidateApiToken; it blocks the calling thread for
            // up to the 10 second timeout. On success, CheckApiTokenResult stores the token, its
            // lifetime and the fetch time.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            Stream st = null;
            Webapi wa = new Webapi();

            if (ServerName != null)
            {
                try
                {
                    if (WMCache != null)
                    {
                        wa.Credentials = WMCache;
                    }
                    wa.TimeOut = 10000;

                    // The request runs on the calling thread; st is the reply body or null.
                    st = wa.GetApiTokenRequest(ServerName);

                    if (st != null)
                    {
                        result = CheckApiTokenResult(st);
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (WebException ex)
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "GetApiToken failed :" + ex.Message);
                    LogOut.WriteLine(LogOut.LogType_Error, "StackTrace : " + ex.StackTrace);
                    LogOut.WriteLine(LogOut.LogType_Error, "Source : " + ex.Source);
                    LogOut.WriteLine(LogOut.LogType_Error, "InnerException : " + ex.InnerException);
                    LogOut.WriteLine(LogOut.LogType_Error, "Status : " + ex.Status);
                    LogOut.WriteLine(LogOut.LogType_Error, "Response : " + ex.Response);
                    LogOut.WriteLine(LogOut.LogType_Error, "TargetSite : " + ex.TargetSite);
                    // A WebException is logged and rethrown, so it reaches whoever called
                    // ValidateApiToken; BkBackupCallback and BkRestoreCallback turn it into a
                    // status code. Any other exception only yields false.
                    throw;
                }
                catch (Exception ex)
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "GetApiToken failed : " + ex.Message);
                    LogOut.WriteLine(LogOut.LogType_Error, "StackTrace : " + ex.StackTrace);
                    result = false;
                }
                finally
                {
                    // The reply stream is closed whether parsing succeeded or threw.
                    if (st != null)
                    {
                        st.Close();
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // verification implementation of the API-Token
        //--------------------------------------------------
        private bool ValidateApiToken()
        {
            // Returns true only when a non-empty token is held and within its lifetime, fetching a
            // new one when the stored one is stale.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            DateTime now = DateTime.Now;

            // A new token is fetched when the clock reads earlier than the fetch time, as after
            // the clock is set back, or when the lifetime has run out. Example: fetched at
            // 10:00:00 with expired 600, the token is reused until just before 10:10:00 and
            // refetched from then on. After Pairing, getTime is DateTime.MinValue and expired is
            // 0, so the first call always refetches.
            if ((now < getTime) ||
                (now >= getTime.AddSeconds(expired)))
            {
                result = GetApiToken();
            }
            else
            {
                result = true;
            }

            // Even a successful check above is overridden here if no token text is held.
            if (String.IsNullOrEmpty(apiToken))
            {
                result = false;
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }

        //--------------------------------------------------
        // callback processing to BkBackup/FsReadFileData 
        //--------------------------------------------------
        public void BkBackupCallback(Queue data)
        {
            // Completion handler for BkBackup, FsReadFileData and GlDownloadFile. It reports the
            // finished entry, removes its pending list entry, and then starts the next
            // RequestParam from the same queue unless the transfer was cancelled.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            RequestParam reqParam;
            Queue internalQueue = new Queue();
            Queue requestData;
            WebapiManagerCallback callback = null;
            bool ret = false;
            int type;
            RequestInfo ri;
            ArrayList reqDataListSync = null;
            bool forceExit = false;

            // Items from Webapi arrive in order: the RequestInfo first, then the status code as an
            // int.
            ri = (RequestInfo)data.Dequeue();
            requestData = ri.data;
            // The finished entry is the head of the shared queue. Dequeuing it here is what lets
            // BkBackup or FsReadFileData see the next one.
            reqParam = (RequestParam)requestData.Dequeue();
            // The finished entry's type decides which method sends all the entries that follow, so
            // a queue is expected to hold one kind only: type -1 entries or backup types.
            type = reqParam.type;
            // statusCode may be an HTTP status or a WebapiResultType value such as
            // RequestCancelled, both carried in the same int.
            int statusCode = (int)data.Dequeue();

            // A status of RequestCancelled stops the chain. The entries that remain are dropped
            // without any callback.
            if (statusCode == (int)WebapiResultType.RequestCancelled)
            {
                forceExit = true;
            }

            // Any status other than 200 removes the local file, so a failed or cancelled download
            // leaves no partial output. A failure to delete is only logged.
            if (statusCode != (int)HttpStatusCode.OK)
            {
                try
                {
                    if (File.Exists(reqParam.localFilePath))
                    {
                        File.Delete(reqParam.localFilePath);
                    }
                }
                catch (Exception ex)
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "BkBackupCallback() delete failed : " + ex.Message);
                }
            }

            // The callback receives exactly two items: the entry's userToken and the status code.
            // It runs before the list entry is removed and before the next entry starts.
            callback = ri.callback;
            internalQueue.Enqueue(reqParam.userToken);
            internalQueue.Enqueue(statusCode);
            callback(internalQueue);

            reqDataListSync = ArrayList.Synchronized(reqDataList);
            // The list is locked while it is walked, since callbacks on other threads add
            // and remove entries meanwhile.
            lock (reqDataListSync.SyncRoot)
            {
                foreach (Object elem in reqDataListSync)
                {
                    RequestInfo listRi = (RequestInfo)elem;
                    // The list entry is matched by command, callback and the same queue object,
                    // since Queue.Equals is reference equality. The copies here and in the list
                    // may differ in cancelled, so the whole struct is not compared.
                    if ((ri.type == listRi.type)
                        && (ri.callback == listRi.callback)
                        && (ri.data.Equals(listRi.data)))
                    {
                        // Break follows the Remove at once, because enumerating an ArrayList
                        // further after a change throws InvalidOperationException.
                        reqDataListSync.Remove(elem);

                        // The list copy holds the flag CancelRequest set; ri, taken from the
                        // argument queue, never does.
                        if (listRi.cancelled)
                        {
                            forceExit = true;
                        }

                        break;
                    }
                }
            }

            // Entries left in the queue are sent one after another. The loop ends as soon as one
            // of them is accepted, because its own completion continues the chain. An entry that
            // cannot be sent is dequeued and reported to the callback with status OtherError, or
            // ConnectionFailed for connection-level failures, so no entry is silently skipped.
            while ((requestData.Count > 0) && (!forceExit))
            {
                try
                {
                    // Reset on each pass, so an entry that fails without an exception is reported
                    // as OtherError.
                    statusCode = (int)WebapiResultType.OtherError;
                    if (type >= 0)
                    {
                        // These calls may throw a WebException from the token fetch in
                        // ValidateApiToken. FsReadFileData fetches no token.
                        ret = BkBackup(requestData, callback);
                    }
                    else
                    {
                        ret = FsReadFileData(requestData, callback);
                    }
                }
                catch (WebException ex)
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "BkBackup/FsReadFileData failed :" + ex.Message);
                    LogOut.WriteLine(LogOut.LogType_Error, "StackTrace : " + ex.StackTrace);
                    LogOut.WriteLine(LogOut.LogType_Error, "Source : " + ex.Source);
                    LogOut.WriteLine(LogOut.LogType_Error, "InnerException : " + ex.InnerException);
                    LogOut.WriteLine(LogOut.LogType_Error, "Status : " + ex.Status);
                    LogOut.WriteLine(LogOut.LogType_Error, "Response : " + ex.Response);
                    LogOut.WriteLine(LogOut.LogType_Error, "TargetSite : " + ex.TargetSite);
                    ret = false;
                    switch (ex.Status)
                    {
                        case WebExceptionStatus.NameResolutionFailure:
                        case WebExceptionStatus.ConnectFailure:
                        case WebExceptionStatus.ReceiveFailure:
                        case WebExceptionStatus.ConnectionClosed:
                            // ConnectionFailed marks a lost or unreachable connection, as opposed
                            // to OtherError, which is used for other failures and for a request
                            // that could not start.
                            statusCode = (int)WebapiResultType.ConnectionFailed;
                            break;
                        default:
                            statusCode = (int)WebapiResultType.OtherError;
                            break;
                    }
                }

                // Accepted: the new request's own completion will call back here for the next
                // entry.
                if (ret)
                {
                    break;
                }

                internalQueue.Clear();
                // The failed entry is still at the head, because BkBackup and FsReadFileData only
                // peek. Dequeuing it lets the next pass try the following entry; for example, with
                // entries B and C left, if B cannot be sent, B is reported with OtherError and C
                // is tried.
                reqParam = (RequestParam)requestData.Dequeue();
                internalQueue.Enqueue(reqParam.userToken);
                internalQueue.Enqueue(statusCode);
                callback(internalQueue);
                LogOut.WriteLine(LogOut.LogType_Information, "Callback is called.");
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        //--------------------------------------------------
        // callback processing to BkRestore/FsWriteFileData 
        //--------------------------------------------------
        public void BkRestoreCallback(Queue data)
        {
            // Completion handler for BkRestore and FsWriteFileData, built like BkBackupCallback
            // but without deleting any local file, since uploads only read it. When the queue from
            // Webapi holds one more item after the RequestInfo and status, that item is passed on
            // as a third element of the callback queue.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            RequestParam reqParam;
            Queue internalQueue = new Queue();
            Queue requestData;
            bool ret = false;
            WebapiManagerCallback callback = null;
            int type;
            RequestInfo ri;
            ArrayList reqDataListSync = null;
            bool forceExit = false;
            ri = (RequestInfo)data.Dequeue();
            requestData = ri.data;
            reqParam = (RequestParam)requestData.Dequeue();
            // As with downloads, the status may be an HTTP code or a WebapiResultType value.
            int statusCode = (int)data.Dequeue();
            // As in BkBackupCallback, RequestCancelled stops any further entries from being sent.
            if (statusCode == (int)WebapiResultType.RequestCancelled)
            {
                forceExit = true;
            }
            type = reqParam.type;
            callback = ri.callback;
            internalQueue.Enqueue(reqParam.userToken);
            internalQueue.Enqueue(statusCode);
            // A count of 1 after two dequeues means exactly three items were delivered; any other
            // count adds nothing.
            if (data.Count == 1)
            {
                internalQueue.Enqueue(data.Dequeue());
            }
            callback(internalQueue);

            reqDataListSync = ArrayList.Synchronized(reqDataList);
            // The list is locked while it is walked, since callbacks on other threads add
            // and remove entries meanwhile.
            lock (reqDataListSync.SyncRoot)
            {
                foreach (Object elem in reqDataListSync)
                {
                    RequestInfo listRi = (RequestInfo)elem;
                    // Same matching rule as in BkBackupCallback: command, callback and the same
                    // queue object, ignoring the cancelled field.
                    if ((ri.type == listRi.type)
                        && (ri.callback == listRi.callback)
                        && (ri.data.Equals(listRi.data)))
                    {
                        reqDataListSync.Remove(elem);

                        if (listRi.cancelled)
                        {
                            forceExit = true;
                        }
                        break;
                    }
                }
            }
            // Same continuation loop as in BkBackupCallback. The finished entry's type picks
            // BkRestore for types 0 and above, and FsWriteFileData for -1.
            while ((requestData.Count > 0) && (!forceExit))
            {
                try
                {
                    statusCode = (int)WebapiResultType.OtherError;
                    if (type >= 0)
                    {
                        ret = BkRestore(requestData, callback);
                    }
                    else
                    {
                        ret = FsWriteFileData(requestData, callback);
                    }
                }
                catch (WebException ex)
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "BkBackup/FsReadFileData failed :" + ex.Message);
                    LogOut.WriteLine(LogOut.LogType_Error, "StackTrace : " + ex.StackTrace);
                    LogOut.WriteLine(LogOut.LogType_Error, "Source : " + ex.Source);
                    LogOut.WriteLine(LogOut.LogType_Error, "InnerException : " + ex.InnerException);
                    LogOut.WriteLine(LogOut.LogType_Error, "Status : " + ex.Status);
                    LogOut.WriteLine(LogOut.LogType_Error, "Response : " + ex.Response);
                    LogOut.WriteLine(LogOut.LogType_Error, "TargetSite : " + ex.TargetSite);
                    ret = false;
                    switch (ex.Status)
                    {
                        case WebExceptionStatus.NameResolutionFailure:
                        case WebExceptionStatus.ConnectFailure:
                        case WebExceptionStatus.ReceiveFailure:
                        case WebExceptionStatus.ConnectionClosed:
                            // Lost or unreachable connections are reported as ConnectionFailed;
                            // other WebException statuses fall back to OtherError.
                            statusCode = (int)WebapiResultType.ConnectionFailed;
                            break;
                        default:
                            statusCode = (int)WebapiResultType.OtherError;
                            break;
                    }
                }

                if (ret)
                {
                    break;
                }

                internalQueue.Clear();
                // The unsent entry is still at the head, since BkRestore and FsWriteFileData only
                // peek. It is dequeued and reported so the loop moves on.
                reqParam = (RequestParam)requestData.Dequeue();
                internalQueue.Enqueue(reqParam.userToken);
                internalQueue.Enqueue(statusCode);

                callback(internalQueue);
                LogOut.WriteLine(LogOut.LogType_Information, "Callback is called.");
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        //--------------------------------------------------
        // creating of the data (PUT method)
        //--------------------------------------------------
        internal Queue MakeBodyData(RequestParam req)
        {
            // Builds the multipart pieces for an upload: a header text ending just before the file
            // data, a footer that closes the boundary, and the content type. The file contents
            // themselves are not read here. The header reads apiToken, so the token must be
            // validated first, as BkRestore and FsWriteFileData do.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            Queue body2data = new Queue();
            string boundaryKey;
            Encoding enc;
            string contentType;
            string headText;
            string pType;
            string[] paths;
            string fileName;
            byte[] head;
            byte[] topData;
            string temp;


            // Boundary - Unique
            int time = System.Environment.TickCount;
            // The boundary is the millisecond tick count written in decimal, for example
            // 123456789. It can start with a minus sign, because TickCount wraps to negative
            // values after about 24.9 days of uptime.
            boundaryKey = time.ToString();

            // Encoding - UTF-8
            enc = Encoding.GetEncoding("utf-8");

            // Content-Type
            contentType = "multipart/form-data; boundary=" + boundaryKey;

            headText = "";
            // The header text starts with the Content-Type line and a blank line, ahead of the
            // first boundary.
            headText = "Content-Type: " + contentType + "\r\n\r\n";
            headText += "--" + boundaryKey + "\r\n";

            // Body top generate
            if (req.type == -1)
            {
                // Type -1 builds the filesystem writeFileData form: service, method, apiToken and
                // absolutePath parts, then the head of the data part.
                headText += "Content-Disposition: form-data; name=\"service\"" + "\r\n";
                headText += "Content-Type: " + "application/octet-stream" + "\r\n\r\n";
                headText += "filesystem" + "\r\n";
                headText += "--" + boundaryKey + "\r\n";

                headText += "Content-Disposition: form-data; name=\"method\"" + "\r\n";
                headText += "Content-Type: " + "application/octet-stream" + "\r\n\r\n";
                headText += "writeFileData" + "\r\n";
                headText += "--" + boundaryKey + "\r\n";

                headText += "Content-Disposition: form-data; name=\"apiToken\"" + "\r\n";
                headText += "Content-Type: " + "application/octet-stream" + "\r\n\r\n";
                headText += apiToken + "\r\n";
                headText += "--" + boundaryKey + "\r\n";

                headText += "Content-Disposition: form-data; name=\"absolutePath\"" + "\r\n";
                headText += "Content-Type: " + "application/octet-stream" + "\r\n\r\n";
                // The remote path goes in raw, without URL encoding, since it is a form part
                // value.
                headText += req.remoteFilePath + "\r\n";
                headText += "--" + boundaryKey + "\r\n";

                headText += "Content-Disposition: form-data; name=\"data\"";

                // Examples: /sdcard/dir/a.txt splits into four parts and gives a.txt; a.txt alone
                // gives a.txt; /sdcard/dir/ ends in an empty part, so dir is used.
                paths = req.remoteFilePath.Split('/');
                if (paths.Length == 1)
                {
                    // Absolute path not found - filename is all
                    headText += "; filename=\"" + req.remoteFilePath + "\"" + "\r\n";
                }
                else if (paths[paths.Length - 1] != string.Empty)
                {
                    // Path of the last is not vacant, the file name is a character string after the last slash
                    headText += "; filename=\"" + paths[paths.Length - 1] + "\"" + "\r\n";
                }
                else
                {
                    // If a path slashes the last, too, in the middle character string the thing of the last of the file name
                    headText += "; filename=\"" + paths[paths.Length - 2] + "\"" + "\r\n";
                }

                headText += "Content-Type: " + "application/octet-stream" + "\r\n";
                // The header ends with the blank line after the data part headers, so the file
                // bytes follow directly.
                headText += "Content-Transfer-Encoding: " + "binary" + "\r\n\r\n";
            }
            else
            {

                // Backup types use the type's MIME type as the Content-Type of every part; for
                // example, Contact gives text/x-vcard.
                pType = "Content-Type: ";
                switch (req.type)
                {
                    case (int)BackupType.Contact:
                        pType += "text/x-vcard" + "\r\n";
                        break;
                    case (int)BackupType.Email:
                    case (int)BackupType.SMS:
                        pType += "text/x-vmessage" + "\r\n";
                        break;
                    case (int)BackupType.Bookmark:
                        pType += "text/x-vbookmark" + "\r\n";
                        break;
                    // For a type that is no BackupType, pType stays as a bare "Content-Type: " and
                    // objectType gets no value. BkRestore never sends such types only if callers
                    // keep to BackupType values.
                    default:
                        break;
                }

                headText += "Content-Disposition: form-data; name=\"service\"" + "\r\n";
                // pType already ends in a line break, so adding another gives the blank line that
                // separates part headers from the value.
                headText += pType + "\r\n";
                headText += "backup" + "\r\n";
                headText += "--" + boundaryKey + "\r\n";

                headText += "Content-Disposition: form-data; name=\"method\"" + "\r\n";
                headText += pType + "\r\n";
                headText += "restore" + "\r\n";
                headText += "--" + boundaryKey + "\r\n";

                headText += "Content-Disposition: form-data; name=\"objectType\"" + "\r\n";
                headText += pType + "\r\n";
                switch (req.type)
                {
                    case (int)BackupType.Contact:
                        headText += "vcard" + "\r\n";
                        break;
                    case (int)BackupType.Email:
                    case (int)BackupType.SMS:
                        headText += "vmessage" + "\r\n";
                        break;
                    case (int)BackupType.Bookmark:
                        headText += "vbookmark" + "\r\n";
                        break;
                    default:
                        break;
                }
                headText += "--" + boundaryKey + "\r\n";

                headText += "Content-Disposition: form-data; name=\"apiToken\"" + "\r\n";
                headText += pType + "\r\n";
                headText += apiToken + "\r\n";
                headText += "--" + boundaryKey + "\r\n";

                headText += "Content-Disposition: form-data; name=\"data\"";
                // Here the file name comes from the local path; for example, C:\data\contacts.vcf
                // gives contacts.vcf.
                fileName = Path.GetFileName(req.localFilePath);
                headText += "; filename=\"" + fileName + "\"" + "\r\n";

                // The header then ends in the part's Content-Type line plus a blank line, ready
                // for the file bytes.
                headText += pType + "\r\n";
            }

            // Create Custom Header
            head = enc.GetBytes(headText);

            // FooterText Create
            temp = "";
            // The footer closes the data part and the form: a line break, then --boundary-- and
            // another line break.
            temp = "\r\n" + "--" + boundaryKey + "--" + "\r\n";
            topData = enc.GetBytes(temp);

            // Set data in queue
            body2data.Enqueue(head);
            // The queue order is header bytes, footer bytes, then the content type string.
            body2data.Enqueue(topData);
            body2data.Enqueue(contentType);

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Return
            return body2data;
        }


        //--------------------------------------------------
        // it is called back by the processing completions of Webapi
        //--------------------------------------------------
        public void WebapiCallback(Queue param)
        {
            // Completion handler for every request sent with SendRequestAsync. param holds the
            // RequestInfo followed by the status code and any further items. Ordinary commands get
            // a callback queue of userToken, status, an optional extra item and the host name,
            // while token requests update the stored token first. Afterwards the pending list
            // entry is removed.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            Queue cbParam = new Queue();
            RequestInfo ri = (RequestInfo)param.Dequeue();
            ArrayList reqDataListSync = null;
            int statusCode;
            Stream st;

            if (ri.type != COMMAND_TYPE.TOK_GETTOKEN)
            {
                // This Dequeue takes the userToken that every sender put first into ri.data.
                cbParam.Enqueue(ri.data.Dequeue());
                cbParam.Enqueue(param.Dequeue());
                // An extra item is passed on only when exactly one is left, and it goes between
                // the status and the host name. Example: RequestInfo, 200 and a stream give the
                // callback userToken, 200, the stream and the host name.
                if (param.Count == 1)
                {
                    cbParam.Enqueue(param.Dequeue());
                }
                // The host name is read from this request's Webapi and always goes last.
                cbParam.Enqueue(ri.wa.GetHostName());
                ri.callback(cbParam);
                LogOut.WriteLine(LogOut.LogType_Information, "Callback is called.");
            }
            else if (param.Count == 2)
            {
                // A token reply is expected as exactly two items after the RequestInfo, status and
                // stream; with any other count, nothing is parsed and no callback runs.
                statusCode = (int)param.Dequeue();
                st = (Stream)param.Dequeue();
                if (statusCode == (int)HttpStatusCode.OK)
                {
                    // Only a 200 reply is parsed. A successful parse updates apiToken, expired and
                    // getTime for all later requests.
                    CheckApiTokenResult(st);
                }
                // Nobody else reads the token reply, so it is closed here.
                if (st != null)
                {
                    st.Close();
                }
                if (ri.callback != null)
                {
                    // For TokGetToken(callback, userToken) this is the user token. The
                    // parameterless overload sets callback to null and never gets here.
                    cbParam.Enqueue(ri.data.Dequeue());
                    cbParam.Enqueue(statusCode);
                    cbParam.Enqueue(ri.wa.GetHostName());
                    ri.callback(cbParam);
                    LogOut.WriteLine(LogOut.LogType_Information, "Callback is called.");
                }
            }

            reqDataListSync = ArrayList.Synchronized(reqDataList);
            // The list is locked while it is walked, since callbacks on other threads add
            // and remove entries meanwhile.
            lock (reqDataListSync.SyncRoot)
            {
                foreach (Object elem in reqDataListSync)
                {
                    RequestInfo listRi = (RequestInfo)elem;
                    // Matched by whole-struct equality or by the same Webapi object. The Webapi
                    // check still finds the entry when its cancelled flag differs from ri's after
                    // CancelRequest. Break follows the Remove, since enumerating an ArrayList
                    // further after a change throws.
                    if (listRi.Equals(ri) || listRi.wa.Equals(ri.wa))
                    {
                        reqDataListSync.Remove(elem);
                        break;
                    }
                }
            }

            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private bool CheckApiTokenResult(Stream st)
        {
            // Parses the XML token reply and, on success, stores the token, its lifetime in
            // seconds and the local fetch time. Returns false for a reply that does not hold
            // exactly one result element equal to success, or on any parse error.
            LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

            bool result = false;
            XmlDocument doc= new XmlDocument();
            
            if (st != null)
            {
                try
                {
                    // XML
                    doc.Load(st);

                    // result
                    XmlNodeList nodeList = doc.GetElementsByTagName("result");
                    // With no result element, nodeList[0] is null and reading InnerText throws,
                    // which the catch turns into false. Whitespace and then double quotes are
                    // stripped, so "success" and success both match.
                    string value = nodeList[0].InnerText.Trim();
                    string del = "\"";
                    if ((nodeList.Count == 1) &&
                        (value.Trim(del.ToCharArray()) == "success"))
                    {
                        XmlNodeList tokenList = doc.GetElementsByTagName("token");
                        XmlNodeList expireList = doc.GetElementsByTagName("expire");
                        apiToken = tokenList[0].InnerText.Trim(del.ToCharArray());
                        // expire must be a non-negative integer; text such as 3600 becomes a 3600
                        // second lifetime, and anything uint.Parse rejects lands in the catch.
                        expired = uint.Parse(expireList[0].InnerText);
                        // getTime is local time, the same clock ValidateApiToken compares against.
                        getTime = DateTime.Now;
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogOut.WriteLine(LogOut.LogType_Error,System.Reflection.MethodBase.GetCurrentMethod().Name + " failed : " + ex.Message);
                    LogOut.WriteLine(LogOut.LogType_Error,"StackTrace : " + ex.StackTrace);
                    result = false;
                }
            }
            
            LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;
        }
    }
}
