namespace EasyDataTransferUI
{
    public enum WaitDialogType : int
    {
        GetFileList,
        DeleteFile,
        Connecting,
        ChangeTerminal,
        ChangeNetBIOSName,
        RenameFile,
    }

    public enum SendingDialogType : int
    {
        AppLaunch,
        SearchMarket,
    }
 }
