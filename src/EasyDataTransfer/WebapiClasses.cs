/*
 * Declares the shared types of the web API layer: callback delegates that each take a Queue, the
 * request record RequestParam, result codes, and the service, method and backup-type enumerations.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace EasyDataTransfer
{
    public delegate void WebapiOpenReadAsyncCallback(Queue data);
    public delegate void WebapiDownloadFileCallback(Queue data);
    public delegate void WebapiUploadFileCallback(Queue data);
    public delegate void WebapiManagerCallback(Queue param);
    public struct RequestParam
    {
        public int type;
        public string localFilePath;
        public string remoteFilePath;
        public object userToken;
    }

    /// <summary>
    /// Negative values are failures on the local side, and 200 equals the HTTP OK status code.
    /// </summary>
    public enum WebapiResultType : int
    {
        FileOpenFailed = -3,
        ConnectionFailed = -2,
        RequestCancelled = -1,
        OtherError = 0,
        OK = 200,
    };

    public enum ServicesList : int
    {
        ApiToken,
        AppLauncher,
        Market,
        Notification,
        Filesystem,
        Setting,
        DeviceStatus,
        Backup,
        UserAccount,
        Gallery
    }
    /// <summary>
    /// Numbering restarts from zero in groups, so many members share a value, for example GetToken,
    /// LaunchApplication and ListFiles are all 0; converting 0 back to MethodsList yields only one
    /// of those names.
    /// </summary>
    public enum MethodsList : int
    {
        GetToken = 0,
        LaunchApplication = 0,
        FindApp = 0,
        GetNotifications = 0,
        GetNotificationUpdateInfo = 1,
        ListFiles = 0,
        DeleteFile = 1,
        CreateDirectory = 2,
        ReadFileData = 3,
        WriteFileData = 4,
        DeleteDirectory = 5,
        RenameFile = 6,
        UpdateHostName = 0,
        GetPropertyValueAsync = 0,
        Backup = 0,
        Restore = 1,
        Register = 0,
        GetMediaFileList = 0,
        DownloadFile = 1,
        StartBackup = 2,
        CancelBackup = 3,
        FinishBackup = 4,
    }

    public enum BackupType : int
    {
        Contact = 0,
        Email = 1,
        SMS = 2,
        Bookmark = 3,
    }
}
