/*
 * Sends requests to one CGI endpoint on a given host and reports each outcome to a callback
 * supplied by the caller. The query or form body is built from two tables of service and method
 * strings, indexed by enum values. Every callback gets a Queue: first the caller's state object,
 * then a status that is either an HTTP status code or a WebapiResultType value, then, on success,
 * a Stream. SendRequestAsync posts a form, ExportAsync downloads into a file, ImportAsync streams
 * a file up through HttpWebRequest's begin/end calls, and GetApiTokenRequest reads synchronously.
 * The three callback fields, webRequest and the timer belong to the instance, and each new request
 * overwrites them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Security;
using System.Timers;
using System.Reflection;

namespace EasyDataTransfer{
	/// <summary>
	/// Because the callback fields, webRequest and oneTimer are instance fields that each entry
	/// point overwrites, one instance follows one outstanding request at a time. A second call made
	/// before the first completes redirects the first one's error callbacks and timer.
	/// </summary>
	public class Webapi: WebClient 
	{
		//////////////////////////////////////////////////////////
		// protocol
		private static string Scheme = "http://";
		private static string Path = "cgi-bin/pserver-api";
		/// <summary>
		/// The code indexes this array with the int value of a ServicesList, so entry order has to
		/// line up with that enum's values.
		/// </summary>
		private static string[] Services = {
			"service=apiToken",
			"service=applauncher",
			"service=market",
			"service=notification",
			"service=filesystem",
			"service=hostsetting",
			"service=devicestatus",
			"service=backup",
			"service=userAccount",
			"service=gallery"
		};
		/// <summary>
		/// The outer index is the same service index used for Services, and the inner index is the
		/// int value of a MethodsList. A method value is therefore read relative to its service:
		/// Methods[4][1] is "method=deleteFile" and Methods[9][1] is "method=downloadFile".
		/// </summary>
		private static string[][] Methods = {
			new string[]{
				"method=getToken"
			},
			new string[]{
				"method=launchApplication"
			},
			new string[]{
				"method=findApp"
			},
			new string[]{
				"method=getNotifications",
				"method=getNotificationUpdateInfo"
			},
			new string[]{
				"method=listFiles",
				"method=deleteFile",
				"method=createDirectory",
				"method=readFileData",
				"method=writeFileData",
				"method=deleteDirectory",
				"method=renameFile"
			},
			new string[]{
				"method=updateHostName"
			},
			new string[]{
				"method=getPropertyValueAsync"
			},
			new string[]{
				"method=backup",
				"method=restore"
			},
			new string[]{
				"method=register"
			},
			new string[]{
				"method=getMediaFileList",
				"method=downloadFile",
				"method=startBackup",
				"method=cancelBackup",
				"method=finishBackup"
			}
		};
		/// <summary>
		/// Only GetApiTokenRequest uses this fixed result type; SendRequestAsync and ExportAsync
		/// take the result type string from the caller's queue.
		/// </summary>
		private static string ResultType = "resultType=xml";

		//////////////////////////////////////////////////////////
		// callback
		private WebapiDownloadFileCallback DlFileComp_CB;
		private WebapiUploadFileCallback UlFileComp_CB;
		private WebapiOpenReadAsyncCallback OpReadComp_CB;
		/// <summary>
		/// Holds the request most recently built by an entry point. OnTimedEvent aborts it and
		/// GetHostName reads its host.
		/// </summary>
		private WebRequest webRequest;

		//////////////////////////////////////////////////////////
		// Webapi timeout
		public int TimeOut {
			get {return timeout;}
			set {timeout = value;} 
		}

		/// <summary>
		/// The timeout in milliseconds, used both as HttpWebRequest.Timeout and as the timer
		/// interval. The default of 300000 ms is five minutes. It is read when a request is built
		/// or the timer starts, so a change affects only later requests.
		/// </summary>
		private int timeout = 300000;
		/// <summary>
		/// A single-shot timer that StartTimer creates and StopTimer disposes and sets back to
		/// null.
		/// </summary>
		private System.Timers.Timer oneTimer;

		/// <summary>
		/// constructor
		/// </summary>
		public Webapi()
		{
			LogOut.FUNC_IN("Webapi.Webapi()");
			// WebClient uses this encoding to encode the posted string and to decode the reply
			// string seen in OnUploadStringCompleted.
			Encoding = Encoding.UTF8;
			DlFileComp_CB = null;
			UlFileComp_CB = null;
			OpReadComp_CB = null;
			LogOut.FUNC_OUT("Webapi.Webapi()");
		}

		/// <summary>
		/// destructor
		/// </summary>
		~Webapi()
		{
			LogOut.FUNC_IN("Webapi.~Webapi()");
			// Runs at finalization, on the finalizer thread.
			Dispose();
			LogOut.FUNC_OUT("Webapi.~Webapi()");
		}

		/// <summary>
		/// WebClient calls this for each of its own requests, and the entry points also call it
		/// directly, so every request gets the same timeout and connection settings.
		/// </summary>
		protected override WebRequest GetWebRequest(Uri address)
		{
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			WebRequest wr = base.GetWebRequest(address);
			wr.Timeout = timeout;
			// The cast relies on Scheme being http, which yields an HttpWebRequest.
			HttpWebRequest httpRequest = (HttpWebRequest)wr;
			ServicePoint sPoint = httpRequest.ServicePoint;
			if(sPoint == null)
			{
				sPoint = ServicePointManager.FindServicePoint(address);
			}
			// Turning off Expect100Continue on the service point lets a POST body go out without
			// first waiting for a 100 Continue reply. The setting is held by the service point for
			// that host, so later requests to the host share it.
			if(sPoint.Expect100Continue)
			{
				sPoint.Expect100Continue = false;
			}
			httpRequest.PreAuthenticate = true;
			// With KeepAlive off, each request closes its connection after the reply instead of
			// leaving it pooled.
			if( wr is HttpWebRequest )
			{ 
				(wr as HttpWebRequest).KeepAlive = false;
			}
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
			return wr;
		}

		/// <summary>
		/// The queue must hold exactly five items in this order: host string, ServicesList,
		/// MethodsList, result type string, and a state object that comes back first in the
		/// callback. If cb is null or the count differs, nothing is dequeued, nothing is sent and
		/// false is returned. A return of true means the callback will be raised, either on
		/// completion or from the error path.
		/// </summary>
		public bool SendRequestAsync(Queue reqParam, WebapiOpenReadAsyncCallback cb)
		{
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			bool bRet = false;
			string url = null;
			ServicesList sl;
			MethodsList ml;
			string resultType = null;
			string host = null;
			object param;
			string postData = null;
			if(cb != null && reqParam.Count == 5){
				OpReadComp_CB = cb;
				DlFileComp_CB = null;
				UlFileComp_CB = null;
				host = (string)reqParam.Dequeue();
				sl = (ServicesList)reqParam.Dequeue();
				ml = (MethodsList)reqParam.Dequeue();
				resultType = (string)reqParam.Dequeue();
				param = reqParam.Dequeue();
				// For every listed service this URL with "?" is replaced by one without a query,
				// because the service and method travel in the POST body. Any other service value
				// sets the URL to null, so nothing is sent and false is returned.
				url = Scheme + host + "/" + Path + "?";
				switch(sl){
				case ServicesList.ApiToken:
				case ServicesList.AppLauncher:
				case ServicesList.Market:
				case ServicesList.Notification:
				case ServicesList.Filesystem:
				case ServicesList.Setting:
				case ServicesList.DeviceStatus:
				case ServicesList.UserAccount:
				case ServicesList.Gallery:
					url = Scheme + host + "/" + Path;
					// For service index 4 and method index 3 the body becomes
					// "service=filesystem&method=readFileData&" followed by the caller's result
					// type, for example "resultType=xml".
					postData = Services[(int)sl] + "&" + Methods[(int)sl][(int)ml];
					postData = postData + "&" + resultType;
					break;
				default:
					url = null;
					break;
				}
				if(url != null){
					try {
						Uri uri = new Uri(url);
						webRequest = GetWebRequest(uri);
						HttpWebRequest httpRequest = (HttpWebRequest)webRequest;
						httpRequest.ContentType="application/x-www-form-urlencoded";
						httpRequest.Method="POST";
						// UploadStringAsync makes a request of its own, so the content type also goes
						// into the client's headers, which are copied onto that request.
						Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
						// The timeout timer is started only when the service is not Filesystem and
						// the method index is not 0. The other requests rely only on the request's
						// own Timeout. It is started before the send, so a reply that completes at
						// once stops it instead of leaving it to fire later.
						if( sl != ServicesList.Filesystem && (int)ml != 0 ){
							StartTimer();
						}
						// The state object given here returns as e.UserState in
						// OnUploadStringCompleted, which queues it first for OpReadComp_CB.
						UploadStringAsync(uri, "POST", postData, param);
						bRet = true;
					} catch(WebException ex) {
						LogOut.WriteLine( LogOut.LogType_Error, "SendRequestAsync failed : " + ex.Message );
						LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
						LogOut.WriteLine( LogOut.LogType_Error, "Source : " + ex.Source); 
						LogOut.WriteLine( LogOut.LogType_Error, "InnerException : " + ex.InnerException); 
						LogOut.WriteLine( LogOut.LogType_Error, "Status : " + ex.Status); 
						LogOut.WriteLine( LogOut.LogType_Error, "Response : " + ex.Response); 
						LogOut.WriteLine( LogOut.LogType_Error, "TargetSite : " + ex.TargetSite);
						if(url != null){
							LogOut.WriteLine( LogOut.LogType_Error, "url : " + url);
						}else{
							LogOut.WriteLine( LogOut.LogType_Error, "url is null");
						}
						// A failure while starting the send is reported through the same callback
						// and with the same queue shape as a completed request, but from a new
						// thread so it does not run on the caller's stack.
						Queue errCBparam = new Queue();
						int webapiResult = 0;
						errCBparam.Enqueue(param);
						switch (ex.Status){
						case WebExceptionStatus.ProtocolError:
							// A protocol error carries the HTTP response, so its numeric status
							// code becomes the result, for example 404. Other statuses map onto
							// WebapiResultType values.
							webapiResult = (int)((HttpWebResponse)ex.Response).StatusCode;
							break;
						case WebExceptionStatus.NameResolutionFailure:
						case WebExceptionStatus.ConnectFailure:
						case WebExceptionStatus.ReceiveFailure:
						case WebExceptionStatus.ConnectionClosed:
							webapiResult = (int)WebapiResultType.ConnectionFailed;
							break;
						case WebExceptionStatus.RequestCanceled:
							webapiResult = (int)WebapiResultType.RequestCancelled;
							break;
						default:
							webapiResult = (int)WebapiResultType.OtherError;
							break;
						}
						errCBparam.Enqueue(webapiResult);
						StartCallback(errCBparam);
						bRet = true;
					}
				}
			}
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
			return bRet;
		}

		/// <summary>
		/// Dequeues six items in this order, with no count check: host, ServicesList, MethodsList,
		/// result type, local file name, and the state object. Completion arrives in
		/// OnDownloadFileCompleted, and setup errors arrive through StartCallback. OpReadComp_CB is
		/// left as it is; because DlFileComp_CB is set, ThreadFunc still picks the download
		/// callback.
		/// </summary>
		public bool ExportAsync(Queue data, WebapiDownloadFileCallback cb)
		{
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			bool bRet = false;
			string url = null;
			string host = (string)data.Dequeue();
			ServicesList sl = (ServicesList)data.Dequeue();
			MethodsList ml = (MethodsList)data.Dequeue();
			string resultType = (string)data.Dequeue();
			string fname = (string)data.Dequeue();
			object fparam = data.Dequeue();
			url = Scheme + host + "/" + Path + "?";
			DlFileComp_CB = cb;
			UlFileComp_CB = null;
			try {
				url += Services[(int)sl] + "&" + Methods[(int)sl][(int)ml] + "&" + resultType;
				Uri uri = new Uri(url);
				webRequest = GetWebRequest(uri);
				// WebClient writes the response body to fname and passes fparam back as
				// e.UserState.
				DownloadFileAsync(uri, fname, fparam);
				bRet = true;
			} catch(WebException ex) {
				LogOut.WriteLine( LogOut.LogType_Error, "ExportAsync failed : " + ex.Message );
				LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
				LogOut.WriteLine( LogOut.LogType_Error, "Source : " + ex.Source); 
				LogOut.WriteLine( LogOut.LogType_Error, "InnerException : " + ex.InnerException); 
				LogOut.WriteLine( LogOut.LogType_Error, "Status : " + ex.Status); 
				LogOut.WriteLine( LogOut.LogType_Error, "Response : " + ex.Response); 
				LogOut.WriteLine( LogOut.LogType_Error, "TargetSite : " + ex.TargetSite);
				if(url != null){
					LogOut.WriteLine( LogOut.LogType_Error, "url : " + url);
				}else{
					LogOut.WriteLine( LogOut.LogType_Error, "url is null");
				}
				Queue errCBparam = new Queue();
				int webapiResult = 0;
				errCBparam.Enqueue(fparam);
				switch (ex.Status){
				case WebExceptionStatus.ProtocolError:
					webapiResult = (int)((HttpWebResponse)ex.Response).StatusCode;
					break;
				case WebExceptionStatus.NameResolutionFailure:
				case WebExceptionStatus.ConnectFailure:
				case WebExceptionStatus.ReceiveFailure:
				case WebExceptionStatus.ConnectionClosed:
					webapiResult = (int)WebapiResultType.ConnectionFailed;
					break;
				case WebExceptionStatus.RequestCanceled:
					webapiResult = (int)WebapiResultType.RequestCancelled;
					break;
				default:
					webapiResult = (int)WebapiResultType.OtherError;
					break;
				}
				errCBparam.Enqueue(webapiResult);
				StartCallback(errCBparam);
				bRet = true;
			} catch(Exception ex) {
				LogOut.WriteLine( LogOut.LogType_Error, "ExportAsync failed : " + ex.Message );
				LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
				if(url != null){
					LogOut.WriteLine( LogOut.LogType_Error, "url : " + url);
				}else{
					LogOut.WriteLine( LogOut.LogType_Error, "url is null");
				}
				Queue errCBparam = new Queue();
				errCBparam.Enqueue(fparam);
				errCBparam.Enqueue(WebapiResultType.OtherError);
				StartCallback(errCBparam);
				bRet = true;
			}
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
			return bRet;
		}


		/// <summary>
		/// Dequeues host, ServicesList, MethodsList, an inner Queue, file name and state object, in
		/// that order. The inner Queue must hold header bytes, trailer bytes and the content type
		/// string, in that order. The body is written by GetRequestStreamCallback, and the reply is
		/// handled by UploadResponseCallback rather than by WebClient's completion overrides.
		/// </summary>
		public bool ImportAsync(Queue data, WebapiUploadFileCallback cb)
		{
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			bool bRet = false;
			string url = null;
			string host = (string)data.Dequeue();
			ServicesList sl = (ServicesList)data.Dequeue();
			MethodsList ml = (MethodsList)data.Dequeue();
			Queue parameter = (Queue)data.Dequeue();
			string fname = (string)data.Dequeue();
			object fparam = data.Dequeue();
			byte[] hostDataBuf = (byte[])parameter.Dequeue();
			byte[] fileDataBuf = (byte[])parameter.Dequeue();
			string contentType = (string)parameter.Dequeue();
			url = Scheme + host + "/" + Path + "/";
			UlFileComp_CB = cb;
			DlFileComp_CB = null;
			try {
				Uri uri = new Uri(url);
				webRequest = GetWebRequest(uri);
				HttpWebRequest httpRequest = (HttpWebRequest)webRequest;
				ServicePoint sPoint = httpRequest.ServicePoint;
				if(sPoint == null){
					sPoint = ServicePointManager.FindServicePoint(uri);
				}
				if(sPoint.Expect100Continue){
					sPoint.Expect100Continue = false;
				}

				// The file is opened here only to learn its length for ContentLength and is closed
				// again. GetRequestStreamCallback opens it a second time to send it, so the file
				// must keep its size in between.
				FileStream fs = new FileStream(fname,
								FileMode.Open, FileAccess.Read);
				httpRequest.Method = "POST";
				httpRequest.ContentType = contentType;
				// The declared length must equal the bytes written later: for a 200-byte header, a
				// 10000-byte file and a 50-byte trailer it is 10250.
				httpRequest.ContentLength = hostDataBuf.Length +
							fileDataBuf.Length + fs.Length;
				fs.Close();
				// The item order here must match the order of the dequeues in
				// GetRequestStreamCallback.
				Queue getRequestStreamParam = new Queue();
				getRequestStreamParam.Enqueue(httpRequest);
				getRequestStreamParam.Enqueue(fname);
				getRequestStreamParam.Enqueue(hostDataBuf);
				getRequestStreamParam.Enqueue(fileDataBuf);
				getRequestStreamParam.Enqueue(fparam);
				httpRequest.BeginGetRequestStream(
					new AsyncCallback(GetRequestStreamCallback),
					getRequestStreamParam);
				bRet = true;
			} catch(WebException ex) {
				LogOut.WriteLine( LogOut.LogType_Error, "ImportAsync failed : " + ex.Message );
				LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
				LogOut.WriteLine( LogOut.LogType_Error, "Source : " + ex.Source); 
				LogOut.WriteLine( LogOut.LogType_Error, "InnerException : " + ex.InnerException); 
				LogOut.WriteLine( LogOut.LogType_Error, "Status : " + ex.Status); 
				LogOut.WriteLine( LogOut.LogType_Error, "Response : " + ex.Response); 
				LogOut.WriteLine( LogOut.LogType_Error, "TargetSite : " + ex.TargetSite);
				if(url != null){
					LogOut.WriteLine( LogOut.LogType_Error, "url : " + url);
				}else{
					LogOut.WriteLine( LogOut.LogType_Error, "url is null");
				}
				Queue errCBparam = new Queue();
				int webapiResult = 0;
				errCBparam.Enqueue(fparam);
				switch (ex.Status){
				case WebExceptionStatus.ProtocolError:
					webapiResult = (int)((HttpWebResponse)ex.Response).StatusCode;
					break;
				case WebExceptionStatus.NameResolutionFailure:
				case WebExceptionStatus.ConnectFailure:
				case WebExceptionStatus.ReceiveFailure:
				case WebExceptionStatus.ConnectionClosed:
					webapiResult = (int)WebapiResultType.ConnectionFailed;
					break;
				case WebExceptionStatus.RequestCanceled:
					webapiResult = (int)WebapiResultType.RequestCancelled;
					break;
				default:
					webapiResult = (int)WebapiResultType.OtherError;
					break;
				}
				errCBparam.Enqueue(webapiResult);
				StartCallback(errCBparam);
				bRet = true;
			} catch(FileNotFoundException ex) {
				LogOut.WriteLine( LogOut.LogType_Error, "ImportAsync failed : " + ex.Message );
				LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
				Queue errCBparam = new Queue();
				errCBparam.Enqueue(fparam);
				errCBparam.Enqueue(WebapiResultType.FileOpenFailed);
				StartCallback(errCBparam);
				bRet = true;
			} catch(DirectoryNotFoundException ex) {
				LogOut.WriteLine( LogOut.LogType_Error, "ImportAsync failed : " + ex.Message );
				LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
				Queue errCBparam = new Queue();
				errCBparam.Enqueue(fparam);
				errCBparam.Enqueue(WebapiResultType.FileOpenFailed);
				StartCallback(errCBparam);
				bRet = true;
			} catch(IOException ex) {
				LogOut.WriteLine( LogOut.LogType_Error, "ImportAsync failed : " + ex.Message );
				LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace);
				if(url != null){
					LogOut.WriteLine( LogOut.LogType_Error, "url : " + url);
				}else{
					LogOut.WriteLine( LogOut.LogType_Error, "url is null");
				}
				Queue errCBparam = new Queue();
				errCBparam.Enqueue(fparam);
				errCBparam.Enqueue(WebapiResultType.OtherError);
				StartCallback(errCBparam);
				bRet = true;
			}
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
			return bRet;
		}

		/// <summary>
		/// Makes a blocking request for a token and returns the reply stream, which the caller then
		/// owns and must close. Errors are logged and then rethrown, never turned into a null
		/// return.
		/// </summary>
		public Stream GetApiTokenRequest(string host)
		{
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			Stream returnStream = null;
			string url = Scheme + host + "/" + Path + "?";
			url += Services[(int)ServicesList.ApiToken] + "&" +
					Methods[(int)ServicesList.ApiToken][(int)MethodsList.GetToken] + "&" +
					ResultType;
			try {
				// OpenRead also goes through the GetWebRequest override, so the timeout and
				// connection settings apply here too.
				returnStream = OpenRead(new Uri(url));
			} catch(WebException ex) {
				LogOut.WriteLine( LogOut.LogType_Error, "GetApiTokenRequest failed : " + ex.Message );
				LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
				LogOut.WriteLine( LogOut.LogType_Error, "Source : " + ex.Source); 
				LogOut.WriteLine( LogOut.LogType_Error, "InnerException : " + ex.InnerException); 
				LogOut.WriteLine( LogOut.LogType_Error, "Status : " + ex.Status); 
				LogOut.WriteLine( LogOut.LogType_Error, "Response : " + ex.Response); 
				LogOut.WriteLine( LogOut.LogType_Error, "TargetSite : " + ex.TargetSite);
				if(url != null){
					LogOut.WriteLine( LogOut.LogType_Error, "url : " + url);
				}else{
					LogOut.WriteLine( LogOut.LogType_Error, "url is null");
				}
				returnStream = null;
				LogOut.FUNC_EXPOUT(MethodBase.GetCurrentMethod().Name);
				// A bare throw keeps the original stack trace for the caller.
				throw;
			} catch(Exception ex) {
				LogOut.WriteLine( LogOut.LogType_Error, "GetApiTokenRequest failed : " + ex.Message );
				LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace);
				if(url != null){
					LogOut.WriteLine( LogOut.LogType_Error, "url : " + url);
				}else{
					LogOut.WriteLine( LogOut.LogType_Error, "url is null");
				}
				returnStream = null;
				LogOut.FUNC_EXPOUT(MethodBase.GetCurrentMethod().Name);
				throw;
			}
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
			return returnStream;
		}

		/// <summary>
		/// Called by WebClient when a DownloadFileAsync operation ends. It turns the outcome into
		/// the callback queue: the state object, then OK, a numeric result or RequestCancelled.
		/// </summary>
		protected override void OnDownloadFileCompleted(AsyncCompletedEventArgs e)
		{
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			Queue cbParam = new Queue();
			// The base call raises the DownloadFileCompleted event for any subscribers before the
			// callback runs.
			base.OnDownloadFileCompleted(e);
			StopTimer();
			cbParam.Enqueue(e.UserState);
			// A cancelled operation, including one cancelled by OnTimedEvent, is reported as
			// RequestCancelled and not as an error.
			if (!e.Cancelled) {
				if (e.Error == null) {
					cbParam.Enqueue(HttpStatusCode.OK);
				} else {
					int webapiResult = 0;
					WebException webEx = (WebException)e.Error;
					switch (webEx.Status){
					case WebExceptionStatus.ProtocolError:
						webapiResult = (int)((HttpWebResponse)webEx.Response).StatusCode;
						break;
					case WebExceptionStatus.NameResolutionFailure:
					case WebExceptionStatus.ConnectFailure:
					case WebExceptionStatus.ReceiveFailure:
					case WebExceptionStatus.ConnectionClosed:
						webapiResult = (int)WebapiResultType.ConnectionFailed;
						break;
					case WebExceptionStatus.RequestCanceled:
						webapiResult = (int)WebapiResultType.RequestCancelled;
						break;
					default:
						webapiResult = (int)WebapiResultType.OtherError;
						break;
					}
					cbParam.Enqueue(webapiResult);
					LogOut.WriteLine( LogOut.LogType_Error, "OnDownloadFileCompleted failed : " + 
											e.Error.Message );
				}
			} else {
				cbParam.Enqueue(WebapiResultType.RequestCancelled);
				LogOut.WriteLine( LogOut.LogType_Information, "OnDownloadFileCompleted cancelled : " );
			}

			DlFileComp_CB(cbParam);
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Runs when the upload reply arrives. The state queue holds the caller's state object and
		/// then the request, in the order GetRequestStreamCallback enqueued them.
		/// </summary>
		private void UploadResponseCallback(IAsyncResult ar)
		{
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			StopTimer();
			Queue ret = (Queue)ar.AsyncState;
			object param;
			Queue cbParam = new Queue();
			param = ret.Dequeue();
			// The state object is queued before the try, so even a failed reply reaches the
			// callback with the state first.
			cbParam.Enqueue(param);
			try {
				HttpWebRequest httpRequest = (HttpWebRequest)ret.Dequeue();
				// EndGetResponse throws a WebException for a non-success HTTP status, which sends
				// such replies to the catch with status ProtocolError.
				HttpWebResponse response = (HttpWebResponse)httpRequest.EndGetResponse(ar);
				MemoryStream returnStream = new MemoryStream();
				// The reply is copied and the response closed, so its connection is freed for the
				// next request.
				response.GetResponseStream().CopyTo(returnStream);
				// Rewinds the copy so the callback reads the reply from its start.
				returnStream.Position = 0;
				response.Close();
				cbParam.Enqueue(response.StatusCode);
				cbParam.Enqueue(returnStream);
			} catch(WebException ex) {
				LogOut.WriteLine( LogOut.LogType_Error, "UploadResponseCallback failed : " + ex.Message );
				LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
				LogOut.WriteLine( LogOut.LogType_Error, "Source : " + ex.Source); 
				LogOut.WriteLine( LogOut.LogType_Error, "InnerException : " + ex.InnerException); 
				LogOut.WriteLine( LogOut.LogType_Error, "Status : " + ex.Status); 
				LogOut.WriteLine( LogOut.LogType_Error, "Response : " + ex.Response); 
				LogOut.WriteLine( LogOut.LogType_Error, "TargetSite : " + ex.TargetSite); 
				if(ex.Status == WebExceptionStatus.RequestCanceled){
					cbParam.Enqueue(WebapiResultType.RequestCancelled);
				} else if(ex.Status == WebExceptionStatus.ProtocolError){
                    cbParam.Enqueue(((HttpWebResponse)ex.Response).StatusCode);
				} else if( (ex.Status == WebExceptionStatus.ConnectFailure) ||
							(ex.Status == WebExceptionStatus.ReceiveFailure) ||
							(ex.Status == WebExceptionStatus.ConnectionClosed) ||
							(ex.Status == WebExceptionStatus.NameResolutionFailure) ){
					cbParam.Enqueue(WebapiResultType.ConnectionFailed);
				} else{
					cbParam.Enqueue(WebapiResultType.OtherError);
				}
			} finally {
				// The finally block raises the callback whether the reply succeeded or failed. An
				// exception type not caught here still reaches the callback first and then
				// propagates.
				UlFileComp_CB(cbParam);
			}
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Raised by WebClient when an OpenReadAsync operation ends. On success the callback gets
		/// OK and the result stream, which the callback then owns.
		/// </summary>
		protected override void OnOpenReadCompleted(OpenReadCompletedEventArgs e)
		{
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			StopTimer();
			base.OnOpenReadCompleted(e);
			Queue cbParam = new Queue();
			cbParam.Enqueue(e.UserState);
			if (!e.Cancelled) {
				if (e.Error == null) {
					try {
						if (e.Result != null){
							cbParam.Enqueue(HttpStatusCode.OK);
							cbParam.Enqueue(e.Result);
						}else{
							cbParam.Enqueue(WebapiResultType.OtherError);
						}
					} catch(WebException ex) {
						LogOut.WriteLine( LogOut.LogType_Error, "OnOpenReadCompleted failed : " + ex.Message );
						LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
						LogOut.WriteLine( LogOut.LogType_Error, "Source : " + ex.Source); 
						LogOut.WriteLine( LogOut.LogType_Error, "InnerException : " + ex.InnerException); 
						LogOut.WriteLine( LogOut.LogType_Error, "Status : " + ex.Status); 
						LogOut.WriteLine( LogOut.LogType_Error, "Response : " + ex.Response); 
						LogOut.WriteLine( LogOut.LogType_Error, "TargetSite : " + ex.TargetSite);
						// A count of 1 means only the state object is queued so far, so a 0 is
						// added to keep a status in the second position.
						if (cbParam.Count == 1){
							cbParam.Enqueue(0);
						}
					}
				} else {
					int webapiResult = 0;
					WebException webEx = (WebException)e.Error;
					switch (webEx.Status){
					case WebExceptionStatus.ProtocolError:
						webapiResult = (int)((HttpWebResponse)webEx.Response).StatusCode;
						break;
					case WebExceptionStatus.NameResolutionFailure:
					case WebExceptionStatus.ConnectFailure:
					case WebExceptionStatus.ReceiveFailure:
					case WebExceptionStatus.ConnectionClosed:
						webapiResult = (int)WebapiResultType.ConnectionFailed;
						break;
					case WebExceptionStatus.RequestCanceled:
						webapiResult = (int)WebapiResultType.RequestCancelled;
						break;
					default:
						webapiResult = (int)WebapiResultType.OtherError;
						break;
					}
					cbParam.Enqueue(webapiResult);
					LogOut.WriteLine( LogOut.LogType_Error, "OnOpenReadCompleted failed : " + 
											e.Error.Message );
				}
			} else {
				cbParam.Enqueue(WebapiResultType.RequestCancelled);
				LogOut.WriteLine( LogOut.LogType_Information, "OnOpenReadCompleted cancelled : " );
			}

			OpReadComp_CB(cbParam);
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Raised by WebClient when the UploadStringAsync send from SendRequestAsync ends.
		/// </summary>
		protected override void OnUploadStringCompleted(UploadStringCompletedEventArgs e)
		{
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			base.OnUploadStringCompleted(e);
			StopTimer();
			Queue cbParam = new Queue();
			cbParam.Enqueue(e.UserState);
			if (!e.Cancelled) {
				if (e.Error == null) {
					try {
						if (e.Result != null){
                        cbParam.Enqueue(HttpStatusCode.OK);
                        string xmlstr = e.Result;
                        // The reply string is turned back into UTF-8 bytes in a MemoryStream, so
                        // this path hands the callback a Stream like the other paths do.
                        Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlstr));
						cbParam.Enqueue(stream);
						} else {
							// A null reply with no error is reported as status 0 with no stream.
							cbParam.Enqueue(0);
						}
					} catch(WebException ex) {
						LogOut.WriteLine( LogOut.LogType_Error, "OnUploadStringCompleted failed : " + ex.Message );
						LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
						LogOut.WriteLine( LogOut.LogType_Error, "Source : " + ex.Source); 
						LogOut.WriteLine( LogOut.LogType_Error, "InnerException : " + ex.InnerException); 
						LogOut.WriteLine( LogOut.LogType_Error, "Status : " + ex.Status); 
						LogOut.WriteLine( LogOut.LogType_Error, "Response : " + ex.Response); 
						LogOut.WriteLine( LogOut.LogType_Error, "TargetSite : " + ex.TargetSite);
						if (cbParam.Count == 1){
							cbParam.Enqueue(0);
						}
					}
				} else {
					int webapiResult = 0;
					WebException webEx = (WebException)e.Error;
					switch (webEx.Status){
					case WebExceptionStatus.ProtocolError:
						webapiResult = (int)((HttpWebResponse)webEx.Response).StatusCode;
						break;
					case WebExceptionStatus.NameResolutionFailure:
					case WebExceptionStatus.ConnectFailure:
					case WebExceptionStatus.ReceiveFailure:
						webapiResult = (int)WebapiResultType.ConnectionFailed;
						break;
					case WebExceptionStatus.RequestCanceled:
						webapiResult = (int)WebapiResultType.ConnectionFailed;
						break;
					default:
						webapiResult = (int)WebapiResultType.OtherError;
						break;
					}
					cbParam.Enqueue(webapiResult);
					LogOut.WriteLine( LogOut.LogType_Error, "OnUploadStringCompleted failed : " + 
											e.Error.Message );
				}
			} else {
				cbParam.Enqueue(WebapiResultType.RequestCancelled);
				LogOut.WriteLine( LogOut.LogType_Information, "OnUploadStringCompleted cancelled : " );
			}

			// OpReadComp_CB is the callback SendRequestAsync stored, so its completions are
			// delivered here.
			OpReadComp_CB(cbParam);
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Timers are not reused across requests: StopTimer disposes the old timer and sets it to
		/// null, so the next StartTimer builds a fresh one.
		/// </summary>
		private void StartTimer(){
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			if(oneTimer == null){
				oneTimer =  new System.Timers.Timer();
			}
            // With AutoReset off the timer fires at most once, after Interval milliseconds; with
            // the default timeout that is 300000 ms.
            oneTimer.AutoReset = false;
			oneTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
			oneTimer.Interval = timeout;
			oneTimer.Start();
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Does nothing when no timer exists. This lets every completion path call it, including
		/// requests that never started a timer.
		/// </summary>
		private void StopTimer(){
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			if(oneTimer != null){
				oneTimer.Stop();
				oneTimer.Dispose();
				oneTimer = null;
			}
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Runs on a thread-pool thread when the timer fires. If no response has arrived or
		/// WebClient is still busy, it aborts the stored request and cancels WebClient's own
		/// operation. The pending completion then sees a cancelled operation and reports
		/// RequestCancelled.
		/// </summary>
		private void OnTimedEvent(Object source, ElapsedEventArgs e){
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			HttpWebRequest httpRequest = (HttpWebRequest)webRequest;
			if(!httpRequest.HaveResponse || IsBusy){
				httpRequest.Abort();
				CancelAsync();
			}
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
		}



		/// <summary>
		/// Each call starts a dedicated thread, so error callbacks from the entry points run after,
		/// and apart from, the caller's stack.
		/// </summary>
		private void StartCallback(object obj){
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			Thread cbThread 
				= new Thread(new ParameterizedThreadStart(ThreadFunc));
			cbThread.Start(obj);
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
		}

		private void ThreadFunc(object obj){
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			// The callback is picked by the first field that is non-null, in this order: download,
			// upload, read. Each entry point sets its own field and clears the download and upload
			// ones it does not use, so an error goes to the caller of the latest request.
			Queue cbParam = (Queue)obj;
			if(DlFileComp_CB != null){
				DlFileComp_CB(cbParam);
			} else if(UlFileComp_CB != null){
				UlFileComp_CB(cbParam);
			} else {
				OpReadComp_CB(cbParam);
			}
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
		}

		private void GetRequestStreamCallback(IAsyncResult asynchronousResult)
		{
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			Queue param = null;
			HttpWebRequest httpRequest = null;
			string fname = null;
			byte[] hostDataBuf = null;
			byte[] fileDataBuf = null;
			object fparam = null;
			FileStream fs = null;
			Stream dataStream = null;
			try{
				// The dequeue order matches the order in which ImportAsync enqueued the items.
				param = (Queue)asynchronousResult.AsyncState;
				httpRequest = (HttpWebRequest)param.Dequeue();
				fname = (string)param.Dequeue();
				hostDataBuf = (byte[])param.Dequeue();
				fileDataBuf = (byte[])param.Dequeue();
				fparam = param.Dequeue();
				//Open File to read
				fs = new FileStream(fname, FileMode.Open, FileAccess.Read);

				// End the operation
				dataStream = httpRequest.EndGetRequestStream(asynchronousResult);

				// Write Host And File Header Data
				dataStream.Write(hostDataBuf, 0, hostDataBuf.Length);

				// write to the request stream.
				byte[] buf = new byte[4096];
				// Read returns 0 only at end of file. A 10000-byte file is therefore sent as
				// writes of 4096, 4096 and 1808 bytes, between the header and the trailer.
				int size = 0;
				while((size = fs.Read(buf, 0, buf.Length))>0){
					dataStream.Write(buf, 0, size);
				}
				
				// Close the file.
				fs.Close();

				// Write File Trailer And Host Trailer Data
				dataStream.Write(fileDataBuf, 0, fileDataBuf.Length);

				// Close the Stream object.
				dataStream.Close();

				// Start the asynchronous operation to get the response
				Queue response = new Queue();
				// The state object goes first and the request second, the order
				// UploadResponseCallback dequeues them in.
				response.Enqueue(fparam);
				response.Enqueue(httpRequest);
				httpRequest.BeginGetResponse(new AsyncCallback(UploadResponseCallback), response);
			} catch(WebException ex){
				LogOut.WriteLine( LogOut.LogType_Error, "GetRequestStreamCallback failed : " + ex.Message );
				LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
				LogOut.WriteLine( LogOut.LogType_Error, "Source : " + ex.Source); 
				LogOut.WriteLine( LogOut.LogType_Error, "InnerException : " + ex.InnerException); 
				LogOut.WriteLine( LogOut.LogType_Error, "Status : " + ex.Status); 
				LogOut.WriteLine( LogOut.LogType_Error, "Response : " + ex.Response); 
				LogOut.WriteLine( LogOut.LogType_Error, "TargetSite : " + ex.TargetSite);
				Queue errCBparam = new Queue();
				int webapiResult = 0;
				errCBparam.Enqueue(fparam);
				switch (ex.Status){
				case WebExceptionStatus.ProtocolError:
					webapiResult = (int)((HttpWebResponse)ex.Response).StatusCode;
					break;
				case WebExceptionStatus.NameResolutionFailure:
				case WebExceptionStatus.ConnectFailure:
				case WebExceptionStatus.ReceiveFailure:
					webapiResult = (int)WebapiResultType.ConnectionFailed;
					break;
				case WebExceptionStatus.RequestCanceled:
					webapiResult = (int)WebapiResultType.RequestCancelled;
					break;
				default:
					webapiResult = (int)WebapiResultType.OtherError;
					break;
				}
				errCBparam.Enqueue(webapiResult);
				// StartCallback reaches UlFileComp_CB here, because ImportAsync set it and cleared
				// the download callback.
				StartCallback(errCBparam);
			} catch(System.IO.FileNotFoundException ex){
				LogOut.WriteLine( LogOut.LogType_Error, "GetRequestStreamCallback failed : " + ex.Message );
				LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
				Queue errCBparam = new Queue();
				errCBparam.Enqueue(fparam);
				errCBparam.Enqueue(WebapiResultType.FileOpenFailed);
				StartCallback(errCBparam);
			} catch(System.IO.DirectoryNotFoundException ex){
				LogOut.WriteLine( LogOut.LogType_Error, "GetRequestStreamCallback failed : " + ex.Message );
				LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
				Queue errCBparam = new Queue();
				errCBparam.Enqueue(fparam);
				errCBparam.Enqueue(WebapiResultType.FileOpenFailed);
				StartCallback(errCBparam);
			} catch( System.IO.IOException ex){
				LogOut.WriteLine( LogOut.LogType_Error, "GetRequestStreamCallback failed : " + ex.Message );
				LogOut.WriteLine( LogOut.LogType_Error, "StackTrace : " + ex.StackTrace); 
				Queue errCBparam = new Queue();
				errCBparam.Enqueue(fparam);
				errCBparam.Enqueue(WebapiResultType.OtherError);
				StartCallback(errCBparam);
			} finally {
                // Closes the file when an exception stops the normal path; after the normal close,
                // a second Close has no further effect.
                if(fs != null){
				    fs.Close();
                }
			}
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
		}
		/// <summary>
		/// Returns the host of the request last built by an entry point. Before any entry point has
		/// built a request, webRequest is null and reading it throws.
		/// </summary>
		public string GetHostName(){
			LogOut.FUNC_IN(MethodBase.GetCurrentMethod().Name);
			LogOut.FUNC_OUT(MethodBase.GetCurrentMethod().Name);
			return webRequest.RequestUri.Host;
		}
	}
}
