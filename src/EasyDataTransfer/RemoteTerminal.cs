/*
 * Turns the asynchronous calls made on the WebapiManager instance held in wm into the Result*
 * integer codes declared at the end of the class. Each public request method packs the caller's
 * callback and any context into a userToken or RequestParam, passes a private *Complete method to
 * wm, and maps synchronous WebException statuses to ResultDisconn or ResultError. Each completion
 * method dequeues that token, then an int result, then usually a response Stream only for an OK
 * result, which it parses as XML before calling the caller's callback. Device-property and
 * notification replies also carry a server name that is checked against wm.serverName. The
 * notification methods cache their last result in fields, so a later call can ask only whether
 * anything changed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Drawing.Imaging;
using System.Net;
using System.Text;
using System.Net.NetworkInformation;
using System.Xml;

namespace EasyDataTransfer
{
    /// <summary>
    /// Singleton: the static field is created once when the type is initialized, and every caller
    /// reaches that same object through GetInstance. The notification cache fields and the lock
    /// object below are therefore shared by all callers, not held per caller.
    /// </summary>
    public class RemoteTerminal
    {
        /// <summary>
        /// インスタンスの生成方法についてはデザインパターンのシングルトンについて調査の事。
        /// </summary>
        private static readonly RemoteTerminal singleton_instance = new RemoteTerminal();
        /// <summary>
        /// Runs once for the singleton. It reads WebapiManager.Instance into wm a single time, so
        /// every request in this class goes through that one object. It also creates the lock
        /// object that the 501 handlers take while they request a token again.
        /// </summary>
        private RemoteTerminal()
        {
            LogOut.FUNC_IN("RemoteTerminal.RemoteTerminal()");
            wm = WebapiManager.Instance;
            outOfAuthenticationLock = new Object();
            LogOut.FUNC_OUT("RemoteTerminal.RemoteTerminal()");
        }

        /// <summary>
        /// Returns the object built by the static initializer and never creates a new one, so state
        /// such as the cached notifications survives from one caller to the next.
        /// </summary>
        public static RemoteTerminal GetInstance()
        {
            LogOut.FUNC_IN("RemoteTerminal.GetInstance()");
            LogOut.FUNC_OUT("RemoteTerminal.GetInstance()");
            return singleton_instance;
        }

        /// <summary>
        /// ID,PASSの認証
        /// </summary>
        /// <param name="name">ネットワーク上の端末を識別するためのアドレス文字列</param>
        /// <param name="id">ID文字列</param>
        /// <param name="pass">PASS文字列</param>
        /// <returns>true:申請完了　false:申請失敗</returns>
        public bool PairingRequest(string name, string id, string pass)
        {
            LogOut.FUNC_IN("RemoteTerminal.PairingRequest()");
            
            bool ret = false;

            // Resetting lastNotification to DateTime.MinValue makes the next GetNotification take
            // the full path (read currentTime, then read all notifications) instead of asking for
            // updates since a time taken from the earlier pairing. The reset happens even when the
            // pairing call below returns false.
            lastNotification = DateTime.MinValue;
            // The boolean from wm.Pairing is returned unchanged. A false value is only logged, and
            // no try surrounds this call, so any exception it throws reaches the caller.
            ret = wm.Pairing(name, id, pass);
            if (false == ret)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.Pairing() false");
            }

            LogOut.FUNC_OUT("RemoteTerminal.PairingRequest()");
            
            return ret;
        }

        public delegate void UpdateHostNameRequestComplete_CB(int res);

        /// <summary>
        /// ホストネーム変更申請
        /// </summary>
        /// <param name="name">ホストネーム文字列</param>
        /// <param name="rc_cb">通知用コールバック</param>
        /// <returns>ResultOK:成功　ResultError:失敗　ResultDisconn:ネットワーク未接続</returns>
        /// <remarks>
        /// 申請完了時の処理はＨＴＴＰ応答を待ち受けない場合はコールバックへの通知はされません。
        /// </remarks>
        public int UpdateHostNameRequest(string name, UpdateHostNameRequestComplete_CB rc_cb)
        {
            LogOut.FUNC_IN("RemoteTerminal.UpdateHostNameRequest()");
            
            int ret = ResultError;
            bool bRet = false;

            try
            {
                // rc_cb travels with the completion method, so UpdateHostNameRequestComplete can
                // dequeue it first. ResultOK here means only that the call returned true. Whether
                // the host name actually changed arrives later through rc_cb.
                bRet = wm.SetUpdateHostName(name, UpdateHostNameRequestComplete, rc_cb);
                if (false == bRet)
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.SetUpdateHostName() false");
                    ret = ResultError;
                }
                else
                {
                    ret = ResultOK;
                }
            }
            catch (WebException we)
            {
                // Only these four WebExceptionStatus values count as a missing network and give
                // ResultDisconn. Every other status, ProtocolError included, gives ResultError.
                // Exceptions that are not a WebException are not caught here and reach the caller.
                if ((we.Status == WebExceptionStatus.ConnectFailure) ||
                    (we.Status == WebExceptionStatus.ReceiveFailure) ||
                    (we.Status == WebExceptionStatus.ConnectionClosed) ||
                    (we.Status == WebExceptionStatus.NameResolutionFailure))
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.SetUpdateHostName() " + we.Status.ToString());
                    ret = ResultDisconn;
                }
                else
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.SetUpdateHostName() false");
                    ret = ResultError;
                }
            }

            LogOut.FUNC_OUT("RemoteTerminal.UpdateHostNameRequest()");

            return ret;
        }

        /// <summary>
        /// HTTPへのホストネーム変更申請の応答受け取り
        /// WebapiManagerを介して呼ばれる。
        /// </summary>
        /// <param name="param"> 先頭はUpdateHostNameRequestComplete_CBを指す、その後に<リザルト><レスポンスヘッダ><レスポンスボディ>が
        /// Queueに積まれている</param>
        private void UpdateHostNameRequestComplete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.UpdateHostNameRequestComplete()");

            // The queue layout is fixed: the callback first, then the boxed int result, and for an
            // OK result the response body Stream. The as-cast gives null when the first item is a
            // different delegate type, and then every rc_cb call below is skipped. This Dequeue
            // sits outside the try, so an empty queue throws InvalidOperationException to whoever
            // invoked the completion.
            UpdateHostNameRequestComplete_CB rc_cb = param.Dequeue() as UpdateHostNameRequestComplete_CB;

            try
            {
                // This is an unboxing cast, so the second item must be a boxed int. Anything else
                // throws InvalidCastException, which the catch below turns into ResultError for
                // rc_cb.
                int result = (int)param.Dequeue();

                switch (result)
                {
                    // wm reports ConnectionFailed for a timeout. It becomes ResultDisconn so the UI
                    // treats it like a lost connection rather than a refusal.
                    case (int)WebapiResultType.ConnectionFailed:    // タイムアウト

                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.SetUpdateHostName() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultDisconn);
                        }
                        break;

                    case (int)WebapiResultType.OK:
                        Stream responseBody = (Stream)param.Dequeue();
                        XmlDocument xmlResBody = new XmlDocument();
                        // With XmlResolver set to null, Load does not resolve external DTDs or
                        // entities that the reply refers to. The reply is parsed from its own text
                        // only.
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);
                        // When the reply has no <result> element, the XmlNodeList indexer returns
                        // null and reading InnerText throws NullReferenceException, which the
                        // outer catch reports as ResultError. The comparison is exact and
                        // case-sensitive, so only success and failed have their own branches and
                        // any other text falls to default.
                        switch (xmlResBody.GetElementsByTagName("result")[0].InnerText)
                        {
                            case "success":
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultOK);
                                }
                                break;

                            case "failed":
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.SetUpdateHostName() body = " + xmlResBody.InnerXml);
                                // A failed reply with code 20000 also calls wm.TokGetToken()
                                // before reporting. The caller still gets ResultError, and the
                                // host-name change is not sent again here. A failed reply with no
                                // <code> element throws on InnerText and ends in the catch, which
                                // also reports ResultError.
                                if (xmlResBody.GetElementsByTagName("code")[0].InnerText == "20000")
                                {
                                    // SessionIDの取得要求
                                    wm.TokGetToken();
                                }
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultError);
                                }
                                break;

                            default:
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.SetUpdateHostName() body = " + xmlResBody.InnerXml);
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultError);
                                }
                                break;

                        }
                        break;

                    // Every result other than ConnectionFailed and OK becomes ResultError,
                    // whatever its value. This method has no separate case for a cancelled
                    // request.
                    default:    // タイムアウト以外の通信エラー
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.SetUpdateHostName() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultError);
                        }
                        break;

                }
            }
            catch (Exception e)
            {
                // Any exception from the dequeues, the XML parse or the element lookups lands
                // here, so rc_cb still receives ResultError instead of the exception escaping. An
                // exception thrown by rc_cb itself inside the try is also caught here, and rc_cb
                // is then called a second time with ResultError.
                LogOut.WriteLine(LogOut.LogType_Error, "例外が発生しました。（" + e.GetType() + "）");
                LogOut.WriteLine(LogOut.LogType_Error, e.Message);
                if (null != rc_cb)
                {
                    rc_cb(ResultError);
                }
            }
            LogOut.FUNC_OUT("RemoteTerminal.UpdateHostNameRequestComplete()");
        }

        public delegate void UpdateIDandPassRequestComplete_CB(int res);

        /// <summary>
        /// ID,PASS変更申請
        /// </summary>
        /// <param name="id">ID文字列</param>
        /// <param name="pass">PASS文字列</param>
        /// <param name="rc_cb">通知用コールバック</param>
        /// <returns>ResultOK:成功　ResultError:失敗　ResultDisconn:ネットワーク未接続　ResultInvalidIDorPass:ID・パス間違い</returns>
        /// <remarks>
        /// 申請完了時の処理はＨＴＴＰ応答を待ち受けない場合はコールバックへの通知はされません。
        /// </remarks>
        public int UpdateIDandPassRequest(string id, string pass, UpdateIDandPassRequestComplete_CB rc_cb)
        {
            LogOut.FUNC_IN("RemoteTerminal.UpdateIDandPassRequest()");
            
            int ret = ResultError;
            bool bRet = false;

            try
            {
                // This follows the same hand-off as UpdateHostNameRequest. rc_cb goes along with
                // the completion method, and ResultOK only means the call returned true.
                bRet = wm.UacRegister(id, pass, UpdateIDandPassRequestComplete, rc_cb);
                if (false == bRet)
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.UacRegister() false");
                    ret = ResultError;
                }
                else
                {
                    ret = ResultOK;
                }
            }
            catch (WebException we)
            {
                // A ProtocolError carries the server's HTTP response. Status 401 there becomes
                // ResultInvalidIDorPass, and any other status code, such as 403 or 500, gives
                // ResultError. The four network statuses below give ResultDisconn, as in
                // UpdateHostNameRequest.
                if (we.Status == WebExceptionStatus.ProtocolError)
                {
                    if (((HttpWebResponse)we.Response).StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.UacRegister() ResultInvalidIDorPass");
                        ret = ResultInvalidIDorPass;
                    }
                    else
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.UacRegister() false");
                        ret = ResultError;
                    }
                }
                else if ((we.Status == WebExceptionStatus.ConnectFailure) ||
                        (we.Status == WebExceptionStatus.ReceiveFailure) ||
                        (we.Status == WebExceptionStatus.ConnectionClosed) ||
                        (we.Status == WebExceptionStatus.NameResolutionFailure))
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.UacRegister() ConnectFailure");
                    ret = ResultDisconn;
                }
                else
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.UacRegister() false");
                    ret = ResultError;
                }
            }
            LogOut.FUNC_OUT("RemoteTerminal.UpdateIDandPassRequest()");

            return ret;
        }

        /// <summary>
        /// HTTPへのID,PASS変更申請の応答受け取り
        /// WebapiManagerを介して呼ばれる。
        /// </summary>
        /// <param name="param"> 先頭はUpdateIDandPassRequestComplete_CBを指す、その後に<リザルト><レスポンスヘッダ><レスポンスボディ>が
        /// Queueに積まれている</param>
        private void UpdateIDandPassRequestComplete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.UpdateIDandPassRequestComplete()");

            // The callback is dequeued outside the try, as in the host-name completion. A wrong
            // delegate type gives null, and the notification to the caller is then skipped
            // silently.
            UpdateIDandPassRequestComplete_CB rc_cb = param.Dequeue() as UpdateIDandPassRequestComplete_CB;

            try
            {
                int result = (int)param.Dequeue();

                switch (result)
                {
                    case (int)WebapiResultType.ConnectionFailed:    // タイムアウト

                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.UacRegister() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultDisconn);
                        }
                        break;

                    case (int)WebapiResultType.OK:
                        Stream responseBody = (Stream)param.Dequeue();
                        XmlDocument xmlResBody = new XmlDocument();
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);

                        // The same <result> rules apply as for the host-name reply: a missing
                        // element throws into the catch, and only the exact texts success and
                        // failed are told apart.
                        switch (xmlResBody.GetElementsByTagName("result")[0].InnerText)
                        {
                            case "success":
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultOK);
                                }
                                break;

                            case "failed":
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.UacRegister() body = " + xmlResBody.InnerXml);

                                // rc starts as ResultError and only the listed codes change it. A
                                // failed reply carrying code 8001 or 8002 reaches rc_cb as
                                // ResultOK. Any other code, or a missing <code>, gives
                                // ResultError; a missing <code> gets there through the catch.
                                int rc = ResultError;

                                switch (xmlResBody.GetElementsByTagName("code")[0].InnerText)
                                {
                                    // Code 20000 requests a new token through wm.TokGetToken(),
                                    // but the result handed to rc_cb stays ResultError.
                                    case "20000":
                                        // SessionIDの取得要求
                                        wm.TokGetToken();
                                        rc = ResultError;
                                        break;

                                    case "8001":
                                    case "8002":
                                        rc = ResultOK;
                                        break;

                                    default:
                                        rc = ResultError;
                                        break;
                                }

                                if (null != rc_cb)
                                {
                                    rc_cb(rc);
                                }
                                break;

                            default:
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.UacRegister() body = " + xmlResBody.InnerXml);
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultError);
                                }
                                break;

                        }
                        break;

                    // An InternalServerError result is logged at error level and then reported to
                    // rc_cb as ResultOK, not as a failure. Of all the file, account and host-name
                    // completions, only this one has a case for this status.
                    case (int)HttpStatusCode.InternalServerError:
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.UacRegister() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultOK);
                        }
                        break;

                    default:    // タイムアウト以外の通信エラー
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.UacRegister() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultError);
                        }
                        break;

                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "例外が発生しました。（" + e.GetType() + "）");
                LogOut.WriteLine(LogOut.LogType_Error, e.Message);
                if (null != rc_cb)
                {
                    rc_cb(ResultError);
                }
            }
            LogOut.FUNC_OUT("RemoteTerminal.UpdateIDandPassRequestComplete()");
        }

        public delegate void GetvObjectRequestComplete_CB(int res, VObjectFileInfo vObjectFileInfo);

        /// <summary>
        /// vObjectの取得要求
        /// </summary>
        /// <param name="localvObjectFileInfoList">取得するvObjectのファイル情報のリスト</param>
        /// <param name="rc_cb">コールバック
        /// <res,vObjectFileInfo>依頼結果が来たことを返す
        /// ・res = ResultOK 成功
        /// ・res = ResultError 失敗
        /// ・res = ResultDisconn タイムアウト
        /// </param>
        /// <returns>true:要求成功 false:要求失敗</returns>
        public bool GetvObjectRequest(List<VObjectFileInfo> localvObjectFileInfoList, GetvObjectRequestComplete_CB rc_cb)
        {
        	LogOut.FUNC_IN("RemoteTerminal.GetvObjectRequest()");

            bool ret = true;

            // One RequestParam is built per file in list order, and the whole queue goes to
            // wm.BkBackup with a single completion method. Each userToken carries the callback and
            // the VObjectFileInfo object itself, so GetvObjectRequestComplete updates that same
            // object's size and time stamp. An empty list still makes the call, with an empty
            // queue.
            Queue localServDataList = new Queue();
            foreach (VObjectFileInfo vObjectFileInfo in localvObjectFileInfoList)
            {
                RequestParam rp = new RequestParam();
                // rp.type is the integer value of the file's bt member, and rp.localFilePath is
                // its Path, which the completion later reads back from disk.
                rp.type = (int)vObjectFileInfo.bt;
                rp.localFilePath = vObjectFileInfo.Path;
                rp.userToken = new object[] { rc_cb, vObjectFileInfo };
                localServDataList.Enqueue(rp);
            }

            try
            {
                // Only a WebException becomes false here. Exceptions of other types from BkBackup
                // reach the caller unchanged.
                ret = wm.BkBackup(localServDataList, GetvObjectRequestComplete);
            }
            catch (WebException)
            {
                ret = false;
            }

            if (false == ret)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.BkBackup() false");
            }

            LogOut.FUNC_OUT("RemoteTerminal.GetvObjectRequest()");

            return ret;
        }

        /// <summary>
        /// vObjectの取得結果の受け取り
        /// </summary>
        /// <param name="param"> 先頭はコールバックを含むuserToken、その後に<リザルト><レスポンスヘッダ><レスポンスボディ>が
        /// Queueに積まれている</param>
        private void GetvObjectRequestComplete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.GetvObjectRequestComplete()");
            // userToken is the object[] built in GetvObjectRequest: index 0 is the callback and
            // index 1 is the VObjectFileInfo. These reads sit outside the try, so a first item
            // that is not an object[] gives null and throws NullReferenceException to the invoker.
            object[] userToken = param.Dequeue() as object[];
            GetvObjectRequestComplete_CB rc_cb = userToken[0] as GetvObjectRequestComplete_CB;
            VObjectFileInfo vObjectFileInfo = userToken[1] as VObjectFileInfo;

            try
            {
                int result = (int)param.Dequeue();

                switch (result)
                {
                    case (int)WebapiResultType.OK:
                        // On OK the file at vObjectFileInfo.Path is read from the local disk to
                        // fill FileSize and TimeStamp; no response body is parsed in this branch.
                        // If the file does not exist, FileInfo.Length throws
                        // FileNotFoundException, and the catch reports ResultError with the same
                        // object.
                        FileInfo fileData = new FileInfo(vObjectFileInfo.Path);
                        vObjectFileInfo.FileSize = fileData.Length;
                        vObjectFileInfo.TimeStamp = fileData.LastWriteTime;

                        if (null != rc_cb)
                        {
                            rc_cb(ResultOK, vObjectFileInfo);
                        }
                        break;

                    case (int)HttpStatusCode.Forbidden:  //再認証
                        // A 403 result requests a new token and reports ResultError for this file.
                        // The file is not requested again here.
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.BkBackup() result = " + result);
                        // SessionIDの取得要求
                        wm.TokGetToken();
                        if (null != rc_cb)
                        {
                            rc_cb(ResultError, vObjectFileInfo);
                        }
                        break;

                    case (int)WebapiResultType.ConnectionFailed:   //タイムアウトの場合
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.BkBackup() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultDisconn, vObjectFileInfo);
                        }
                        break;

                    case (int)WebapiResultType.RequestCancelled: //ユーザによるキャンセル
                        // A cancelled request is only logged and rc_cb is not called for that
                        // file. After GetvObjectCancelRequest, a caller that counts callbacks can
                        // receive fewer than the number of files it sent.
                        LogOut.WriteLine(LogOut.LogType_Information, "WebapiManager.BkBackup() Cancel");
                        break;

                    default:
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.BkBackup() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultError, vObjectFileInfo);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "例外が発生しました。（" + e.GetType() + "）");
                LogOut.WriteLine(LogOut.LogType_Error, e.Message);
                if (null != rc_cb)
                {
                    rc_cb(ResultError, vObjectFileInfo);
                }
            }
            LogOut.FUNC_OUT("RemoteTerminal.GetvObjectRequestComplete()");
        }

        /// <summary>
        /// vObjectの取得の中止要求
        /// </summary>
        public void GetvObjectCancelRequest()
        {
            LogOut.FUNC_IN("RemoteTerminal.GetvObjectCancelRequest()");

            // All four *CancelRequest methods make this same wm.CancelRequest() call, which takes
            // no argument naming a transfer. The completions that have a RequestCancelled case
            // then skip their callback.
            wm.CancelRequest();

            LogOut.FUNC_OUT("RemoteTerminal.GetvObjectCancelRequest()");
        }

        public delegate void SetvObjectRequestComplete_CB(int res, String localFilePath);

        /// <summary>
        /// vObjectの送信要求
        /// </summary>
        /// <param name="vObjectFileInfoList">送信するvObjectのファイル情報のリスト</param>
        /// <param name="rc_cb">コールバック
        /// <res,localFilePath>依頼結果が来たことを返す
        /// ・res = ResultOK 成功
        /// ・res = ResultError 失敗
        /// ・res = ResultDisconn タイムアウト
        /// ・res = ResultTooLarge 転送サイズ超過
        /// </param>
        /// <returns>true:要求成功 false:要求失敗</returns>
        public bool SetvObjectRequest(List<VObjectFileInfo> vObjectFileInfoList, SetvObjectRequestComplete_CB rc_cb)
        {
            LogOut.FUNC_IN("RemoteTerminal.SetvObjectRequest()");

            bool ret = true;

            Queue localServDataList = new Queue();
            foreach (VObjectFileInfo vObjectFileInfo in vObjectFileInfoList)
            {
                RequestParam rp = new RequestParam();
                rp.type = (int)vObjectFileInfo.bt;
                rp.localFilePath = vObjectFileInfo.Path;
                // Unlike GetvObjectRequest, userToken holds only the callback and the path string,
                // not the VObjectFileInfo. SetvObjectRequestComplete therefore reports by path and
                // updates no file metadata.
                rp.userToken = new object[] { rc_cb, vObjectFileInfo.Path };
                localServDataList.Enqueue(rp);
            }

            try
            {
                // Only a WebException becomes false here. A false return, from either source, is
                // logged once below.
                ret = wm.BkRestore(localServDataList, SetvObjectRequestComplete);
            }
            catch (WebException)
            {
                ret = false;
            }

            if (false == ret)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.BkRestore() false");
            }

            LogOut.FUNC_OUT("RemoteTerminal.SetvObjectRequest()");

            return ret;
        }

        /// <summary>
        /// vObjectの送信結果の受け取り
        /// </summary>
        /// <param name="param"> 先頭はコールバックを含むuserToken、その後に<リザルト><レスポンスヘッダ><レスポンスボディ>が
        /// Queueに積まれている</param>
        private void SetvObjectRequestComplete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.SetvObjectRequestComplete()");
            object[] userToken = param.Dequeue() as object[];
            SetvObjectRequestComplete_CB rc_cb = userToken[0] as SetvObjectRequestComplete_CB;
            // The path comes from userToken[1] through an as-cast, so a value that is not a string
            // arrives at the callback as null.
            String localFilePath = userToken[1] as string;

            try
            {
                int result = (int)param.Dequeue();

                switch (result)
                {
                    case (int)WebapiResultType.OK:
                        Stream responseBody = (Stream)param.Dequeue();
                        XmlDocument xmlResBody = new XmlDocument();
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);
                        // The reply's <result> text decides the outcome. A failed reply with code
                        // 20000 also requests a new token, but it is still reported as
                        // ResultError.
                        switch (xmlResBody.GetElementsByTagName("result")[0].InnerText)
                        {
                            case "success":
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultOK, localFilePath);
                                }
                                break;

                            case "failed":
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.BkRestore() body = " + xmlResBody.InnerXml);
                                if (xmlResBody.GetElementsByTagName("code")[0].InnerText == "20000")
                                {
                                    // SessionIDの取得要求
                                    wm.TokGetToken();
                                }

                                if (null != rc_cb)
                                {
                                    rc_cb(ResultError, localFilePath);
                                }
                                break;

                            default:
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.BkRestore() body = " + xmlResBody.InnerXml);
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultError, localFilePath);
                                }
                                break;
                        }
                        break;

                    case (int)WebapiResultType.ConnectionFailed: //タイムアウトの場合
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.BkRestore() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultDisconn, localFilePath);
                        }
                        break;

                    case (int)WebapiResultType.RequestCancelled: //ユーザによるキャンセル
                        // A cancelled restore is logged only, and rc_cb is not called for this
                        // path.
                        LogOut.WriteLine(LogOut.LogType_Information, "WebapiManager.BkRestore() Cancel");
                        break;
                        
                    default:
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.BkRestore() result = " + result);
                        if (null != rc_cb)
                        {
                            // Within default, an HTTP 413 RequestEntityTooLarge result is reported
                            // as ResultTooLarge, and every other unlisted result gives
                            // ResultError. This method has no Forbidden case, so a 403 also ends
                            // here as ResultError without a token request.
                            if (result == (int)HttpStatusCode.RequestEntityTooLarge)
                                rc_cb(ResultTooLarge, localFilePath);
                            else
                                rc_cb(ResultError, localFilePath);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "例外が発生しました。（" + e.GetType() + "）");
                LogOut.WriteLine(LogOut.LogType_Error, e.Message);
                if (null != rc_cb)
                {
                    rc_cb(ResultError, localFilePath);
                }
            }
            LogOut.FUNC_OUT("RemoteTerminal.SetvObjectRequestComplete()");
        }

        /// <summary>
        /// vObjectの送信の中止要求
        /// </summary>
        public void SetvObjectCancelRequest()
        {
            LogOut.FUNC_IN("RemoteTerminal.SetvObjectCancelRequest()");

            wm.CancelRequest();

            LogOut.FUNC_OUT("RemoteTerminal.SetvObjectCancelRequest()");
        }

        public delegate void LoadSDFileRequestComplete_CB(int res, WFileInfo localFileInfo, string remoteFilePath);

        /// <summary>
        /// SDファイルの読み込み要求
        /// </summary>
        /// <param name="remoteFileInfoList">端末のSDファイル情報のリスト</param>
        /// <param name="localFolderPath">ローカルフォルダーのパス</param>
        /// <param name="rc_cb">LoadSDFileRequestComplete_CB</param>
        /// <returns>true:要求成功 false:要求失敗</returns>
        public bool LoadSDFileRequest(List<WFileInfo> remoteFileInfoList, string localFolderPath, LoadSDFileRequestComplete_CB rc_cb)
        {
            LogOut.FUNC_IN("RemoteTerminal.LoadSDFileRequest()");

            bool ret = false;

            // For each remote entry, the local target is localFolderPath, a backslash and the last
            // segment of the remote path, passed through Utilities.GetLegalFilename. For example,
            // X:\out and /sdcard/DCIM/a.jpg give X:\out\a.jpg before that call, because
            // Path.GetFileName on Windows accepts '/' as a separator.
            Queue localServDataList = new Queue();
            foreach (WFileInfo remoteFileInfo in remoteFileInfoList)
            {
                RequestParam rp = new RequestParam();
                // SD file transfers use -1 as rp.type, while the vObject requests use the file's
                // bt value.
                rp.type = -1;
                rp.localFilePath = Utilities.GetLegalFilename(
                    localFolderPath + @"\" + Path.GetFileName(remoteFileInfo.Path));
                rp.remoteFilePath = remoteFileInfo.Path;
                // The computed local path and the remote path both travel in userToken, so the
                // completion reports them without computing them again. Two remote files with the
                // same name in different folders map to the same local path.
                rp.userToken = new object[] { rc_cb, rp.localFilePath, rp.remoteFilePath };
                localServDataList.Enqueue(rp);
            }

            // No try surrounds this call, so a WebException from FsReadFileData reaches the caller
            // instead of becoming false.
            ret = wm.FsReadFileData(localServDataList, LoadSDFileRequestComplete);
            if (false == ret)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsReadFileData() false");
            }
            LogOut.FUNC_OUT("RemoteTerminal.LoadSDFileRequest()");

            return ret;
        }

        /// <summary>
        /// SDファイルの読み込み結果の受け取り
        /// </summary>
        /// <param name="param"> 先頭はコールバックを含むuserToken、その後に<リザルト><レスポンスヘッダ><レスポンスボディ>が
        /// Queueに積まれている</param>
        private void LoadSDFileRequestComplete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.LoadSDFileRequestComplete()");
            // userToken holds the callback, the local path and the remote path at indexes 0, 1 and
            // 2, in the order LoadSDFileRequest stored them.
            object[] userToken = param.Dequeue() as object[];
            LoadSDFileRequestComplete_CB rc_cb = userToken[0] as LoadSDFileRequestComplete_CB;
            string localFilePath = userToken[1] as string;
            string remoteFilePath = userToken[2] as string;

            // A fresh WFileInfo describes the local copy. It is built before the try, so every
            // callback path, the catch included, receives it with Path set, even when size and
            // time stamp were never filled.
            WFileInfo localFileInfo = new WFileInfo();
            localFileInfo.Path = localFilePath;
            localFileInfo.FolderFlag = false;
            localFileInfo.LocalFlag = true;

            try
            {
                int result = (int)param.Dequeue();

                switch (result)
                {
                    case (int)WebapiResultType.OK:
                        // On OK the size and write time come from the local file on disk, not from
                        // the reply. A missing file makes Length throw, and the catch reports
                        // ResultError with the partly filled WFileInfo.
                        FileInfo fileData = new FileInfo(localFileInfo.Path);
                        localFileInfo.FileSize = fileData.Length;
                        localFileInfo.TimeStamp = fileData.LastWriteTime;

                        if (null != rc_cb)
                        {
                            rc_cb(ResultOK, localFileInfo, remoteFilePath);
                        }
                        break;

                    case (int)HttpStatusCode.Forbidden:  //再認証
                        // A 403 requests a new token and reports ResultError. The file is not read
                        // again here.
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsReadFileData() result = " + result);
                        // SessionIDの取得要求
                        wm.TokGetToken();
                        if (null != rc_cb)
                        {
                            rc_cb(ResultError, localFileInfo, remoteFilePath);
                        }
                        break;

                    case (int)WebapiResultType.ConnectionFailed:   //タイムアウトの場合
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsReadFileData() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultDisconn, localFileInfo, remoteFilePath);
                        }
                        break;

                    case (int)WebapiResultType.RequestCancelled: //ユーザによるキャンセル
                        // A cancelled read is logged and no callback is made for this file.
                        LogOut.WriteLine(LogOut.LogType_Information, "WebapiManager.FsReadFileData() Cancel");
                        break;

                    default:
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsReadFileData() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultError, localFileInfo, remoteFilePath);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "例外が発生しました。（" + e.GetType() + "）");
                LogOut.WriteLine(LogOut.LogType_Error, e.Message);
                if (null != rc_cb)
                {
                    rc_cb(ResultError, localFileInfo, remoteFilePath);
                }
            }
            LogOut.FUNC_OUT("RemoteTerminal.LoadSDFileRequestComplete()");
        }

        /// <summary>
        /// WFileInfoの読み込み中の中止要求
        /// </summary>
        public void LoadSDFileCancelRequest()
        {
            LogOut.FUNC_IN("RemoteTerminal.LoadSDFileCancelRequest()");

            wm.CancelRequest();

            LogOut.FUNC_OUT("RemoteTerminal.LoadSDFileCancelRequest()");
        }

        public delegate void SaveSDFileRequestComplete_CB(int res, WFileInfo localFileInfo, string remoteFilePath);

        /// <summary>
        /// WFileInfoの書き込み要求
        /// </summary>
        /// <param name="localFileInfoList">ローカルのWFileInfoのリスト</param>
        /// <param name="remoteFolderPath">端末のフォルダーのパス</param>
        /// <param name="rc_cb">SaveSDFileRequestComplete_CB</param>
        /// <returns>要求の結果 ResultOK:成功　ResultError:失敗　ResultDisconn:端末側に未接続　ResultErrorPathSizeOver255:エラー</returns>
        /// <remarks>
        /// 申請完了時の処理はＨＴＴＰ応答を待ち受けない場合はコールバックへの通知はされません。
        /// </remarks>
        public int SaveSDFileRequest(List<WFileInfo> localFileInfoList, string remoteFolderPath, SaveSDFileRequestComplete_CB rc_cb)
        {
            LogOut.FUNC_IN("RemoteTerminal.SaveSDFileRequest()");

            // ret starts as ResultError, so an empty localFileInfoList returns ResultError and
            // sends nothing. Entries are handled in order, and the loop stops at the first
            // failure. Folder requests already sent for earlier entries stay sent, and no queued
            // file is written.
            int ret = ResultError;
            Queue localServDataList = new Queue();
            foreach (WFileInfo localFileInfo in localFileInfoList)
            {
                // A folder entry is sent at once as its own FsCreateDirectory request for
                // remoteFolderPath/name. Only that folder is created; its contents are not listed
                // here. File entries are collected and sent together after the loop.
                if (localFileInfo.FolderFlag)
                {
                    object[] userToken = new object[3];
                    userToken[0] = rc_cb;
                    userToken[1] = localFileInfo;
                    userToken[2] = remoteFolderPath + "/" + Path.GetFileName(localFileInfo.Path);
                    // Path length is measured in Shift_JIS bytes: ASCII takes one byte and
                    // full-width kana or kanji take two. Above 266 bytes, the loop stops with
                    // ResultErrorPathSizeOver255. For example, /sd plus / plus a 131-kanji name is
                    // 3 + 1 + 262 = 266 bytes and passes, while 132 kanji gives 268 and fails.
                    int byteNum = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount((string)userToken[2]);
                    if (byteNum > 266)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "userToken[2] too long userToken[2] = " + (string)userToken[2]);
                        LogOut.WriteLine(LogOut.LogType_Error, "userToken[2] too long byteNum = " + byteNum);
                        ret = ResultErrorPathSizeOver255;
                        break;
                    }
                    bool bRet;
                    try
                    {
                        // userToken is passed whole as the request token.
                        // SaveSDFolderRequestComplete therefore receives the same callback,
                        // WFileInfo and remote path layout that a file completion receives.
                        bRet = wm.FsCreateDirectory((string)userToken[2], SaveSDFolderRequestComplete, userToken);
                    }
                    catch (WebException e)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsCreateDirectory() WebException " + e.Status.ToString());
                        // The four network statuses give ResultDisconn and any other WebException
                        // status gives ResultError. Either way the loop ends, so the remaining
                        // entries are skipped.
                        if ((e.Status == WebExceptionStatus.ConnectFailure) || (e.Status == WebExceptionStatus.ReceiveFailure)
                            || (e.Status == WebExceptionStatus.ConnectionClosed) || (e.Status == WebExceptionStatus.NameResolutionFailure))
                        {
                            ret = ResultDisconn;
                        }
                        else
                        {
                            ret = ResultError;
                        }
                        break;
                    }

                    if (false == bRet)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsCreateDirectory() false");
                        ret = ResultError;
                        break;
                    }
                    // ResultOK here only means this folder request was handed off. A later entry
                    // can still replace ret with an error code.
                    ret = ResultOK;
                }
                else
                {
                    RequestParam rp = new RequestParam();
                    rp.type = -1;
                    rp.localFilePath = localFileInfo.Path;
                    rp.remoteFilePath = remoteFolderPath + "/" + Path.GetFileName(localFileInfo.Path);
                    rp.userToken = new object[] { rc_cb, localFileInfo, rp.remoteFilePath };
                    // A file's remote path is checked against the same 266-byte Shift_JIS limit as
                    // a folder's before it is queued. A long name anywhere in the list stops the
                    // loop and returns the path-size code.
                    int byteNum = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(rp.remoteFilePath);
                    if (byteNum > 266)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "rp.remoteFilePath too long rp.remoteFilePath = " + rp.remoteFilePath);
                        LogOut.WriteLine(LogOut.LogType_Error, "rp.remoteFilePath too long byteNum = " + byteNum);
                        ret = ResultErrorPathSizeOver255;
                        break;
                    }
                    localServDataList.Enqueue(rp);
                    ret = ResultOK;
                }
            }
            // The batched write runs only when every entry succeeded and at least one file was
            // queued. A list of folders only returns ResultOK after the folder requests, without
            // calling FsWriteFileData. For example, [folder A, file b] with short paths sends one
            // FsCreateDirectory for A, then one FsWriteFileData whose queue holds b.
            if ((ret == ResultOK) && (0 < localServDataList.Count))
            {
                try
                {
                    bool bRet = wm.FsWriteFileData(localServDataList, SaveSDFileRequestComplete);
                    if (false == bRet)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsWriteFileData() false");
                        ret = ResultError;
                    }
                }
                catch (WebException e)
                {
                    // Same status mapping as the folder branch: the four network statuses give
                    // ResultDisconn, and anything else gives ResultError.
                    LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsWriteFileData() WebException " + e.Status.ToString());
                    if ((e.Status == WebExceptionStatus.ConnectFailure) || (e.Status == WebExceptionStatus.ReceiveFailure)
                        || (e.Status == WebExceptionStatus.ConnectionClosed) || (e.Status == WebExceptionStatus.NameResolutionFailure))
                    {
                        ret = ResultDisconn;
                    }
                    else
                    {
                        ret = ResultError;
                    }
                }
            }

            LogOut.FUNC_OUT("RemoteTerminal.SaveSDFileRequest()");

            return ret;
        }

        /// <summary>
        /// SDフォルダの書き込み結果の受け取り
        /// </summary>
        /// <param name="param"> 先頭はコールバックを含むuserToken、その後に<リザルト><レスポンスヘッダ><レスポンスボディ>が
        /// Queueに積まれている</param>
        private void SaveSDFolderRequestComplete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.SaveSDFolderRequestComplete()");
            object[] userToken = param.Dequeue() as object[];
            // Folder results come through the same SaveSDFileRequestComplete_CB as file writes. A
            // caller tells them apart only by the WFileInfo's FolderFlag.
            SaveSDFileRequestComplete_CB rc_cb = userToken[0] as SaveSDFileRequestComplete_CB;
            WFileInfo localFileInfo = userToken[1] as WFileInfo;
            string remoteFilePath = userToken[2] as string;

            try
            {
                int result = (int)param.Dequeue();

                // This switch has no RequestCancelled case, so a cancelled folder request reaches
                // rc_cb as ResultError, unlike a cancelled file write, which gets no callback.
                switch (result)
                {
                    case (int)WebapiResultType.ConnectionFailed:    // タイムアウト

                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsCreateDirectory() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultDisconn, localFileInfo, remoteFilePath);
                        }
                        break;

                    case (int)WebapiResultType.OK:
                        Stream responseBody = (Stream)param.Dequeue();
                        XmlDocument xmlResBody = new XmlDocument();
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);
                        switch (xmlResBody.GetElementsByTagName("result")[0].InnerText)
                        {
                            case "success":
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultOK, localFileInfo, remoteFilePath);
                                }
                                break;

                            case "failed":
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsCreateDirectory() body = " + xmlResBody.InnerXml);
                                // Code 20000 requests a new token, but the folder is still
                                // reported as ResultError and is not created again here.
                                if (xmlResBody.GetElementsByTagName("code")[0].InnerText == "20000")
                                {
                                    // SessionIDの取得要求
                                    wm.TokGetToken();
                                }

                                if (null != rc_cb)
                                {
                                    rc_cb(ResultError, localFileInfo, remoteFilePath);
                                }
                                break;

                            default:
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsCreateDirectory() body = " + xmlResBody.InnerXml);
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultError, localFileInfo, remoteFilePath);
                                }
                                break;

                        }
                        break;

                    default:    // タイムアウト以外の通信エラー
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsCreateDirectory() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultError, localFileInfo, remoteFilePath);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "例外が発生しました。（" + e.GetType() + "）");
                LogOut.WriteLine(LogOut.LogType_Error, e.Message);
                if (null != rc_cb)
                {
                    rc_cb(ResultError, localFileInfo, remoteFilePath);
                }
            }

            LogOut.FUNC_OUT("RemoteTerminal.SaveSDFolderRequestComplete()");
        }

        /// <summary>
        /// SDファイルの書き込み結果の受け取り
        /// </summary>
        /// <param name="param"> 先頭はコールバックを含むuserToken、その後に<リザルト><レスポンスヘッダ><レスポンスボディ>が
        /// Queueに積まれている</param>
        private void SaveSDFileRequestComplete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.SaveSDFileRequestComplete()");

            object[] userToken = param.Dequeue() as object[];
            SaveSDFileRequestComplete_CB rc_cb = userToken[0] as SaveSDFileRequestComplete_CB;
            WFileInfo localFileInfo = userToken[1] as WFileInfo;
            string remoteFilePath = userToken[2] as string;

            try
            {
                // The result comes from the same boxed int in the queue as for the folder
                // completion. The body Stream follows it only when the result is OK.
                int result = (int)param.Dequeue();

                switch (result)
                {
                    case (int)WebapiResultType.OK:
                        Stream responseBody = (Stream)param.Dequeue();
                        XmlDocument xmlResBody = new XmlDocument();
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);
                        switch (xmlResBody.GetElementsByTagName("result")[0].InnerText)
                        {
                            case "success":
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultOK, localFileInfo, remoteFilePath);
                                }
                                break;

                            case "failed":
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsWriteFileData() body = " + xmlResBody.InnerXml);
                                if (xmlResBody.GetElementsByTagName("code")[0].InnerText == "20000")
                                {
                                    // SessionIDの取得要求
                                    wm.TokGetToken();
                                }
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultError, localFileInfo, remoteFilePath);
                                }
                                break;

                            default:
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsWriteFileData() body = " + xmlResBody.InnerXml);
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultError, localFileInfo, remoteFilePath);
                                }
                                break;

                        }
                        break;

                    case (int)WebapiResultType.ConnectionFailed:    // タイムアウト
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsWriteFileData() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultDisconn, localFileInfo, remoteFilePath);
                        }
                        break;

                    case (int)WebapiResultType.RequestCancelled: //ユーザによるキャンセル
                        // A cancelled write is logged only and rc_cb is not called for this file.
                        LogOut.WriteLine(LogOut.LogType_Information, "WebapiManager.FsWriteFileData() Cancel");
                        break;

                    default:
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsWriteFileData() result = " + result);
                        if (null != rc_cb)
                        {
                            // An HTTP 413 result is reported as ResultTooLarge, and every other
                            // unlisted result gives ResultError. A 403 has no case of its own and
                            // does not request a token here.
                            if (result == (int)HttpStatusCode.RequestEntityTooLarge)
                                rc_cb(ResultTooLarge, localFileInfo, remoteFilePath);
                            else
                                rc_cb(ResultError, localFileInfo, remoteFilePath);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "例外が発生しました。（" + e.GetType() + "）");
                LogOut.WriteLine(LogOut.LogType_Error, e.Message);
                if (null != rc_cb)
                {
                    rc_cb(ResultError, localFileInfo, remoteFilePath);
                }
            }

            LogOut.FUNC_OUT("RemoteTerminal.SaveSDFileRequestComplete()");
        }

        /// <summary>
        /// WFileInfoの書き込み中の中止要求
        /// </summary>
        public void SaveSDFileCancelRequest()
        {
            LogOut.FUNC_IN("RemoteTerminal.SaveSDFileCancelRequest()");

            wm.CancelRequest();

            LogOut.FUNC_OUT("RemoteTerminal.SaveSDFileCancelRequest()");
        }

        public delegate void DeleteFileRequestComplete_CB(int res, Object requestInfo);

        /// <summary>
        /// WFileInfoの削除要求
        /// </summary>
        /// <param name="remoteFileInfo">端末のWFileInfo</param>
        /// <param name="rc_cb">DeleteFileRequestComplete_CB</param>
        /// <returns>true:要求成功 false:要求失敗</returns>
        public bool DeleteFileRequest(WFileInfo remoteFileInfo, DeleteFileRequestComplete_CB rc_cb, Object requestInfo)
        {
            LogOut.FUNC_IN("RemoteTerminal.DeleteFileRequest()");

            bool ret = false;

            object[] userToken = new object[2];
            userToken[0] = rc_cb;
            userToken[1] = requestInfo;

            try
            {
                // FolderFlag picks FsDeleteDirectory or FsDeleteFile, and both use the same
                // completion. userToken carries the callback plus the caller's requestInfo, which
                // comes back untouched so the caller can match the reply to its request.
                if (remoteFileInfo.FolderFlag)
                {
                    ret = wm.FsDeleteDirectory(remoteFileInfo.Path, DeleteFileRequestComplete, userToken);
                }
                else
                {
                    ret = wm.FsDeleteFile(remoteFileInfo.Path, DeleteFileRequestComplete, userToken);
                }
            }
            catch (WebException)
            {
                ret = false;
            }

            if (false == ret)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsDeleteFile() false");
            }

            LogOut.FUNC_OUT("RemoteTerminal.DeleteFileRequest()");

            return ret;
        }

        /// <summary>
        /// 端末のファイル名の変更要求（結果は削除と同じ形で返るのでDeleteFileRequestCompleteで受け取る）
        /// </summary>
        /// <param name="oldPath">変更前のパス</param>
        /// <param name="newPath">変更後のパス</param>
        /// <param name="rc_cb">DeleteFileRequestComplete_CB</param>
        /// <returns>true:要求成功 false:要求失敗</returns>
        public bool RenameFileRequest(string oldPath, string newPath, DeleteFileRequestComplete_CB rc_cb, Object requestInfo)
        {
            LogOut.FUNC_IN("RemoteTerminal.RenameFileRequest()");

            bool ret = false;

            object[] userToken = new object[2];
            userToken[0] = rc_cb;
            userToken[1] = requestInfo;

            try
            {
                // A rename reuses DeleteFileRequestComplete, so its results arrive as
                // DeleteFileRequestComplete_CB values, including ResultFailedByReadOnly for code
                // 8002. A WebException becomes false, and unlike DeleteFileRequest a false return
                // is not logged.
                ret = wm.FsRenameFile(oldPath, newPath, DeleteFileRequestComplete, userToken);
            }
            catch (WebException)
            {
                ret = false;
            }

            LogOut.FUNC_OUT("RemoteTerminal.RenameFileRequest()");

            return ret;
        }

        /// <summary>
        /// WFileInfoの削除結果の受け取り
        /// </summary>
        /// <param name="param"> 先頭はコールバックを含むuserToken、その後に<リザルト><レスポンスヘッダ><レスポンスボディ>が
        /// Queueに積まれている</param>
        private void DeleteFileRequestComplete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.DeleteFileRequestComplete()");

            object[] userToken = param.Dequeue() as object[];
            DeleteFileRequestComplete_CB rc_cb = userToken[0] as DeleteFileRequestComplete_CB;
            // requestInfo is taken as is without a cast, so any object, null included, goes back
            // to the callback unchanged.
            Object requestInfo = userToken[1];

            try
            {
                int result = (int)param.Dequeue();

                switch (result)
                {
                    case (int)WebapiResultType.ConnectionFailed:    // タイムアウト
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsDeleteFile() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultDisconn, requestInfo);
                        }
                        break;

                    case (int)WebapiResultType.OK:
                        Stream responseBody = (Stream)param.Dequeue();
                        XmlDocument xmlResBody = new XmlDocument();
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);
                        switch (xmlResBody.GetElementsByTagName("result")[0].InnerText)
                        {
                            case "success":
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultOK, requestInfo);
                                }
                                break;

                            case "failed":
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsDeleteFile() body = " + xmlResBody.InnerXml);
                                // rc starts at ResultError. Code 8002 makes it
                                // ResultFailedByReadOnly, and code 20000 requests a new token
                                // while leaving ResultError. Both checks read the first <code>
                                // directly, so a failed reply without <code> throws, and the catch
                                // reports ResultError.
                                int rc = ResultError;
                                if (xmlResBody.GetElementsByTagName("code")[0].InnerText == "8002")
                                {
                                    rc = ResultFailedByReadOnly;
                                }
                                if (xmlResBody.GetElementsByTagName("code")[0].InnerText == "20000")
                                {
                                    // SessionIDの取得要求
                                    wm.TokGetToken();
                                }
                                if (null != rc_cb)
                                {
                                    rc_cb(rc, requestInfo);
                                }
                                break;

                            default:
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsDeleteFile() body = " + xmlResBody.InnerXml);
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultError, requestInfo);
                                }
                                break;

                        }
                        break;

                    // No RequestCancelled case exists here, so any result except ConnectionFailed
                    // and OK is reported as ResultError.
                    default:    // タイムアウト以外の通信エラー
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsDeleteFile() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultError, requestInfo);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "例外が発生しました。（" + e.GetType() + "）");
                LogOut.WriteLine(LogOut.LogType_Error, e.Message);
                if (null != rc_cb)
                {
                    rc_cb(ResultError, requestInfo);
                }
            }

            LogOut.FUNC_OUT("RemoteTerminal.DeleteFileRequestComplete()");
        }

        public delegate void GetSDWFileInfoListRequestComplete_CB(int res, List<WFileInfo> remoteFileInfoList, Object requestInfo);

        /// <summary>
        /// 端末の指定フォルダーの、中のファイル・フォルダーのリストの提供を請求を行う。
        /// </summary>
        /// <param name="folderPath">SDカード中のファイル・フォルダへのフルアクセスパス</param>
        /// <param name="rc_cb">GetSDWFileInfoListRequestComplete_CB</param>
        /// <returns>ResultOK:要求成功 ResultError:要求失敗 ResultErrorPathSizeOver255:パス長超過</returns>
        public int GetSDWFileInfoListRequest(string folderPath, GetSDWFileInfoListRequestComplete_CB rc_cb, Object requestInfo)
        {
            LogOut.FUNC_IN("RemoteTerminal.GetSDWFileInfoListRequest()");

            int ret = ResultError;

            // The folder path is checked against the same 266-byte Shift_JIS limit as
            // SaveSDFileRequest before any request is made. When it is too long, only the return
            // value reports it and the callback is never called.
            int byteNum = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(folderPath);
            if (byteNum > 266)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "folderPath too long folderPath = " + folderPath);
                LogOut.WriteLine(LogOut.LogType_Error, "folderPath too long byteNum = " + byteNum);
                ret = ResultErrorPathSizeOver255;
            }
            else
            {
                object[] userToken = new object[2];
                userToken[0] = rc_cb;
                userToken[1] = requestInfo;

                // No try surrounds FsListFiles, so a WebException from it reaches the caller
                // instead of becoming ResultError.
                if (wm.FsListFiles(folderPath, GetSDWFileInfoListRequestComplete, userToken))
                {
                    ret = ResultOK;
                }
                else
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsListFiles() false");
                    ret = ResultError;
                }
            }

            LogOut.FUNC_OUT("RemoteTerminal.GetSDWFileInfoListRequest()");

            return ret;
        }

        /// <summary>
        /// 端末のフォルダー内リストの更新結果の受け取り
        /// WebapiManagerを介して呼ばれる。
        /// </summary>
        /// <param name="param"> 先頭はコールバックを含むuserToken、その後に<リザルト><レスポンスヘッダ><レスポンスボディ>が
        /// Queueに積まれている</param>
        private void GetSDWFileInfoListRequestComplete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.GetSDWFileInfoListRequestComplete()");

            // userToken holds the callback at index 0 and the caller's requestInfo at index 1.
            object[] userToken = param.Dequeue() as object[];
            GetSDWFileInfoListRequestComplete_CB rc_cb = userToken[0] as GetSDWFileInfoListRequestComplete_CB;
            object requestInfo = userToken[1];

            try
            {
                int result = (int)param.Dequeue();

                switch (result)
                {
                    // Every failure path here passes null for both the list and requestInfo. Only
                    // a successful reply gives the caller its requestInfo back, so callers that
                    // key on it must handle null on errors.
                    case (int)WebapiResultType.ConnectionFailed:
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsListFiles() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultDisconn, null, null);
                        }
                        break;

                    case (int)WebapiResultType.OK:
                        Stream responseBody = (Stream)param.Dequeue();
                        XmlDocument xmlResBody = new XmlDocument();
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);
                        switch (xmlResBody.GetElementsByTagName("result")[0].InnerText)
                        {
                            case "failed":
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsListFiles() body = " + xmlResBody.InnerXml);
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultError, null, null);
                                }
                                break;

                            case "success":

                                List<WFileInfo> remoteFileInfoList = new List<WFileInfo>();

                                // Each child of the first <files> element becomes one WFileInfo,
                                // in document order. The foreach casts each child to XmlElement,
                                // so a text or comment child throws InvalidCastException and the
                                // whole reply becomes ResultError. A success reply without <files>
                                // leaves files null, the foreach throws, and the result is the
                                // same; an empty <files/> gives an empty list with ResultOK.
                                XmlNode files = xmlResBody.GetElementsByTagName("files")[0];
                                foreach (XmlElement file in files)
                                {
                                    remoteFileInfoList.Add(new WFileInfo(file));
                                }

                                if (null != rc_cb)
                                {
                                    rc_cb(ResultOK, remoteFileInfoList, requestInfo);
                                }
                                break;

                            default:
                                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsListFiles() body = " + xmlResBody.InnerXml);
                                if (null != rc_cb)
                                {
                                    rc_cb(ResultError, null, null);
                                }
                                break;

                        }
                        break;

                    default:
                        LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.FsListFiles() result = " + result);
                        if (null != rc_cb)
                        {
                            rc_cb(ResultError, null, null);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "例外が発生しました。（" + e.GetType() + "）");
                LogOut.WriteLine(LogOut.LogType_Error, e.Message);
                if (null != rc_cb)
                {
                    rc_cb(ResultError, null, null);
                }
            }

            LogOut.FUNC_OUT("RemoteTerminal.GetSDWFileInfoListRequestComplete()");
        }

        public delegate void GetGalleryListRequestComplete_CB(int res, List<GFileInfo> galleryFileInfoList, Object requestInfo);

        /// <summary>
        /// 端末の静止画・動画一覧の取得要求
        /// </summary>
        /// <param name="type">GalleryType（静止画・動画）</param>
        /// <param name="rc_cb">GetGalleryListRequestComplete_CB</param>
        /// <returns>true:要求成功 false:要求失敗</returns>
        public bool GetGalleryListRequest(GalleryType type, GetGalleryListRequestComplete_CB rc_cb, Object requestInfo)
        {
            LogOut.FUNC_IN("RemoteTerminal.GetGalleryListRequest()");

            bool ret = false;
            // The query string is built by hand from rp. A type whose int value is 1 gives
            // type=1&id=…&sortType=…, with rp.sortType set from SortValue.Ascend. rp.id is not
            // assigned here, so it carries whatever ReqParamMediaFileList starts with.
            ReqParamMediaFileList rp = new ReqParamMediaFileList();
            rp.type = (int)type;
            rp.sortType = (int)SortValue.Ascend;
            try
            {
                // The token holds the callback, requestInfo and the requested GalleryType at index
                // 2. Each GFileInfo in the reply is built with that type.
                ret = wm.GlSendRequest(MethodsList.GetMediaFileList, "type=" + rp.type + "&id=" + rp.id + "&sortType=" + rp.sortType,
                    GetGalleryListRequestComplete, new object[] { rc_cb, requestInfo, type });
            }
            catch (WebException)
            {
                ret = false;
            }

            LogOut.FUNC_OUT("RemoteTerminal.GetGalleryListRequest()");
            return ret;
        }

        /// <summary>
        /// 端末の静止画・動画一覧の取得結果の受け取り（<files>の各要素がGFileInfo）
        /// </summary>
        private void GetGalleryListRequestComplete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.GetGalleryListRequestComplete()");

            object[] userToken = param.Dequeue() as object[];
            GetGalleryListRequestComplete_CB rc_cb = userToken[0] as GetGalleryListRequestComplete_CB;
            List<GFileInfo> galleryFileInfoList = null;
            int res;
            try
            {
                XmlDocument xmlResBody;
                // ReadGalleryReply takes the result from the queue, and for OK also the body. The
                // list is built only when it returns ResultOK.
                res = ReadGalleryReply(param, out xmlResBody);
                if (res == ResultOK)
                {
                    galleryFileInfoList = new List<GFileInfo>();
                    // The first <files> element's children must all be elements, or the cast
                    // throws and the catch sends ResultError with a null list. A success reply
                    // without <files> throws the same way.
                    foreach (XmlElement file in xmlResBody.GetElementsByTagName("files")[0])
                    {
                        galleryFileInfoList.Add(new GFileInfo(file, (GalleryType)userToken[2]));
                    }
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "例外が発生しました。（" + e.GetType() + "）");
                LogOut.WriteLine(LogOut.LogType_Error, e.Message);
                res = ResultError;
                galleryFileInfoList = null;
            }
            // The callback is called after the try/catch on every path, so it runs with either the
            // filled list and ResultOK, or a null list and an error code.
            if (null != rc_cb)
            {
                rc_cb(res, galleryFileInfoList, userToken[1]);
            }

            LogOut.FUNC_OUT("RemoteTerminal.GetGalleryListRequestComplete()");
        }

        /// <summary>
        /// ギャラリー要求の応答を読む（タイムアウト:ResultDisconn、successの応答:ResultOK、それ以外:ResultError）
        /// </summary>
        private int ReadGalleryReply(Queue param, out XmlDocument xmlResBody)
        {
            LogOut.FUNC_IN("RemoteTerminal.ReadGalleryReply()");

            // ReadGalleryReply serves gallery listing and the backup start, cancel and finish
            // replies. xmlResBody is non-null only when the result was OK, even if the reply's
            // <result> was not success.
            int ret = ResultError;
            xmlResBody = null;
            int result = (int)param.Dequeue();
            // ConnectionFailed gives ResultDisconn, OK reads the body, and every other value,
            // RequestCancelled and HTTP statuses included, falls to the final branch and stays
            // ResultError without dequeuing a body.
            if (result == (int)WebapiResultType.ConnectionFailed)
            {
                ret = ResultDisconn;
            }
            else if (result == (int)WebapiResultType.OK)
            {
                xmlResBody = new XmlDocument();
                xmlResBody.XmlResolver = null;
                xmlResBody.Load((Stream)param.Dequeue());
                // A missing <result> makes the indexer return null and InnerText throw. That
                // exception is not caught here and goes to the calling completion method's catch.
                if (xmlResBody.GetElementsByTagName("result")[0].InnerText == "success")
                {
                    ret = ResultOK;
                }
                else
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.GlSendRequest() body = " + xmlResBody.InnerXml);
                    // Unlike the other completion methods, the <code> lookup checks Count first. A
                    // failed reply without <code> stays ResultError and does not throw.
                    XmlNodeList code = xmlResBody.GetElementsByTagName("code");
                    if (code.Count > 0 && code[0].InnerText == "20000")
                    {
                        // SessionIDの取得要求
                        wm.TokGetToken();
                    }
                }
            }
            else
            {
                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.GlSendRequest() result = " + result);
            }

            LogOut.FUNC_OUT("RemoteTerminal.ReadGalleryReply()");
            return ret;
        }

        public delegate void DownloadGalleryFileRequestCompleteDelegate(int res, GFileInfo file, string remoteFilePath);

        /// <summary>
        /// バックアップ中の静止画・動画ファイルの読み込み要求
        /// </summary>
        /// <param name="file">端末のファイル</param>
        /// <param name="localFilePath">保存先のパス</param>
        /// <param name="backupId">BackupExスタートで得たID</param>
        /// <param name="rc_cb">DownloadGalleryFileRequestCompleteDelegate</param>
        /// <returns>true:要求成功 false:要求失敗</returns>
        public bool DownloadGalleryFileRequest(GFileInfo file, string localFilePath, string backupId, DownloadGalleryFileRequestCompleteDelegate rc_cb)
        {
            LogOut.FUNC_IN("RemoteTerminal.DownloadGalleryFileRequest()");

            bool ret = false;
            // A single file is sent as one RequestParam with type -1, and backupId goes to
            // wm.GlDownloadFile alongside it. userToken keeps the callback and the GFileInfo, so
            // the completion can report by file.
            RequestParam rp = new RequestParam();
            rp.type = -1;
            rp.localFilePath = localFilePath;
            rp.remoteFilePath = file.Path;
            rp.userToken = new object[] { rc_cb, file };
            try
            {
                ret = wm.GlDownloadFile(rp, backupId, DownloadGalleryFileRequestComplete);
            }
            catch (WebException)
            {
                ret = false;
            }

            LogOut.FUNC_OUT("RemoteTerminal.DownloadGalleryFileRequest()");
            return ret;
        }

        /// <summary>
        /// バックアップ中の静止画・動画ファイルの読み込み結果の受け取り
        /// </summary>
        private void DownloadGalleryFileRequestComplete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.DownloadGalleryFileRequestComplete()");

            // This method has no try, so a malformed queue throws to the invoker, and an exception
            // thrown by rc_cb is not caught here.
            object[] userToken = param.Dequeue() as object[];
            DownloadGalleryFileRequestCompleteDelegate rc_cb = userToken[0] as DownloadGalleryFileRequestCompleteDelegate;
            GFileInfo file = userToken[1] as GFileInfo;
            int result = (int)param.Dequeue();
            int res;
            // The switch picks exactly one code, and the callback is called once after it. The
            // exception is a cancelled download, which returns early with no callback at all. Any
            // value not listed, such as 413, gives ResultError.
            switch (result)
            {
                case (int)WebapiResultType.OK:
                    res = ResultOK;
                    break;
                case (int)WebapiResultType.RequestCancelled:    //ユーザによるキャンセル
                    LogOut.WriteLine(LogOut.LogType_Information, "WebapiManager.GlDownloadFile() Cancel");
                    LogOut.FUNC_OUT("RemoteTerminal.DownloadGalleryFileRequestComplete()");
                    return;
                case (int)WebapiResultType.ConnectionFailed:    //タイムアウト
                    res = ResultDisconn;
                    break;
                case (int)HttpStatusCode.Conflict:   //端末側でバックアップが中断された
                    res = ResultBackupInterrupted;
                    break;
                case (int)HttpStatusCode.Forbidden:   //再認証
                    // A 403 requests a new token and reports ResultError. The download is not
                    // repeated here.
                    wm.TokGetToken();
                    res = ResultError;
                    break;
                default:
                    res = ResultError;
                    break;
            }
            // Every result except ResultOK is logged with the raw result value before the callback
            // runs.
            if (res != ResultOK)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "WebapiManager.GlDownloadFile() result = " + result);
            }
            if (null != rc_cb)
            {
                // The remote path argument is file.Path, the same value the request method stored
                // in rp.remoteFilePath.
                rc_cb(res, file, file.Path);
            }

            LogOut.FUNC_OUT("RemoteTerminal.DownloadGalleryFileRequestComplete()");
        }

        public delegate void BackupExRequestCompleteDelegate(int res, string id, Object requestInfo);

        /// <summary>
        /// 静止画・動画バックアップの開始要求（コールバックでバックアップIDを返す）
        /// </summary>
        /// <param name="fileCount">バックアップするファイル数</param>
        /// <returns>ResultOK:要求成功 それ以外:要求失敗</returns>
        public int BackupExStartRequest(int fileCount, BackupExRequestCompleteDelegate rc_cb, Object requestInfo)
        {
            LogOut.FUNC_IN("RemoteTerminal.BackupExStartRequest()");
            // fileCount is sent as count=N, so 12 files give count=12. The backup id returns only
            // through the callback. That id is what DownloadGalleryFileRequest,
            // BackupExCancelRequest and BackupExFinishRequest take.
            int ret = BackupExRequest(MethodsList.StartBackup, "count=" + fileCount, rc_cb, requestInfo);
            LogOut.FUNC_OUT("RemoteTerminal.BackupExStartRequest()");
            return ret;
        }

        /// <summary>
        /// 静止画・動画バックアップの中止要求
        /// </summary>
        /// <param name="reason">中止要因（0:無し 1:ユーザー 2:電池残量）</param>
        /// <returns>ResultOK:要求成功 それ以外:要求失敗</returns>
        public int BackupExCancelRequest(string backupId, BackupExRequestCompleteDelegate rc_cb, int reason)
        {
            LogOut.FUNC_IN("RemoteTerminal.BackupExCancelRequest()");
            // reason is used twice: in the query, as backupId=…&reason=1 for reason 1, and as
            // requestInfo. The callback's third argument is therefore the boxed int reason, not
            // caller-supplied context.
            int ret = BackupExRequest(MethodsList.CancelBackup, "backupId=" + backupId + "&reason=" + reason, rc_cb, reason);
            LogOut.FUNC_OUT("RemoteTerminal.BackupExCancelRequest()");
            return ret;
        }

        /// <summary>
        /// 静止画・動画バックアップの終了要求
        /// </summary>
        /// <returns>ResultOK:要求成功 それ以外:要求失敗</returns>
        public int BackupExFinishRequest(string backupId, BackupExRequestCompleteDelegate rc_cb, Object requestInfo)
        {
            LogOut.FUNC_IN("RemoteTerminal.BackupExFinishRequest()");
            // Finish sends only backupId=… and passes the caller's requestInfo through unchanged
            // to the callback.
            int ret = BackupExRequest(MethodsList.FinishBackup, "backupId=" + backupId, rc_cb, requestInfo);
            LogOut.FUNC_OUT("RemoteTerminal.BackupExFinishRequest()");
            return ret;
        }

        /// <summary>
        /// Any WebException gives ResultDisconn whatever its status, unlike the file operations,
        /// which tell four statuses apart. A false return from GlSendRequest leaves ResultError.
        /// All three backup operations share BackupExRequestComplete for the reply.
        /// </summary>
        private int BackupExRequest(MethodsList method, string param, BackupExRequestCompleteDelegate rc_cb, Object requestInfo)
        {
            LogOut.FUNC_IN("RemoteTerminal.BackupExRequest()");

            int ret = ResultError;
            try
            {
                if (wm.GlSendRequest(method, param, BackupExRequestComplete, new object[] { rc_cb, requestInfo }))
                {
                    ret = ResultOK;
                }
            }
            catch (WebException)
            {
                ret = ResultDisconn;
            }

            LogOut.FUNC_OUT("RemoteTerminal.BackupExRequest()");
            return ret;
        }

        /// <summary>
        /// 静止画・動画バックアップの開始・中止・終了結果の受け取り
        /// </summary>
        private void BackupExRequestComplete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.BackupExRequestComplete()");

            // userToken holds the callback at index 0 and the requestInfo, or the cancel reason,
            // at index 1.
            object[] userToken = param.Dequeue() as object[];
            BackupExRequestCompleteDelegate rc_cb = userToken[0] as BackupExRequestCompleteDelegate;
            string id = null;
            int res;
            try
            {
                XmlDocument xmlResBody;
                res = ReadGalleryReply(param, out xmlResBody);
                // id stays null unless ReadGalleryReply returns ResultOK and the reply has a
                // <backupId> element. A successful reply without it reports ResultOK with a null
                // id.
                if (res == ResultOK && xmlResBody.GetElementsByTagName("backupId").Count > 0)
                {
                    id = xmlResBody.GetElementsByTagName("backupId")[0].InnerText;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "例外が発生しました。（" + e.GetType() + "）");
                LogOut.WriteLine(LogOut.LogType_Error, e.Message);
                res = ResultError;
            }
            if (null != rc_cb)
            {
                // The callback runs once after the try/catch, with userToken[1] passed back as
                // given.
                rc_cb(res, id, userToken[1]);
            }

            LogOut.FUNC_OUT("RemoteTerminal.BackupExRequestComplete()");
        }

        public delegate void GetBatteryLevelDelegate(int result, int level);

        /// <summary>
        /// Asks for the batteryLevel property. When the request cannot start, the callback is
        /// called at once, on this thread, with ResultError and level 0. Otherwise it is called
        /// later from DevGetPropertyValue_BatteryLevel_Complete or, after a token request, from
        /// TokGetToken_BatteryLevel_Complete.
        /// </summary>
        public void GetBatteryLevel(GetBatteryLevelDelegate callback)
        {
            LogOut.FUNC_IN("RemoteTerminal.GetBatteryLevel()");

            if (false == wm.DevGetPropertyValueAsync("batteryLevel", DevGetPropertyValue_BatteryLevel_Complete, callback))
            {
                if (callback != null)
                {
                    callback(ResultError, 0);
                }
            }

            LogOut.FUNC_OUT("RemoteTerminal.GetBatteryLevel()");
        }

        /// <summary>
        /// The queue holds the callback, the int result, the body Stream only when the result is
        /// OK, and then the server name of the request. A reply whose server name differs from
        /// wm.serverName is downgraded to OtherError and reported as ResultError. If reading the
        /// queue throws, the values read so far are kept, and with a null callback nothing is
        /// reported.
        /// </summary>
        private void DevGetPropertyValue_BatteryLevel_Complete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.DevGetPropertyValue_BatteryLevel_Complete()");

            GetBatteryLevelDelegate callback = null;
            int result = 0;
            Stream responseBody = null;
            try
            {
                callback = (GetBatteryLevelDelegate)param.Dequeue();
                result = (int)param.Dequeue();
                if (result == (int)WebapiResultType.OK)
                {
                    responseBody = (Stream)param.Dequeue();
                }
                string name = (string)param.Dequeue();
                if (isSameServerName(name) == false)
                {
                    result = (int)WebapiResultType.OtherError;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.DevGetPropertyValue_BatteryLevel_Complete() " + e.Message);
            }

            if (callback != null)
            {
                int ret = ResultError;
                int batteryLevel = 0;
                // OtherError (including a stale server), or any status not handled below, ends as
                // ResultError with a level of 0.
                if (result == (int)WebapiResultType.ConnectionFailed)
                {
                    ret = ResultDisconn;
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.DevGetPropertyValue_BatteryLevel_Complete() result=" + result.ToString());
                }
                else if (result == (int)HttpStatusCode.NotImplemented)
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.DevGetPropertyValue_BatteryLevel_Complete() result=" + result.ToString());
                    bool bRet;
                    // On a 501 NotImplemented reply, the saved serverName, id and password are
                    // read, wm.Pairing is called with null id and pass, wm.TokGetToken is started
                    // with the callback, and wm.Pairing is called again with the saved values.
                    // Every property and notification handler in this class does this sequence
                    // under the same lock, so two of them cannot interleave it.
                    lock (outOfAuthenticationLock)
                    {
                        string strUrl = wm.serverName;
                        string strId = wm.id;
                        string strPassword = wm.password;
                        wm.Pairing(strUrl, null, null);
                        bRet = wm.TokGetToken(TokGetToken_BatteryLevel_Complete, callback);
                        wm.Pairing(strUrl, strId, strPassword);
                    }
                    // When the token request started, this method returns without calling the
                    // callback, and TokGetToken_BatteryLevel_Complete calls it instead. When it
                    // could not start, ret is still ResultError, and the callback receives that
                    // with level 0.
                    if (bRet)
                    {
                        LogOut.FUNC_OUT("RemoteTerminal.DevGetPropertyValue_BatteryLevel_Complete()");
                        return;
                    }
                }
                else if (result == (int)HttpStatusCode.Unauthorized)
                {
                    // A 401 becomes ResultInvalidIDorPass with level 0. No token request is made
                    // for this status.
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.DevGetPropertyValue_BatteryLevel_Complete() result=" + result.ToString());
                    ret = ResultInvalidIDorPass;
                }
                else if ((result == (int)WebapiResultType.OK) && (responseBody != null))
                {
                    try
                    {
                        XmlDocument xmlResBody = new XmlDocument();
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);
                        XmlNodeList nodes;
                        nodes = xmlResBody.GetElementsByTagName("result");
                        if ((nodes != null) && (nodes.Count >= 1) && (nodes[0].InnerText == "success"))
                        {
                            nodes = xmlResBody.GetElementsByTagName("getProperty");
                            if ((nodes != null) && (nodes.Count >= 1))
                            {
                                // The level is accepted only when the first <getProperty> parses
                                // as an int from 0 to 100. For example, 57 gives ResultOK with 57,
                                // and 120 leaves ResultError but still passes 120 as the level.
                                // Text such as 57% makes int.Parse throw, so the callback gets
                                // ResultError with 0.
                                batteryLevel = int.Parse(nodes[0].InnerText);
                                if ((batteryLevel >= 0) && (batteryLevel <= 100))
                                {
                                    ret = ResultOK;
                                }
                            }
                        }
                        LogOut.WriteLine(LogOut.LogType_Information, "RemoteTerminal.DevGetPropertyValue_BatteryLevel_Complete() answer=" + ret.ToString());
                    }
                    catch (Exception e)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.DevGetPropertyValue_BatteryLevel_Complete() " + e.Message);
                    }
                }
                else
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.DevGetPropertyValue_BatteryLevel_Complete() result=" + result.ToString());
                }
                // This single call serves every branch that did not return early, so the callback
                // runs at most once from this method.
                callback(ret, batteryLevel);
            }
            LogOut.FUNC_OUT("RemoteTerminal.DevGetPropertyValue_BatteryLevel_Complete()");
        }

        /// <summary>
        /// Completion of the token request started after a 501; the queue holds the callback, the
        /// result, then the server name, with no body. No level exists here, so the callback always
        /// gets 0. OK gives ResultIDPWCleared, ConnectionFailed gives ResultDisconn, and anything
        /// else, a server-name mismatch included, gives ResultError.
        /// </summary>
        private void TokGetToken_BatteryLevel_Complete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.TokGetToken_BatteryLevel_Complete()");

            GetBatteryLevelDelegate callback = null;
            int result = 0;
            try
            {
                callback = (GetBatteryLevelDelegate)param.Dequeue();
                result = (int)param.Dequeue();
                string name = (string)param.Dequeue();
                if (isSameServerName(name) == false)
                {
                    result = (int)WebapiResultType.OtherError;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.TokGetToken_BatteryLevel_Complete() " + e.Message);
            }

            if (callback != null)
            {
                int ret = ResultError;
                if (result == (int)WebapiResultType.ConnectionFailed)
                {
                    ret = ResultDisconn;
                }
                else if (result == (int)WebapiResultType.OK)
                {
                    ret = ResultIDPWCleared;
                }
                callback(ret, 0);
            }
            LogOut.FUNC_OUT("RemoteTerminal.TokGetToken_BatteryLevel_Complete()");
        }

        public delegate void GetSignalStrengthDelegate(int result, int strength);

        /// <summary>
        /// Same pattern as GetBatteryLevel for the signalStrength property. A request that cannot
        /// start calls the callback at once with ResultError and 0.
        /// </summary>
        public void GetSignalStrength(GetSignalStrengthDelegate callback)
        {
            LogOut.FUNC_IN("RemoteTerminal.GetSignalStrength()");

            if (false == wm.DevGetPropertyValueAsync("signalStrength", DevGetPropertyValue_SignalStrength_Complete, callback))
            {
                if (callback != null)
                {
                    callback(ResultError, 0);
                }
            }

            LogOut.FUNC_OUT("RemoteTerminal.GetSignalStrength()");
        }

        /// <summary>
        /// Mirrors the battery-level handler step for step. Only the property, the delegate type
        /// and the accepted range differ, so a change to one handler usually needs the same change
        /// in the other.
        /// </summary>
        private void DevGetPropertyValue_SignalStrength_Complete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.DevGetPropertyValue_SignalStrength_Complete()");

            GetSignalStrengthDelegate callback = null;
            int result = 0;
            Stream responseBody = null;
            try
            {
                callback = (GetSignalStrengthDelegate)param.Dequeue();
                result = (int)param.Dequeue();
                if (result == (int)WebapiResultType.OK)
                {
                    responseBody = (Stream)param.Dequeue();
                }
                string name = (string)param.Dequeue();
                if (isSameServerName(name) == false)
                {
                    result = (int)WebapiResultType.OtherError;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.DevGetPropertyValue_SignalStrength_Complete() " + e.Message);
            }

            if (callback != null)
            {
                int ret = ResultError;
                int signalStrength = 0;
                if (result == (int)WebapiResultType.ConnectionFailed)
                {
                    ret = ResultDisconn;
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.DevGetPropertyValue_SignalStrength_Complete() result=" + result.ToString());
                }
                else if (result == (int)HttpStatusCode.NotImplemented)
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.DevGetPropertyValue_SignalStrength_Complete() result=" + result.ToString());
                    bool bRet;
                    // The same credential sequence as the battery path, under the same lock, so
                    // the signal, battery and notification handlers never run it at the same time.
                    lock (outOfAuthenticationLock)
                    {
                        string strUrl = wm.serverName;
                        string strId = wm.id;
                        string strPassword = wm.password;
                        wm.Pairing(strUrl, null, null);
                        bRet = wm.TokGetToken(TokGetToken_SignalStrength_Complete, callback);
                        wm.Pairing(strUrl, strId, strPassword);
                    }
                    if (bRet)
                    {
                        LogOut.FUNC_OUT("RemoteTerminal.DevGetPropertyValue_SignalStrength_Complete()");
                        return;
                    }
                }
                else if (result == (int)HttpStatusCode.Unauthorized)
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.DevGetPropertyValue_SignalStrength_Complete() result=" + result.ToString());
                    ret = ResultInvalidIDorPass;
                }
                else if ((result == (int)WebapiResultType.OK) && (responseBody != null))
                {
                    try
                    {
                        XmlDocument xmlResBody = new XmlDocument();
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);
                        XmlNodeList nodes;
                        nodes = xmlResBody.GetElementsByTagName("result");
                        if ((nodes != null) && (nodes.Count >= 1) && (nodes[0].InnerText == "success"))
                        {
                            nodes = xmlResBody.GetElementsByTagName("getProperty");
                            if ((nodes != null) && (nodes.Count >= 1))
                            {
                                // The accepted range is 0 to 4. A value of 3 gives ResultOK with
                                // 3, while 5 leaves ResultError but is still passed as the
                                // strength. Text that is not an integer throws, and the callback
                                // gets ResultError with 0.
                                signalStrength = int.Parse(nodes[0].InnerText);
                                if ((signalStrength >= 0) && (signalStrength <= 4))
                                {
                                    ret = ResultOK;
                                }
                            }
                        }
                        LogOut.WriteLine(LogOut.LogType_Information, "RemoteTerminal.DevGetPropertyValue_SignalStrength_Complete() answer=" + ret.ToString());
                    }
                    catch (Exception e)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.DevGetPropertyValue_SignalStrength_Complete() " + e.Message);
                    }
                }
                else
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.DevGetPropertyValue_SignalStrength_Complete() result=" + result.ToString());
                }
                callback(ret, signalStrength);
            }
            LogOut.FUNC_OUT("RemoteTerminal.DevGetPropertyValue_SignalStrength_Complete()");
        }

        /// <summary>
        /// Same rules as TokGetToken_BatteryLevel_Complete: strength is always 0, and the result is
        /// ResultIDPWCleared, ResultDisconn or ResultError.
        /// </summary>
        private void TokGetToken_SignalStrength_Complete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.TokGetToken_SignalStrength_Complete()");

            GetSignalStrengthDelegate callback = null;
            int result = 0;
            try
            {
                callback = (GetSignalStrengthDelegate)param.Dequeue();
                result = (int)param.Dequeue();
                string name = (string)param.Dequeue();
                if (isSameServerName(name) == false)
                {
                    result = (int)WebapiResultType.OtherError;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.TokGetToken_SignalStrength_Complete() " + e.Message);
            }

            if (callback != null)
            {
                int ret = ResultError;
                if (result == (int)WebapiResultType.ConnectionFailed)
                {
                    ret = ResultDisconn;
                }
                else if (result == (int)WebapiResultType.OK)
                {
                    ret = ResultIDPWCleared;
                }
                callback(ret, 0);
            }
            LogOut.FUNC_OUT("RemoteTerminal.TokGetToken_SignalStrength_Complete()");
        }

        /// <summary>
        /// The three arrays run in parallel and are indexed by output slot. Each has
        /// pkg_kind_counts entries when non-null. On every result except ResultOK and
        /// ResultNoUpdate, all three are null together.
        /// </summary>
        public delegate void GetNotificationDelegate(int result, int[] counts, string[] msg, DateTime[] when);

        /// <summary>
        /// lastNotification is the device time read just before the last successful full fetch, and
        /// it is sent as the since-time for update checks. MinValue means no full fetch has
        /// finished since construction, pairing or a forced call.
        /// </summary>
        private DateTime lastNotification = DateTime.MinValue;
        /// <summary>
        /// currNotification is the device time from the latest currentTime reply. It becomes
        /// lastNotification only when the notifications request that follows it succeeds, so a
        /// failed fetch does not move the since-time.
        /// </summary>
        private DateTime currNotification = DateTime.MinValue;
        /// <summary>
        /// These hold the arrays from the last successful full fetch, returned with ResultNoUpdate.
        /// All three are set and cleared together. Null in any of them makes the next update check
        /// report ResultError, and a null lastNotifCounts makes GetNotification do a full fetch.
        /// </summary>
        private int[] lastNotifCounts = null;
        private string[] lastNotifMessages = null;
        private DateTime[] lastNotifTimes = null;
        /// <summary>
        /// These are the package names accepted from notification replies. A notification whose
        /// &lt;pkg&gt; text matches none of them exactly is skipped. The position in this array is
        /// the pkgIndex used by the two tables below.
        /// </summary>
        private string[] pkg_names = {
            "com.android.email",
            "com.android.phone",
            "com.android.alarmclock",
            "com.android.mms",
            "com.zalnevik.email",
            "com.google.android.gm",
            "com.android.calendar",
            "com.android.deskclock"
        };
        /// <summary>
        /// Maps each pkg_names position to an output slot. It must have the same length as
        /// pkg_names, and every value must be below pkg_kind_counts. Positions 2, 6 and 7 all map
        /// to 5, so their notifications compete for that slot's single newest message.
        /// </summary>
        private int[] pkgIndex_to_kindNo = {
            3, 4, 5, 1, 0, 2, 5, 5
        };
        /// <summary>
        /// Rows of {pkgIndex, id}. For a package listed here, a notification that has an &lt;id&gt;
        /// element is kept only if its id text equals a listed id. With the single row {1, 1},
        /// pkg_names[1] with &lt;id&gt;1&lt;/id&gt; is kept, with &lt;id&gt;2&lt;/id&gt; it is
        /// dropped, and without &lt;id&gt; it is kept.
        /// </summary>
        private int[,] pkg_applic_id = {
            { 1, 1 },
        };
        /// <summary>
        /// The number of output slots, which is the length of each array passed to
        /// GetNotificationDelegate.
        /// </summary>
        private const int pkg_kind_counts = 6;

        public void GetNotification(GetNotificationDelegate callback, bool force)
        {
            LogOut.FUNC_IN("RemoteTerminal.GetNotification()");

            bool bReq = false;

            // When force is set or nothing is cached, the cache is cleared and the full chain
            // starts: currentTime, then getNotifTime_Complete, then the notifications list, then
            // NfGetNotifications_Complete. Otherwise only an update check since lastNotification
            // is sent, and checkNotifUpdate_Complete decides whether to return the cache or
            // restart the chain.
            if (force || (lastNotification == DateTime.MinValue) || (lastNotifCounts == null))
            {
                lastNotifCounts = null;
                lastNotifMessages = null;
                lastNotifTimes = null;
                lastNotification = DateTime.MinValue;
                bReq = wm.DevGetPropertyValueAsync("currentTime", getNotifTime_Complete, callback);
            }
            else
            {
                // lastNotification is formatted with the same pattern the device time is parsed
                // with, then escaped by hand for the query: spaces become %20 and '+' becomes %2B.
                // With an offset of +09:00, zz gives +09 followed by a literal 00, so the zone
                // part becomes %2B0900. A negative offset keeps its '-' unescaped.
                StringBuilder strBuilderDate = new StringBuilder(lastNotification.ToString("yyyy/MM/dd HH:mm:ss zz00"));
                strBuilderDate.Replace(" ", "%20");
                strBuilderDate.Replace("+", "%2B");
                bReq = wm.NfGetNotificationUpdateInfo(strBuilderDate.ToString(), checkNotifUpdate_Complete, callback);
            }

            if (false == bReq)
            {
                // The cache is cleared here only when a callback exists. Without one, a request
                // that could not start leaves the cache as it was, and the failure is reported to
                // nobody.
                if (callback != null)
                {
                    lastNotifCounts = null;
                    lastNotifMessages = null;
                    lastNotifTimes = null;
                    callback(ResultError, null, null, null);
                }
            }
            LogOut.FUNC_OUT("RemoteTerminal.GetNotification()");
        }

        /// <summary>
        /// Handles the reply to the update check. &lt;updateInfo&gt;true&lt;/updateInfo&gt;
        /// restarts the full fetch through the currentTime request. false returns the cached arrays
        /// with ResultNoUpdate. Anything else clears the cache and reports the error with null
        /// arrays.
        /// </summary>
        private void checkNotifUpdate_Complete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.checkNotifUpdate_Complete()");

            GetNotificationDelegate callback = null;
            int result = 0;
            Stream responseBody = null;
            try
            {
                callback = (GetNotificationDelegate)param.Dequeue();
                result = (int)param.Dequeue();
                if (result == (int)WebapiResultType.OK)
                {
                    responseBody = (Stream)param.Dequeue();
                }
                string name = (string)param.Dequeue();
                if (isSameServerName(name) == false)
                {
                    result = (int)WebapiResultType.OtherError;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.checkNotifUpdate_Complete() " + e.Message);
            }

            if (callback != null)
            {
                int ret = ResultError;
                if (result == (int)WebapiResultType.ConnectionFailed)
                {
                    ret = ResultDisconn;
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.checkNotifUpdate_Complete() result=" + result.ToString());
                }
                else if (result == (int)HttpStatusCode.NotImplemented)
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.checkNotifUpdate_Complete() result=" + result.ToString());
                    bool bRet;
                    lock (outOfAuthenticationLock)
                    {
                        string strUrl = wm.serverName;
                        string strId = wm.id;
                        string strPassword = wm.password;
                        wm.Pairing(strUrl, null, null);
                        bRet = wm.TokGetToken(TokGetToken_Notification_Complete, callback);
                        wm.Pairing(strUrl, strId, strPassword);
                    }
                    // When the token request started, the cache is dropped before returning, so
                    // the GetNotification call that follows TokGetToken_Notification_Complete's
                    // report does a full fetch.
                    if (bRet)
                    {
                        lastNotifCounts = null;
                        lastNotifMessages = null;
                        lastNotifTimes = null;
                        LogOut.FUNC_OUT("RemoteTerminal.checkNotifUpdate_Complete()");
                        return;
                    }
                }
                else if (result == (int)HttpStatusCode.Unauthorized)
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.checkNotifUpdate_Complete() result=" + result.ToString());
                    ret = ResultInvalidIDorPass;
                }
                else if ((result == (int)WebapiResultType.OK) && (responseBody != null))
                {
                    try
                    {
                        XmlDocument xmlResBody = new XmlDocument();
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);
                        XmlNodeList nodes;
                        nodes = xmlResBody.GetElementsByTagName("result");
                        if ((nodes != null) && (nodes.Count >= 1) && (nodes[0].InnerText == "success"))
                        {
                            nodes = xmlResBody.GetElementsByTagName("updateInfo");
                            if ((nodes != null) && (nodes.Count >= 1))
                            {
                                // Only the exact texts true and false are recognized. Any other
                                // <updateInfo> text, or no such element, leaves ResultError.
                                if (nodes[0].InnerText == "true")
                                {
                                    ret = ResultOK;
                                }
                                else if (nodes[0].InnerText == "false")
                                {
                                    ret = ResultNoUpdate;
                                }
                            }
                        }
                        LogOut.WriteLine(LogOut.LogType_Information, "RemoteTerminal.checkNotifUpdate_Complete() answer=" + ret.ToString());
                    }
                    catch (Exception e)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.checkNotifUpdate_Complete() " + e.Message);
                    }
                }
                else
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.checkNotifUpdate_Complete() result=" + result.ToString());
                }

                // Every result except ResultNoUpdate clears the cache, ResultOK included, because
                // its full fetch will fill the cache again. ResultNoUpdate without a complete
                // cache becomes ResultError, so the caller never receives ResultNoUpdate with null
                // arrays.
                if (ret != ResultNoUpdate)
                {
                    lastNotifCounts = null;
                    lastNotifMessages = null;
                    lastNotifTimes = null;
                }
                else if ((lastNotifCounts == null) || (lastNotifMessages == null) || (lastNotifTimes == null))
                {
                    ret = ResultError;
                }

                if (ret == ResultOK)
                {
                    // The callback passes on to the currentTime request and is called from
                    // getNotifTime_Complete or a later handler, not here. It is called here only
                    // when the request cannot start.
                    if (false == wm.DevGetPropertyValueAsync("currentTime", getNotifTime_Complete, callback))
                    {
                        callback(ResultError, null, null, null);
                    }
                }
                else
                {
                    callback(ret, lastNotifCounts, lastNotifMessages, lastNotifTimes);
                }
            }
            LogOut.FUNC_OUT("RemoteTerminal.checkNotifUpdate_Complete()");
        }

        /// <summary>
        /// First step of the full fetch. It parses the device's current time into currNotification
        /// and, on success, starts the notifications request with the same callback. Any failure
        /// calls the callback with null arrays and leaves lastNotification unchanged.
        /// </summary>
        private void getNotifTime_Complete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.getNotifTime_Complete()");

            GetNotificationDelegate callback = null;
            int result = 0;
            Stream responseBody = null;
            try
            {
                callback = (GetNotificationDelegate)param.Dequeue();
                result = (int)param.Dequeue();
                if (result == (int)WebapiResultType.OK)
                {
                    responseBody = (Stream)param.Dequeue();
                }
                string name = (string)param.Dequeue();
                if (isSameServerName(name) == false)
                {
                    result = (int)WebapiResultType.OtherError;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.getNotifTime_Complete() " + e.Message);
            }

            if (callback != null)
            {
                int ret = ResultError;
                if (result == (int)WebapiResultType.ConnectionFailed)
                {
                    ret = ResultDisconn;
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.getNotifTime_Complete() result=" + result.ToString());
                }
                else if (result == (int)HttpStatusCode.NotImplemented)
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.getNotifTime_Complete() result=" + result.ToString());
                    bool bRet;
                    // Same 501 credential sequence as the property handlers. Its token completion
                    // is TokGetToken_Notification_Complete, which reports ResultIDPWCleared with
                    // null arrays.
                    lock (outOfAuthenticationLock)
                    {
                        string strUrl = wm.serverName;
                        string strId = wm.id;
                        string strPassword = wm.password;
                        wm.Pairing(strUrl, null, null);
                        bRet = wm.TokGetToken(TokGetToken_Notification_Complete, callback);
                        wm.Pairing(strUrl, strId, strPassword);
                    }
                    if (bRet)
                    {
                        LogOut.FUNC_OUT("RemoteTerminal.getNotifTime_Complete()");
                        return;
                    }
                }
                else if (result == (int)HttpStatusCode.Unauthorized)
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.getNotifTime_Complete() result=" + result.ToString());
                    ret = ResultInvalidIDorPass;
                }
                else if ((result == (int)WebapiResultType.OK) && (responseBody != null))
                {
                    try
                    {
                        XmlDocument xmlResBody = new XmlDocument();
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);
                        XmlNodeList nodes;
                        nodes = xmlResBody.GetElementsByTagName("result");
                        if ((nodes != null) && (nodes.Count >= 1) && (nodes[0].InnerText == "success"))
                        {
                            nodes = xmlResBody.GetElementsByTagName("getProperty");
                            if ((nodes != null) && (nodes.Count >= 1))
                            {
                                // The time text must match yyyy/MM/dd HH:mm:ss zz00 exactly. A
                                // text without the 00 after the hour offset makes ParseExact
                                // throw, which is caught and leaves ResultError. A null provider
                                // means the current culture's format information is used.
                                currNotification = DateTime.ParseExact(nodes[0].InnerText, "yyyy/MM/dd HH:mm:ss zz00", null);
                                ret = ResultOK;
                            }
                        }
                        LogOut.WriteLine(LogOut.LogType_Information, "RemoteTerminal.getNotifTime_Complete() answer=" + ret.ToString());
                    }
                    catch (Exception e)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.getNotifTime_Complete() " + e.Message);
                    }
                }
                else
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.getNotifTime_Complete() result=" + result.ToString());
                }

                if (ret == ResultOK)
                {
                    // The callback passes on to the notifications request. When that request
                    // cannot start, the callback gets ResultError with null arrays.
                    if (false == wm.NfGetNotifications(NfGetNotifications_Complete, callback))
                    {
                        callback(ResultError, null, null, null);
                    }
                }
                else
                {
                    callback(ret, null, null, null);
                }
            }
            LogOut.FUNC_OUT("RemoteTerminal.getNotifTime_Complete()");
        }

        /// <summary>
        /// Final step of the full fetch. On a success reply it builds fresh arrays with
        /// pkg_kind_counts slots, keeps the newest accepted notification for each slot, moves
        /// lastNotification to the time getNotifTime_Complete read, and stores the arrays as the
        /// cache.
        /// </summary>
        private void NfGetNotifications_Complete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.NfGetNotifications_Complete()");

            GetNotificationDelegate callback = null;
            int result = 0;
            Stream responseBody = null;
            try
            {
                callback = (GetNotificationDelegate)param.Dequeue();
                result = (int)param.Dequeue();
                if (result == (int)WebapiResultType.OK)
                {
                    responseBody = (Stream)param.Dequeue();
                }
                string name = (string)param.Dequeue();
                if (isSameServerName(name) == false)
                {
                    result = (int)WebapiResultType.OtherError;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.NfGetNotifications_Complete() " + e.Message);
            }

            if (callback != null)
            {
                int ret = ResultError;
                int[] counts = null;
                string[] messages = null;
                DateTime[] times = null;
                if (result == (int)WebapiResultType.ConnectionFailed)
                {
                    ret = ResultDisconn;
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.NfGetNotifications_Complete() result=" + result.ToString());
                }
                else if (result == (int)HttpStatusCode.NotImplemented)
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.NfGetNotifications_Complete() result=" + result.ToString());
                    bool bRet;
                    lock (outOfAuthenticationLock)
                    {
                        string strUrl = wm.serverName;
                        string strId = wm.id;
                        string strPassword = wm.password;
                        wm.Pairing(strUrl, null, null);
                        bRet = wm.TokGetToken(TokGetToken_Notification_Complete, callback);
                        wm.Pairing(strUrl, strId, strPassword);
                    }
                    if (bRet)
                    {
                        LogOut.FUNC_OUT("RemoteTerminal.NfGetNotifications_Complete()");
                        return;
                    }
                }
                else if (result == (int)HttpStatusCode.Unauthorized)
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.NfGetNotifications_Complete() result=" + result.ToString());
                    ret = ResultInvalidIDorPass;
                }
                else if ((result == (int)WebapiResultType.OK) && (responseBody != null))
                {
                    try
                    {
                        XmlDocument xmlResBody = new XmlDocument();
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);
                        XmlNodeList nodes;
                        nodes = xmlResBody.GetElementsByTagName("result");
                        if ((nodes != null) && (nodes.Count >= 1) && (nodes[0].InnerText == "success"))
                        {
                            nodes = xmlResBody.GetElementsByTagName("notifications");
                            // A success reply with no <notifications> element still reaches this
                            // block. It gives ResultOK with every slot empty and moves
                            // lastNotification forward.
                            if (nodes != null)
                            {
                                // lastNotification moves forward before any entry is read. Errors
                                // in single entries below are caught one at a time and do not undo
                                // the move.
                                lastNotification = currNotification;

                                counts = new int[pkg_kind_counts];
                                messages = new string[pkg_kind_counts];
                                times = new DateTime[pkg_kind_counts];
                                // Every slot starts empty: count 0, no message and
                                // DateTime.MinValue. A slot with no accepted notification is
                                // reported in that state.
                                for (int i = 0; i < pkg_kind_counts; i++)
                                {
                                    counts[i] = 0;
                                    messages[i] = null;
                                    times[i] = DateTime.MinValue;
                                }

                                // Every child of every <notifications> element is one candidate.
                                // Children that are not elements, or that lack a <pkg> child, are
                                // skipped.
                                for(int i=0; i < nodes.Count; i++)
                                {
                                    if(nodes[i].HasChildNodes)
                                    {
                                        for(int j=0; j < nodes[i].ChildNodes.Count; j++)
                                        {
                                            XmlNode node = nodes[i].ChildNodes[j];
                                            string msg = null;
                                            // Each candidate has its own try. A malformed one,
                                            // such as one with a bad <when> text, is logged and
                                            // skipped, and the rest are still read.
                                            try
                                            {
                                                XmlNode element = node.SelectSingleNode("pkg");
                                                if (element == null)
                                                {
                                                    continue;
                                                }
                                                int pkgIndex = 0;
                                                // This is a linear, exact, case-sensitive match of
                                                // the <pkg> text against pkg_names. pkgIndex ends
                                                // equal to the array length when nothing matches.
                                                for (; pkgIndex < pkg_names.Length; pkgIndex++)
                                                {
                                                    if (element.InnerText == pkg_names[pkgIndex])
                                                    {
                                                        break;
                                                    }
                                                }
                                                if (pkgIndex >= pkg_names.Length)   // 未対応のアプリ
                                                {
                                                    continue;
                                                }
                                                element = node.SelectSingleNode("id");
                                                if (element != null)
                                                {
                                                    bool bInvalid = false;
                                                    // Length of a two-dimensional array counts all its
                                                    // elements, so Length / 2 is the number of
                                                    // {pkgIndex, id} rows; with the single row it is 1.
                                                    // bInvalid becomes true on a row for this package
                                                    // whose id differs and returns to false on a
                                                    // matching row. With several rows for one package,
                                                    // any matching row keeps the notification.
                                                    for (int k = 0; k < (pkg_applic_id.Length / 2); k++)
                                                    {
                                                        if (pkgIndex == pkg_applic_id[k, 0])
                                                        {
                                                            if (pkg_applic_id[k, 1].ToString() == element.InnerText)
                                                            {
                                                                bInvalid = false;   // 対象のidなので除外しない
                                                                break;
                                                            }
                                                            bInvalid = true;        // 対象外のid
                                                        }
                                                    }
                                                    if (bInvalid)               // いずれのidにも合致しないので除外
                                                    {
                                                        continue;
                                                    }
                                                }
                                                // From here on, pkgIndex holds the output slot from
                                                // pkgIndex_to_kindNo, no longer the position in
                                                // pkg_names.
                                                pkgIndex = pkgIndex_to_kindNo[pkgIndex];
                                                element = node.SelectSingleNode("tickerText");
                                                // A notification without a <tickerText> element is
                                                // skipped, and its slot is not marked.
                                                if ((element == null) || (element.InnerText == null))
                                                {
                                                    continue;
                                                }
                                                msg = element.InnerText;

                                                element = node.SelectSingleNode("when");
                                                DateTime when;
                                                // A missing or empty <when> gives DateTime.MinValue,
                                                // which loses to any dated notification in the same
                                                // slot.
                                                if ((element == null) || (element.InnerText == null) || (element.InnerText == ""))
                                                {
                                                    when = DateTime.MinValue;
                                                }
                                                else
                                                {
                                                    when = DateTime.ParseExact(element.InnerText, "yyyy/MM/dd HH:mm:ss zz00", null);
                                                }
                                                // The first accepted notification in a slot always
                                                // fills it. Later ones replace it when their time is
                                                // equal or later, so on a tie the one later in the
                                                // reply wins. counts is set to 1, not incremented.
                                                // For example, two entries for slot 5 dated 10:00
                                                // and 09:00 leave the 10:00 message, and counts[5]
                                                // is 1.
                                                if (counts[pkgIndex] == 0)
                                                {
                                                    messages[pkgIndex] = msg;
                                                    times[pkgIndex] = when;
                                                }
                                                else
                                                {
                                                    if (when.CompareTo(times[pkgIndex]) >= 0)
                                                    {
                                                        messages[pkgIndex] = msg;
                                                        times[pkgIndex] = when;
                                                    }
                                                }
                                                counts[pkgIndex] = 1;
                                            }
                                            catch (Exception e)
                                            {
                                                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.NfGetNotifications_Complete() " + e.Message);
                                            }
                                        }
                                    }
                                }

                                // ResultOK is set only after every candidate was examined,
                                // whatever happened to the individual entries.
                                ret = ResultOK;
                            }
                        }
                        LogOut.WriteLine(LogOut.LogType_Information, "RemoteTerminal.NfGetNotifications_Complete() answer=" + ret.ToString());
                    }
                    catch (Exception e)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.NfGetNotifications_Complete() " + e.Message);
                    }
                }
                else
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.NfGetNotifications_Complete() result=" + result.ToString());
                }

                // Only a ResultOK fetch replaces the cache. Every other outcome passes null arrays
                // and leaves the cache fields as they were.
                if (ret == ResultOK)
                {
                    lastNotifCounts = counts;
                    lastNotifMessages = messages;
                    lastNotifTimes = times;
                }

                callback(ret, counts, messages, times);
            }
            LogOut.FUNC_OUT("RemoteTerminal.NfGetNotifications_Complete()");
        }

        /// <summary>
        /// Shared by all three notification handlers for their 501 path. The callback gets
        /// ResultIDPWCleared when the token request returned OK, ResultDisconn for ConnectionFailed
        /// and ResultError otherwise, always with null arrays.
        /// </summary>
        private void TokGetToken_Notification_Complete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.TokGetToken_Notification_Complete()");

            GetNotificationDelegate callback = null;
            int result = 0;
            try
            {
                callback = (GetNotificationDelegate)param.Dequeue();
                result = (int)param.Dequeue();
                string name = (string)param.Dequeue();
                if (isSameServerName(name) == false)
                {
                    result = (int)WebapiResultType.OtherError;
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.TokGetToken_Notification_Complete() " + e.Message);
            }

            if (callback != null)
            {
                int ret = ResultError;
                if (result == (int)WebapiResultType.ConnectionFailed)
                {
                    ret = ResultDisconn;
                }
                else if (result == (int)WebapiResultType.OK)
                {
                    ret = ResultIDPWCleared;
                }
                callback(ret, null, null, null);
            }
            LogOut.FUNC_OUT("RemoteTerminal.TokGetToken_Notification_Complete()");
        }

        public delegate void MarketSearchDelegate(int result);

        /// <summary>
        /// Sends the search text through wm.MktFindApp. When the request cannot start, the callback
        /// is called at once with ResultError.
        /// </summary>
        public void MarketSearch(string searchText, MarketSearchDelegate callback)
        {
            LogOut.FUNC_IN("RemoteTerminal.MarketSearch()");

            if (false == wm.MktFindApp(searchText, MktFindApp_Complete, callback))
            {
                if (callback != null)
                {
                    callback(ResultError);
                }
            }

            LogOut.FUNC_OUT("RemoteTerminal.MarketSearch()");
        }

        /// <summary>
        /// Unlike the property and notification handlers, this reply carries no server name and is
        /// not checked against wm.serverName, and there is no 501 or 401 branch. Only a success
        /// reply gives ResultOK; ConnectionFailed gives ResultDisconn, and everything else gives
        /// ResultError.
        /// </summary>
        private void MktFindApp_Complete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.MktFindApp_Complete()");

            MarketSearchDelegate callback = null;
            int result = 0;
            Stream responseBody = null;
            try
            {
                callback = (MarketSearchDelegate)param.Dequeue();
                result = (int)param.Dequeue();
                if (result == (int)WebapiResultType.OK)
                {
                    responseBody = (Stream)param.Dequeue();
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.MktFindApp_Complete() " + e.Message);
            }

            if (callback != null)
            {
                int ret = ResultError;
                if (result == (int)WebapiResultType.ConnectionFailed)
                {
                    ret = ResultDisconn;
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.MktFindApp_Complete() result=" + result.ToString());
                }
                else if ((result == (int)WebapiResultType.OK) && (responseBody != null))
                {
                    try
                    {
                        XmlDocument xmlResBody = new XmlDocument();
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);
                        XmlNodeList nodes;
                        nodes = xmlResBody.GetElementsByTagName("result");
                        if ((nodes != null) && (nodes.Count >= 1) && (nodes[0].InnerText == "success"))
                        {
                            ret = ResultOK;
                        }
                        LogOut.WriteLine(LogOut.LogType_Information, "RemoteTerminal.MktFindApp_Complete() answer=" + ret.ToString());
                    }
                    catch (Exception e)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.MktFindApp_Complete() " + e.Message);
                    }
                }
                else
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.MktFindApp_Complete() result=" + result.ToString());
                }

                callback(ret);
            }
            LogOut.FUNC_OUT("RemoteTerminal.MktFindApp_Complete()");
        }

        public delegate void AppLaunchDelegate(int result);

        public void AppLaunch(string urlText, AppLaunchDelegate callback)
        {
            LogOut.FUNC_IN("RemoteTerminal.AppLaunch()");

            bool url = urlText.StartsWith(@"http://", StringComparison.CurrentCultureIgnoreCase) ||
                       urlText.StartsWith(@"https://", StringComparison.CurrentCultureIgnoreCase);

            if (false == wm.AplLaunchApplication(url, urlText, AplLaunchApplication_Complete, callback))
            {
                if (callback != null)
                {
                    callback(ResultError);
                }
            }

            LogOut.FUNC_OUT("RemoteTerminal.AppLaunch()");
        }

        /// <summary>
        /// Same queue layout and result mapping as MktFindApp_Complete: callback, result and an
        /// optional body, with no server-name check and no 501 or 401 handling.
        /// </summary>
        private void AplLaunchApplication_Complete(Queue param)
        {
            LogOut.FUNC_IN("RemoteTerminal.AplLaunchApplication_Complete()");

            AppLaunchDelegate callback = null;
            int result = 0;
            Stream responseBody = null;
            try
            {
                callback = (AppLaunchDelegate)param.Dequeue();
                result = (int)param.Dequeue();
                if (result == (int)WebapiResultType.OK)
                {
                    responseBody = (Stream)param.Dequeue();
                }
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.AplLaunchApplication_Complete() " + e.Message);
            }

            if (callback != null)
            {
                int ret = ResultError;
                if (result == (int)WebapiResultType.ConnectionFailed)
                {
                    ret = ResultDisconn;
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.AplLaunchApplication_Complete() result=" + result.ToString());
                }
                else if ((result == (int)WebapiResultType.OK) && (responseBody != null))
                {
                    try
                    {
                        XmlDocument xmlResBody = new XmlDocument();
                        xmlResBody.XmlResolver = null;
                        xmlResBody.Load(responseBody);
                        XmlNodeList nodes;
                        nodes = xmlResBody.GetElementsByTagName("result");
                        if ((nodes != null) && (nodes.Count >= 1) && (nodes[0].InnerText == "success"))
                        {
                            ret = ResultOK;
                        }
                        LogOut.WriteLine(LogOut.LogType_Information, "RemoteTerminal.AplLaunchApplication_Complete() answer=" + ret.ToString());
                    }
                    catch (Exception e)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.AplLaunchApplication_Complete() " + e.Message);
                    }
                }
                else
                {
                    LogOut.WriteLine(LogOut.LogType_Warning, "RemoteTerminal.AplLaunchApplication_Complete() result=" + result.ToString());
                }
                callback(ret);
            }
            LogOut.FUNC_OUT("RemoteTerminal.AplLaunchApplication_Complete()");
        }

        /// <summary>
        /// Compares the server name carried by a reply with wm.serverName at the moment the reply
        /// is handled, ignoring case under the current culture. The property, token and
        /// notification handlers treat a false result as OtherError.
        /// </summary>
        private bool isSameServerName(string name)
        {
            LogOut.FUNC_IN("RemoteTerminal.isSameServerName()");

            string serverName = wm.serverName;

            LogOut.FUNC_OUT("RemoteTerminal.isSameServerName()");

            return serverName.Equals(name, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Set once in the constructor from WebapiManager.Instance and not reassigned anywhere in
        /// this class.
        /// </summary>
        private WebapiManager wm;

        // 認証エラーで再認証を要求する応答を受信後のセキュリティロック用オブジェクト
        private Object outOfAuthenticationLock;

        // HTTP 応答フィールド
        public const int ResultOK                           = 1;    // 成功
        /// <summary>
        /// These are plain ints returned by the int-returning request methods and passed to every
        /// callback here. ResultNoUpdate comes only from the update check, ResultIDPWCleared only
        /// from the token handlers after a 501, ResultFailedByReadOnly only from
        /// DeleteFileRequestComplete for code 8002, and ResultBackupInterrupted only from a 409
        /// gallery download.
        /// </summary>
        public const int ResultError                        = 2;    // 失敗
        public const int ResultDisconn                      = 3;    // ネットワーク未接続
        public const int ResultNoUpdate                     = 4;    // 更新なし
        /// <summary>
        /// The checks that return this code reject paths above 266 Shift_JIS bytes.
        /// </summary>
        public const int ResultErrorPathSizeOver255         = 5;    // エラー指定バイト数超過
        public const int ResultInvalidIDorPass              = 6;    // 認証エラー
        public const int ResultIDPWCleared                  = 7;    // SessionID の再認証完了
        /// <summary>
        /// ResultTooLarge is produced only when a vObject send or an SD file write ends with HTTP
        /// 413.
        /// </summary>
        public const int ResultTooLarge                     = 8;    // 転送サイズ超過
        public const int ResultFailedByReadOnly             = 9;    // 失敗(readonly)
        public const int ResultBackupInterrupted            = 10;   // バックアップ中断（端末側）

        public const string UploadFromWidget = @"UploadFromWidget";
    }
}
