/*
 * Two integer enumerations that name the kind of wait dialog or sending dialog a caller opens.
 */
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
        GetGalleryList,
    }

    public enum SendingDialogType : int
    {
        AppLaunch,
        SearchMarket,
    }
 }
