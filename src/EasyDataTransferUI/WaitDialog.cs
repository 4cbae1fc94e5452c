/*
 * Runs one remote-terminal operation behind a modal wait dialog and turns its outcome into a
 * DialogResult. A WaitFor method, or the type given to the constructor plus SetTerminalInfo,
 * records the operation and its inputs in fields. ShowDialog then raises Load, which starts the
 * first request on the shared RemoteTerminal instance. Each request reports to a callback that
 * either sends the next request and keeps the dialog open, or closes it through invokeClose, which
 * moves the close onto the UI thread when needed. Folder listing walks a depth-limited tree held
 * in fileListStack, and the abort button sets Cancel for the three types that can be interrupted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EasyDataTransfer;
using System.Collections;

namespace EasyDataTransferUI
{
    /// <summary>
    /// 待ちダイアログ
    /// </summary>
    public partial class WaitDialog : UIBaseForm
    {

        /// <summary>
        /// 対象機器
        /// </summary>
        private RemoteTerminal rt;

        /// <summary>
        /// 機器名
        /// </summary>
        private string terminalName;

        /// <summary>
        /// 機器ID
        /// </summary>
        private string terminalId;

        /// <summary>
        /// 機器PW
        /// </summary>
        private string terminalPw;

        /// <summary>
        /// ファイルリスト取得処理スタック
        /// </summary>
        private Stack fileListStack;

        /// <summary>
        /// トップフォルダフラグ
        /// </summary>
        private bool isTopFolderList;

        /// <summary>
        /// 待ちダイアログタイプ
        /// </summary>
        private WaitDialogType wdType;

        /// <summary>
        /// ファイル名変更の変更前と変更後のパス
        /// </summary>
        private string[] renamePath;

        /// <summary>
        /// 取得するギャラリーの種類と取得した一覧
        /// </summary>
        private GalleryType galleryType;
        /// <summary>
        /// Filled by galleryList_CB with whatever list the terminal returned; WaitForGalleryList
        /// clears it before showing and hands it out only when the result is OK.
        /// </summary>
        private List<GFileInfo> galleryList;

        /// <summary>
        /// 初期設定用デリゲート
        /// </summary>
        private FirstSettingsDelegate fsDelegate;

        /// <summary>
        /// ダイアログの結果設定（別のスレッドから）
        /// </summary>
        /// <param name="result">ダイアログ結果</param>
        private delegate void invokeCloseDelegate(DialogResult result);

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">待ちダイアログタイプ</param>
        /// <param name="callback">初期設定用コールバック</param>
        public WaitDialog(WaitDialogType type, FirstSettingsDelegate callback)
        {
            // The type picks the branch in WaitDialog_Load; callback is kept for
            // GetBatteryLevel_CB, which the Connecting and ChangeTerminal branches reach.
            LogOut.FUNC_IN("WaitDialog.WaitDialog(WaitDialogType, FirstSettingsDelegate)");
            InitializeComponent();
            // Both constructors take the shared RemoteTerminal instance, so every request made by
            // this dialog goes through the same object.
            rt = RemoteTerminal.GetInstance();
            wdType = type;
            // A null callback leaves fsDelegate null, so such a dialog must not take a path that
            // reaches GetBatteryLevel_CB.
            if (callback != null)
            {
                fsDelegate = callback;
            }
            LogOut.FUNC_OUT("WaitDialog.WaitDialog(WaitDialogType, FirstSettingsDelegate)");
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaitDialog()
        {
            LogOut.FUNC_IN("WaitDialog.WaitDialog()");
            // The parameterless form leaves wdType at its default value; the WaitFor methods set
            // it themselves before showing.
            InitializeComponent();
            rt = RemoteTerminal.GetInstance();
            LogOut.FUNC_OUT("WaitDialog.WaitDialog()");
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// WaitDialogを開き、ファイルリストを取得する
        /// </summary>
        /// <param name="owner">親ウインドウ</param>
        /// <param name="dir">取得対象となるフォルダ情報</param>
        /// <param name="depth">取得する上限階層の深さ</param>
        /// <returns>ダイアログ結果</returns>
        public DialogResult WaitForFileList(IWin32Window owner, WFileInfo dir, int depth)
        {
            LogOut.FUNC_IN("WaitDialog.WaitForFileList() dir.Path=" + ((dir == null) ? "(null)" : dir.Path));
            DialogResult res;

            // A depth below 1, a null entry or a non-folder gives No before any dialog appears or
            // any request is sent.
            if (depth < 1 || dir == null || !dir.FolderFlag)
            {
                res = DialogResult.No;
            }
            else
            {
                wdType = WaitDialogType.GetFileList;
                // Each stack entry is a pair pushed as depth then folder, so the folder is always
                // on top and is popped before its depth; fileList_CB and checkFileList rely on
                // that order.
                fileListStack = new Stack();
                fileListStack.Push(depth);
                fileListStack.Push(dir);
                // Marks the next fetch as the top folder, whose failure ends the whole listing
                // with No; later fetches are subfolders, whose failure is skipped.
                isTopFolderList = true;
                // Folders already expanded are walked here without the terminal; the dialog is
                // shown only when some folder within the depth still lacks a FileList, and the
                // checkFileList call in Load then finds that same folder on top.
                if (checkFileList(fileListStack, null, 0) != null)
                {
                    res = this.ShowDialog(owner);
                }
                else
                {
                    // Everything down to the requested depth is already cached, so the result is
                    // OK with no request at all.
                    res = DialogResult.OK;
                }
            }
            LogOut.FUNC_OUT("WaitDialog.WaitForFileList() result=" + res);
            return res;
        }

        /// <summary>
        /// WaitDialogを開き、ファイルを削除する
        /// </summary>
        /// <param name="owner">親ウインドウ</param>
        /// <param name="files">削除対象ファイル情報リスト</param>
        /// <returns>ダイアログ結果</returns>
        public DialogResult WaitForDeleteFile(IWin32Window owner, List<WFileInfo> files)
        {
            LogOut.FUNC_IN("WaitDialog.WaitForDeleteFile()");
            wdType = WaitDialogType.DeleteFile;
            // Holds the files to delete; Load pops one and each successful deleteFile_CB pops the
            // next, so the last file in the list is deleted first.
            fileListStack = new Stack();

            foreach (WFileInfo file in files)
            {
                fileListStack.Push(file);
            }

            DialogResult res;
            // An empty list returns OK without showing the dialog or sending any request.
            if (fileListStack.Count > 0)
            {
                res = this.ShowDialog(owner);
            }
            else
            {
                res = DialogResult.OK;
            }
            LogOut.FUNC_OUT("WaitDialog.WaitForDeleteFile()");
            return res;
        }

        /// <summary>
        /// WaitDialogを開き、端末の静止画・動画一覧を取得する
        /// </summary>
        /// <param name="owner">親ウインドウ</param>
        /// <param name="type">FileType.Image / FileType.Movie</param>
        /// <param name="list">取得した一覧（OK以外はnull）</param>
        /// <returns>ダイアログ結果（OK:成功 Cancel:ユーザーの中止 それ以外:失敗）</returns>
        public DialogResult WaitForGalleryList(IWin32Window owner, FileType type, out List<GFileInfo> list)
        {
            LogOut.FUNC_IN("WaitDialog.WaitForGalleryList()");
            wdType = WaitDialogType.GetGalleryList;
            // Any FileType other than Image is requested as a movie gallery.
            galleryType = (type == FileType.Image) ? GalleryType.Image : GalleryType.Movie;
            // Cleared so that a list from an earlier call on this instance cannot be returned.
            galleryList = null;
            DialogResult res = this.ShowDialog(owner);
            // The list is handed out only on OK; Cancel from the abort button, Abort on disconnect
            // and No on failure all give null.
            list = (res == DialogResult.OK) ? galleryList : null;
            LogOut.FUNC_OUT("WaitDialog.WaitForGalleryList() result=" + res);
            return res;
        }

        /// <summary>
        /// ギャラリー一覧取得コールバック
        /// </summary>
        private void galleryList_CB(int res, List<GFileInfo> list, Object requestInfo)
        {
            LogOut.FUNC_IN("WaitDialog.galleryList_CB() res=" + res);
            // The list is stored whatever the result; WaitForGalleryList decides whether to use
            // it.
            galleryList = list;
            // ResultOK maps to OK, ResultDisconn to Abort, and every other code to No.
            this.invokeClose(res == RemoteTerminal.ResultOK ? DialogResult.OK
                             : res == RemoteTerminal.ResultDisconn ? DialogResult.Abort : DialogResult.No);
            LogOut.FUNC_OUT("WaitDialog.galleryList_CB()");
        }

        /// <summary>
        /// WaitDialogを開き、端末のファイル名を変更する
        /// </summary>
        /// <param name="owner">親ウインドウ</param>
        /// <param name="oldPath">変更前のパス</param>
        /// <param name="newPath">変更後のパス</param>
        /// <returns>ダイアログ結果（OK:成功 No:失敗）</returns>
        public DialogResult WaitForRenameFile(IWin32Window owner, string oldPath, string newPath)
        {
            LogOut.FUNC_IN("WaitDialog.WaitForRenameFile()");
            wdType = WaitDialogType.RenameFile;
            // The reply comes to deleteFile_CB, which closes with OK once the stack is empty.
            fileListStack = new Stack();
            // Kept in the order old, new, which Load passes to RenameFileRequest.
            renamePath = new string[] { oldPath, newPath };
            DialogResult res = this.ShowDialog(owner);
            // Any other result, including Abort on disconnect, is reported to the caller as No.
            if (res != DialogResult.OK)
            {
                res = DialogResult.No;
            }
            LogOut.FUNC_OUT("WaitDialog.WaitForRenameFile() result=" + res);
            return res;
        }

        /// <summary>
        /// 機器情報設定
        /// </summary>
        /// <param name="name">機器名</param>
        /// <param name="id">機器ID</param>
        /// <param name="pw">機器PW</param>
        public void SetTerminalInfo(String name, String id, String pw)
        {
            LogOut.FUNC_IN("WaitDialog.SetTerminalInfo()");
            // These values are read later by the Connecting and ChangeNetBIOSName branches of Load
            // and by CheckBatteryLevel_CB, so this must be called before ShowDialog for those
            // types.
            this.terminalName = name;
            this.terminalId = id;
            this.terminalPw = pw;
            LogOut.FUNC_OUT("WaitDialog.SetTerminalInfo()");
        }

        #endregion

        #region 非公開メソッド

        /// <summary>
        /// ダイアログの結果設定（別のスレッドから）
        /// </summary>
        /// <param name="result">ダイアログ結果</param>
        private void invokeClose(DialogResult result)
        {
            LogOut.FUNC_IN("WaitDialog.invokeClose()");

            // Callbacks from RemoteTerminal may arrive on another thread; in that case this same
            // method is entered again on the UI thread through Invoke, where the else branch runs.
            if (base.InvokeRequired)
            {
                // A reply arriving for a disposed form is dropped without touching it.
                if (!this.IsDisposed)
                {
                    // 実行すると呼び出しスレッドが解除となり、次の行は実行されない
                    try
                    {
                        this.Invoke(new invokeCloseDelegate(this.invokeClose), new Object[] { result });
                    }
                    catch (Exception e)
                    {
                        // Invoke can still fail, for example when the window handle no longer
                        // exists; the failure is only logged as a warning and the dialog is left
                        // as it is.
                        LogOut.WriteLine(LogOut.LogType_Warning, "WaitDialog.invokeClose() " + e.Message);
                    }
                }
            }
            else
            {
                // Setting DialogResult and closing ends ShowDialog, which returns this value to
                // the WaitFor method that opened the dialog.
                this.DialogResult = result;
                this.Close();
            }

            LogOut.FUNC_OUT("WaitDialog.invokeClose()");
        }

        /// <summary>
        /// ファイルリスト取得コールバック
        /// </summary>
        /// <param name="res">結果</param>
        /// <param name="remoteFileInfoList">リモート側ファイル情報リスト（フォルダ内容）</param>
        /// <param name="requestInfo">リクエスト情報</param>
        private void fileList_CB(int res, List<WFileInfo> remoteFileInfoList, Object requestInfo)
        {
            LogOut.FUNC_IN("WaitDialog.fileList_CB() res=" + res);
            DialogResult dlgres;
            Stack stack = fileListStack;

            if (res == RemoteTerminal.ResultOK && stack != null)
            {
                // The top pair is the folder whose listing just arrived, followed by its remaining
                // depth.
                WFileInfo fInfo = (WFileInfo)stack.Pop();
                int depth = (int)stack.Pop();
                fInfo.FileList = remoteFileInfoList;
                // Example: depth 2 on a root with subfolders A then B. The root arrives with depth
                // 2, so checkFileList pushes 1,A,1,B and returns B. B arrives with depth 1, so
                // depth 0 pushes nothing and A is returned. When A arrives the stack is empty and
                // the result is OK.
                WFileInfo checkInfo = checkFileList(stack, remoteFileInfoList, depth - 1);
                if (checkInfo == null)
                {
                    dlgres = DialogResult.OK;
                }
                else
                {
                    isTopFolderList = false;
                    // The next folder is requested with this same callback, so the walk runs one
                    // request at a time until checkFileList returns null.
                    int reqres = rt.GetSDWFileInfoListRequest(checkInfo.Path, fileList_CB, null);
                    switch (reqres)
                    {
                        case RemoteTerminal.ResultOK:
                            // None keeps the dialog open for the next reply.
                            dlgres = DialogResult.None;
                            break;
                        case RemoteTerminal.ResultError:
                        default:
                            dlgres = DialogResult.No;
                            break;
                    }
                }
            }
            else if (res == RemoteTerminal.ResultDisconn)
            {
                // A disconnect closes with Abort and leaves the stack as it is.
                dlgres = DialogResult.Abort;
            }
            else
            {
                // On any other failure the folder is popped with FileList set to null, so the
                // caller sees it as not listed.
                WFileInfo fInfo = (WFileInfo)stack.Pop();
                int depth = (int)stack.Pop();
                fInfo.FileList = null;
                // Failure on the top folder fails the whole listing with No; a failed subfolder is
                // skipped and the walk continues with the next folder on the stack.
                if (isTopFolderList)
                {
                    dlgres = DialogResult.No;
                }
                else
                {
                    // null and 0 push no children, so this only looks for the next unlisted
                    // folder.
                    WFileInfo checkInfo = this.checkFileList(stack, null, 0);
                    if (checkInfo == null)
                    {
                        dlgres = DialogResult.OK;
                    }
                    else
                    {
                        isTopFolderList = false;
                        int reqres = rt.GetSDWFileInfoListRequest(checkInfo.Path, fileList_CB, null);
                        switch (reqres)
                        {
                            case RemoteTerminal.ResultOK:
                                dlgres = DialogResult.None;
                                break;
                            case RemoteTerminal.ResultError:
                            default:
                                dlgres = DialogResult.No;
                                break;
                        }
                    }
                }
            }
            // Only a final result closes the dialog; None means a further request is in flight.
            if (dlgres != DialogResult.None)
            {
                this.invokeClose(dlgres);
            }

            LogOut.FUNC_OUT("WaitDialog.fileList_CB() result=" + dlgres);
        }

        /// <summary>
        /// ファイルリスト取得チェック
        /// </summary>
        /// <param name="stack">処理スタック</param>
        /// <param name="fileInfoList">ファイルリスト情報</param>
        /// <param name="depth">深さ</param>
        /// <returns>次の取得対象ファイル情報</returns>
        private WFileInfo checkFileList(Stack stack, List<WFileInfo> fileInfoList, int depth)
        {
            LogOut.FUNC_IN("WaitDialog.checkFileList()");
            WFileInfo fInfo;

            // Depth-first walk: children of the current list are pushed, then the top folder is
            // either returned for fetching or, if already expanded, popped so that its cached list
            // becomes the next list one level deeper.
            while (true)
            {
                //最下層ではないならば下層フォルダをスタックに積む
                if (fileInfoList != null && fileInfoList.Count > 0 && depth > 0)
                {
                    // Only folders are pushed, each with the given depth, and the last folder in
                    // the list ends up on top.
                    foreach (WFileInfo chkfInfo in fileInfoList)
                    {
                        if (chkfInfo.FolderFlag)
                        {
                            stack.Push(depth);
                            stack.Push(chkfInfo);
                        }
                    }
                }
                //終了
                if (stack.Count == 0)
                {
                    // An empty stack means every folder within the depth limit already has a
                    // FileList.
                    fInfo = null;
                    break;
                }
                //スタックが空でなければ走査
                else
                {
                    // Peek leaves the folder on the stack; fileList_CB pops it once its reply
                    // arrives.
                    fInfo = stack.Peek() as WFileInfo;
                    //フォルダ展開がされていなければそのフォルダを返す
                    if (fInfo.FileList == null)
                    {
                        break;
                    }
                    //最深展開されていた場合、上階層に戻る
                    else
                    {
                        // An already expanded folder is handled like a fresh reply: its cached
                        // list feeds the next round with its depth minus one, so cached folders
                        // are still searched for unlisted subfolders below them.
                        fileInfoList = fInfo.FileList;
                        stack.Pop();
                        depth = (int)stack.Pop();
                        depth--;
                        // Once the walk has passed a cached folder, any later fetch concerns a
                        // subfolder, so a failure there is skipped rather than ending the listing.
                        isTopFolderList = false;
                    }
                }
            }

            LogOut.FUNC_OUT("WaitDialog.checkFileList()");
            return fInfo;
        }

        /// <summary>
        /// ファイル削除コールバック
        /// </summary>
        /// <param name="res">結果</param>
        /// <param name="requestInfo">リクエスト情報</param>
        private void deleteFile_CB(int res, object requestInfo)
        {
            LogOut.FUNC_IN("WaitDialog.deleteFile_CB() res" + res);
            DialogResult dlgres;

            switch (res)
            {
                case RemoteTerminal.ResultOK:
                    WFileInfo fInfo = null;
                    // An empty stack means every file was requested and has now completed, so the
                    // dialog closes with OK. After the user has cancelled, no further file is
                    // requested.
                    if (fileListStack.Count > 0 && this.DialogResult != DialogResult.Cancel)
                    {
                        fInfo = fileListStack.Pop() as WFileInfo;
                    }
                    if (fInfo != null)
                    {
                        // The next delete reports to this same callback, so files are deleted one
                        // at a time; a false return stops the chain with No.
                        if (rt.DeleteFileRequest(fInfo, deleteFile_CB, null) == false)
                        {
                            dlgres = DialogResult.No;
                        }
                        else
                        {
                            dlgres = DialogResult.None;
                        }
                    }
                    else
                    {
                        dlgres = DialogResult.OK;
                    }
                    break;

                // Disconnect closes with Abort; any files not yet deleted stay on the stack.
                case RemoteTerminal.ResultDisconn:
                    dlgres = DialogResult.Abort;
                    break;

                // Any error code stops the chain with No, and the files still on the stack are not
                // deleted.
                case RemoteTerminal.ResultError:
                default:
                    dlgres = DialogResult.No;
                    break;

            }

            if (dlgres != DialogResult.None)
            {
                this.invokeClose(dlgres);
            }
            LogOut.FUNC_OUT("WaitDialog.deleteFile_CB() result=" + dlgres);
        }

        /// <summary>
        /// 端末間接続の除外バッテリー残量OKならパスワード更新処理へ遷移する
        /// </summary>
        public void CheckBatteryLevel_CB(int result, int level)
        {
            // In Load this callback is used when the terminal name is already saved in Settings.
            LogOut.FUNC_IN("WaitDialog.CheckBatteryLevel_CB()");
            // A cleared ID/password closes with Ignore and an invalid one with Retry, leaving the
            // caller to act on it.
            if (result == RemoteTerminal.ResultIDPWCleared)
            {
                DialogResult dlgres = DialogResult.Ignore;
                invokeClose(dlgres);
            }
            else if (result == RemoteTerminal.ResultInvalidIDorPass)
            {
                DialogResult dlgres = DialogResult.Retry;
                invokeClose(dlgres);
            }
            else
            {
                // Any other result, including a battery-level error, goes on to update the ID and
                // password, whose reply arrives at UpdateIDandPassRequest_CB.
                int pwres = rt.UpdateIDandPassRequest(this.terminalId, this.terminalPw, UpdateIDandPassRequest_CB);

                // These immediate return codes set DialogResult and end the dialog; any other code
                // keeps it open until the callback arrives.
                if (pwres == RemoteTerminal.ResultError)
                {
                    this.DialogResult = DialogResult.No;
                }
                else if (pwres == RemoteTerminal.ResultDisconn)
                {
                    this.DialogResult = DialogResult.Abort;
                }
                else if (pwres == RemoteTerminal.ResultInvalidIDorPass)
                {
                    this.DialogResult = DialogResult.Retry;
                }

            }
            LogOut.FUNC_OUT("WaitDialog.CheckBatteryLevel_CB()");
        }

        /// <summary>
        /// パスワード更新コールバック
        /// </summary>
        /// <param name="result"></param>
        public void UpdateIDandPassRequest_CB(int result)
        {
            LogOut.FUNC_IN("WaitDialog.UpdateIDandPassRequest_CB()");

            if (result == RemoteTerminal.ResultOK)
            {
                // On success an acceptance message is shown before the battery level is read;
                // GetBatteryLevel_CB then closes the dialog.
                ShowMessage(MessageType.Info_TerminalAccept);
                rt.GetBatteryLevel(new RemoteTerminal.GetBatteryLevelDelegate(GetBatteryLevel_CB));
            }
            else if (result == RemoteTerminal.ResultDisconn)
            {
                DialogResult dlgres = DialogResult.Abort;
                invokeClose(dlgres);
            }
            else
            {
                // Any other failure still goes on to read the battery level, so the final result
                // comes from GetBatteryLevel_CB.
                rt.GetBatteryLevel(new RemoteTerminal.GetBatteryLevelDelegate(GetBatteryLevel_CB));
            }

            LogOut.FUNC_OUT("WaitDialog.UpdateIDandPassRequest_CB");
        }

        /// <summary>
        /// 端末間接続のバッテリー残量指定値OKならファイルリストへ遷移する
        /// </summary>
        /// <param name="result"></param>
        public void GetBatteryLevel_CB(int result, int level)
        {
            LogOut.FUNC_IN("WaitDialog.GetBatteryLevel_CB()");
            // The caller's callback sees the raw result and level before the dialog closes, so
            // fsDelegate must be set for every type that reaches here.
            fsDelegate(result, level);
            DialogResult dlgres;
            // The four known codes map to OK, Abort, No and Retry; any other code also gives No.
            switch (result)
            {
                case RemoteTerminal.ResultOK:
                    dlgres = DialogResult.OK;
                    break;
                case RemoteTerminal.ResultDisconn:
                    dlgres = DialogResult.Abort;
                    break;
                case RemoteTerminal.ResultError:
                    dlgres = DialogResult.No;
                    break;
                case RemoteTerminal.ResultInvalidIDorPass:
                    dlgres = DialogResult.Retry;
                    break;
                default:
                    dlgres = DialogResult.No;
                    break;
            }
            // Every result closes the dialog here, so no further request follows this callback.
            invokeClose(dlgres);
            LogOut.FUNC_OUT("WaitDialog.GetBatteryLevel_CB()");
        }

        /// <summary>
        /// ホスト名設定コールバック
        /// </summary>
        public void ChangeNetBIOSName_CB(int result)
        {
            LogOut.FUNC_IN("WaitDialog.ChangeNetBIOSName_CB()");

            // The result is set directly on DialogResult rather than through invokeClose.
            if (result == RemoteTerminal.ResultOK)
            {
                this.DialogResult = DialogResult.OK;
            }
            else if (result == RemoteTerminal.ResultDisconn)
            {
                this.DialogResult = DialogResult.Abort;
            }
            else
            {
                this.DialogResult = DialogResult.No;
            }

            LogOut.FUNC_OUT("WaitDialog.ChangeNetBIOSName_CB()");
        }

        /// <summary>
        /// 表示前初期化処理
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void WaitDialog_Load(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("WaitDialog.WaitDialog_Load()");

            // Each type starts its first request here, after ShowDialog has begun; an immediate
            // failure sets DialogResult, which closes the modal dialog, while a started request
            // leaves it open for its callback.
            switch (this.wdType)
            {
                case WaitDialogType.GetFileList:

                    this.Text = EasyDataTransfer.Properties.Resources.GetFileList_Text;
                    this.btAbort.Visible = true;
                    // Returns the same unlisted folder that WaitForFileList found, because the
                    // stack has not changed since then.
                    WFileInfo fInfo = checkFileList(fileListStack, null, 0);
                    if (fInfo != null)
                    {
                        int res = rt.GetSDWFileInfoListRequest(fInfo.Path, fileList_CB, null);
                        // ResultErrorPathSizeOver255 is handled the same way as ResultError.
                        if (res == RemoteTerminal.ResultError || res == RemoteTerminal.ResultErrorPathSizeOver255)
                        {
                            this.DialogResult = DialogResult.No;
                        }
                    }
                    else
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                    break;

                case WaitDialogType.DeleteFile:
                    this.Text = EasyDataTransfer.Properties.Resources.DeleteFile_Text;
                    this.btAbort.Visible = true;
                    // The first file comes off the stack here; deleteFile_CB pops the rest.
                    WFileInfo fi = fileListStack.Pop() as WFileInfo;
                    if (fi != null)
                    {
                        if (rt.DeleteFileRequest(fi, deleteFile_CB, null) == false)
                        {
                            this.DialogResult = DialogResult.No;
                        }
                    }
                    else
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                    break;

                case WaitDialogType.GetGalleryList:
                    this.Text = EasyDataTransfer.Properties.Resources.GetFileList_Text;
                    this.btAbort.Visible = true;
                    // The gallery request returns a bool; false closes with No and galleryList
                    // stays null.
                    if (!rt.GetGalleryListRequest(galleryType, galleryList_CB, null))
                    {
                        this.DialogResult = DialogResult.No;
                    }
                    break;

                case WaitDialogType.RenameFile:
                    this.Text = EasyDataTransfer.Properties.Resources.RenameFile_Text;
                    // Rename, connect and the other remaining types hide the abort button, because
                    // btAbort_Click acts only on the listing, deleting and gallery types.
                    this.btAbort.Visible = false;
                    if (rt.RenameFileRequest(renamePath[0], renamePath[1], deleteFile_CB, null) == false)
                    {
                        this.DialogResult = DialogResult.No;
                    }
                    break;

                case WaitDialogType.Connecting:
                    this.Text = EasyDataTransfer.Properties.Resources.Connecting_Text;
                    this.btAbort.Visible = false;
                    // Pairing is a synchronous call; on false the dialog closes with No and
                    // nothing else is sent.
                    bool pairReqResult = rt.PairingRequest(this.terminalName, this.terminalId, this.terminalPw);
                    if (!pairReqResult)
                    {
                        this.DialogResult = DialogResult.No;

                        LogOut.FUNC_OUT("WaitDialog.WaitDialog_Load()");
                        return;
                    }

                    Settings settings = Settings.GetInstance();
                    // A terminal name already saved in Settings first has its battery level
                    // checked through CheckBatteryLevel_CB; a new name goes straight to updating
                    // the ID and password.
                    List<string> nameList = settings.GetAllname();

                    foreach (string name in nameList)
                    {
                        if (this.terminalName == name)
                        {
                            rt.GetBatteryLevel(new RemoteTerminal.GetBatteryLevelDelegate(CheckBatteryLevel_CB));

                            LogOut.FUNC_OUT("WaitDialog.WaitDialog_Load()");
                            return;
                        }
                    }

                    // Immediate codes Error, Disconn and InvalidIDorPass close with No, Abort and
                    // Retry; any other code leaves the dialog waiting for
                    // UpdateIDandPassRequest_CB.
                    int pwres = rt.UpdateIDandPassRequest(this.terminalId, this.terminalPw, UpdateIDandPassRequest_CB);

                    if (pwres == RemoteTerminal.ResultError)
                    {
                        this.DialogResult = DialogResult.No;
                    }
                    else if (pwres == RemoteTerminal.ResultDisconn)
                    {
                        this.DialogResult = DialogResult.Abort;
                    }
                    else if (pwres == RemoteTerminal.ResultInvalidIDorPass)
                    {
                        this.DialogResult = DialogResult.Retry;
                    }

                    break;

                case WaitDialogType.ChangeTerminal:
                    this.Text = EasyDataTransfer.Properties.Resources.ChangeTerminal_Text;
                    this.btAbort.Visible = false;
                    // Changing terminal only reads the battery level; GetBatteryLevel_CB closes
                    // the dialog with the mapped result.
                    rt.GetBatteryLevel(new RemoteTerminal.GetBatteryLevelDelegate(GetBatteryLevel_CB));
                    break;

                case WaitDialogType.ChangeNetBIOSName:
                    this.Text = EasyDataTransfer.Properties.Resources.Connecting_Text;
                    this.btAbort.Visible = false;
                    // The host name sent is terminalName from SetTerminalInfo; the reply sets
                    // DialogResult in ChangeNetBIOSName_CB.
                    int stat = rt.UpdateHostNameRequest(this.terminalName, new RemoteTerminal.UpdateHostNameRequestComplete_CB(ChangeNetBIOSName_CB));
                    if (stat == RemoteTerminal.ResultError)
                    {
                        this.DialogResult = DialogResult.No;
                    }
                    else if (stat == RemoteTerminal.ResultDisconn)
                    {
                        this.DialogResult = DialogResult.Abort;
                    }
                    break;

                default:
                    break;
            }
            LogOut.FUNC_OUT("WaitDialog.WaitDialog_Load()");
        }

        /// <summary>
        /// ファイルリスト取得中断ボタン押下
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void btAbort_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("WaitDialog.btAbort_Click()");
            // Only the listing, deleting and gallery types respond; for the others the button is
            // hidden in Load.
            switch (wdType)
            {
                case WaitDialogType.GetFileList:
                case WaitDialogType.DeleteFile:
                case WaitDialogType.GetGalleryList:
                    DialogResult res = ShowMessage(MessageType.Info_CancelCheck);
                    // Cancel is set only after the user confirms with Yes; setting it ends the
                    // dialog, and deleteFile_CB checks it to stop sending further deletes.
                    if (res == DialogResult.Yes)
                    {
                        this.DialogResult = DialogResult.Cancel;
                    }
                    break;
            }
            LogOut.FUNC_OUT("WaitDialog.btAbort_Click()");
        }
        #endregion
    }
}
