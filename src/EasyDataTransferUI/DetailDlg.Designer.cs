namespace EasyDataTransferUI
{
    public enum WaitDialogType : int
    {
        GetFileList,
        DeleteFile,
        Connecting,
        ChangeTerminal,
        ChangeNetBIOSName,
    }

    public enum SendingDialogType : int
    {
        AppLaunch,
        SearchMarket,
    }
 }
