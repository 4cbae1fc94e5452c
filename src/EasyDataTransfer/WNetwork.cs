using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Collections;

namespace EasyDataTransfer
{
	/// <summary>
	/// Lists computers visible on the local network through NetServerEnum in Netapi32.dll.
	/// </summary>
	class WNetwork
	{
		/// <summary>
		/// This must match the native record field for field and in order. Its Marshal.SizeOf is
		/// the stride for stepping through the returned array. The name and comment are pointers to
		/// UTF-16 strings inside the API's buffer, so they must be read before that buffer is
		/// freed.
		/// </summary>
		[ StructLayout( LayoutKind.Sequential ) ]
		private struct SERVER_INFO_101
		{
			public uint sv101_platform_id;
			public IntPtr sv101_name;
			public uint sv101_version_major;
			public uint sv101_version_minor;
			public uint sv101_type;
			public IntPtr sv101_comment;
		}

        /// <summary>
        /// Lets the API allocate as much as it needs so that every entry comes back in one call.
        /// </summary>
        private const uint MAX_PREFERRED_LENGTH = 0xFFFFFFFF;

		/////
		// <summary>
		// APIの戻り値[STATUS_*]
		// </summary>
        private enum NET_API_STATUS
        {
            /// <summary>
            /// These are Win32 status codes as the API returns them, and only 0 is tested.
            /// </summary>
            NERR_Success = 0,
            ERROR_ACCESS_DENIED = 5,
            ERROR_MORE_DATA = 234,
            ERROR_NO_BROWSER_SERVERS_FOUND = 6118,
        };

		/////
		// <summary>
		// サーバー属性[SV_TYPE_*]
		// </summary>
        private enum ServerType : uint
        {
            SV_TYPE_WORKSTATION = 0x00000001,
            SV_TYPE_SERVER = 0x00000002,
            SV_TYPE_SQLSERVER = 0x00000004,
            SV_TYPE_DOMAIN_CTRL = 0x00000008,
            SV_TYPE_DOMAIN_BAKCTRL = 0x00000010,
            SV_TYPE_TIME_SOURCE = 0x00000020,
            SV_TYPE_AFP = 0x00000040,
            SV_TYPE_NOVELL = 0x00000080,
            SV_TYPE_DOMAIN_MEMBER = 0x00000100,
            SV_TYPE_PRINTQ_SERVER = 0x00000200,
            SV_TYPE_DIALIN_SERVER = 0x00000400,
            SV_TYPE_XENIX_SERVER = 0x00000800,
            SV_TYPE_SERVER_UNIX = SV_TYPE_XENIX_SERVER,
            SV_TYPE_NT = 0x00001000,
            SV_TYPE_WFW = 0x00002000,
            SV_TYPE_SERVER_MFPN = 0x00004000,
            SV_TYPE_SERVER_NT = 0x00008000,
            SV_TYPE_POTENTIAL_BROWSER = 0x00010000,
            SV_TYPE_BACKUP_BROWSER = 0x00020000,
            SV_TYPE_MASTER_BROWSER = 0x00040000,
            SV_TYPE_DOMAIN_MASTER = 0x00080000,
            SV_TYPE_SERVER_OSF = 0x00100000,
            SV_TYPE_SERVER_VMS = 0x00200000,
            SV_TYPE_WINDOWS = 0x00400000,
            SV_TYPE_DFS = 0x00800000,
            SV_TYPE_CLUSTER_NT = 0x01000000,
            SV_TYPE_TERMINALSERVER = 0x02000000,
            SV_TYPE_CLUSTER_VS_NT = 0x04000000,
            SV_TYPE_DCE = 0x10000000,
            SV_TYPE_ALTERNATE_XPORT = 0x20000000,
            SV_TYPE_LOCAL_LIST_ONLY = 0x40000000,
            SV_TYPE_DOMAIN_ENUM = 0x80000000,
            SV_TYPE_ALL = 0xFFFFFFFF,
        };

		/////
		// <summary>
		// 戻り値1[サーバー情報]
		// </summary>
        public struct ServerInfo
        {
			/////
			// <summary>
			// サーバー名
			// </summary>
			public string Name;
			/////
			// <summary>
			// サーバー情報
			// </summary>
			public string Comment;
		};

		/////
		// <summary>
		// ローカルネットワークリソースの取得[Level=1(101)]
		// </summary>
		// <param name="lpServerName">検索対象[null=Local]</param>
		// <param name="dwLevel">情報レベル[101]</param>
		// <param name="lpBuffer">戻り値の格納先</param>
		// <param name="dwPrefMaxLen">戻り値格納先の最大長[0xFFFFFFFF=許す限り]</param>
		// <param name="lpEntriesRead">アクセス成功数</param>
		// <param name="lpTotalEntries">アイテムの総数</param>
		// <param name="dwServerType">サーバーの属性[SV_TYPE_*]</param>
		// <param name="lpDomain">検索するドメインをNULL文字で終了するUnicode文字列</param>
		// <param name="dwResume_Handle">列挙作業のハンドル</param>
		// <returns>
		// 成功[NERR_Success]
		// バッファが小さすぎる[ERROR_MORE_DATA]
		// アクセスが拒絶された[ERROR_ACCESS_DENIED]
		// ネットワークが無効[NERR_BrowserNotStarted]
		// 見つからない[ERROR_NO_BROWSER_SERVERS_FOUND]
		// </returns>
		// <remarks>
		// Netapi32.dllに存在する。
		// lpDomain は WORKGROUP にしている。domain が違うと、見えない。
		// </remarks>
		[DllImport("Netapi32.dll")]
        private static extern int NetServerEnum(string servername,
                                     uint level,
                                     out IntPtr bufptr,
                                     uint prefmaxlen,
                                     out uint entriesread,
                                     out uint totalentries,
                                     uint servertype,
                                     byte[] domain,
                                     ref uint resume_handle);

		/////
		// <summary>
		// ローカルネットワークリソースの掃除
		// </summary>
		// <param name="buffer">掃除対象</param>
		// <returns>
		// 成功[NERR_Success]
		// 失敗[ERROR_INVALID_NETNAME]
		// </returns>
		// <remarks>
		// Netapi32.dllに存在する。
		// 利用には掃除が必要。
		// </remarks>
		[DllImport("Netapi32.dll")]
		private static extern int NetApiBufferFree(IntPtr buffer);

        public WNetwork()
        {
        }

        // [Net] ローカルネットワーク解析
        /////////////////////////////////////////////
		// <summary>
		// ローカルネットワーク解析
		// </summary>
		// <returns>ローカルネットワーク情報</returns>
		// <remarks>
		// 相手の状態にも依存する
		// </remarks>
        public ArrayList HostsEnum()
		{
			// Makes a single call at level 101 for every server type in the WORKGROUP domain. Any
			// nonzero status, including ERROR_MORE_DATA, skips reading and returns the empty list.
			LogOut.FUNC_IN(System.Reflection.MethodBase.GetCurrentMethod().Name);

			ArrayList infos = new ArrayList();
			// servername(サーバ)=null，ローカルマシンを起点とする
			string st_server = null;  // will enum local hosts which are opened for network
			// level(サーバのレベル)=101 
			uint ui_level = 101;
			// bufptr(ポインタ)=未定義，エニュメレート(enumerate:数えあげる)情報格納ポインタ←戻り
			IntPtr enumBuff;
			// prefmaxlen(enum時のバッファサイズ)=0xFFFFFFFF，エニュメレートで使われる一時バッファサイズ→指定の大きさ以下に
			uint ui_enum_size = MAX_PREFERRED_LENGTH;
			// entriesread(読み込まれた数)=未定義，ホスト数←戻り
			uint readCnt;
			// totalentries(最大数)=未定義，ホスト総数←戻り
			uint totalCnt;
			// servertype(サーバの種類)=SV_TYPE_ALL=0xFFFFFFFF，すべての種類のホストを含める
			uint swMask = (uint)ServerType.SV_TYPE_ALL;

			string domainName = "WORKGROUP";
			// The domain parameter takes null-terminated UTF-16 text, hence Encoding.Unicode and the
			// added "\0". Computers in another workgroup or domain are not listed.
			byte[] byDomaiName = Encoding.Unicode.GetBytes( domainName + "\0" );
			// resume_handle(次のエントリ)=0，ハンドルは０で初期化しないとエラー
			uint resume = 0;
			
			// 戻りが0以外ならエラー
			int st = NetServerEnum( st_server, ui_level, out enumBuff, ui_enum_size, out readCnt, out totalCnt, swMask, byDomaiName, ref resume );
			// The buffer belongs to the API's allocator and must be freed with NetApiBufferFree,
			// not by the marshaller.
			if( st == 0 )
			{
				Type type = typeof( SERVER_INFO_101 );
				int itemSize = Marshal.SizeOf( type );
			
				for( int i = 0; i < totalCnt; i++ )   // ホスト総数分を取り出す
				{
					ServerInfo si = new ServerInfo();
				
					// Item i starts at base + i * itemSize, so with a 24-byte item the entry at i
					// = 2 begins 48 bytes in.
					IntPtr ItemPtr = (IntPtr)( enumBuff.ToInt64() + i * itemSize );  // ポインタの指すItemを移動する
					SERVER_INFO_101 info = (SERVER_INFO_101)Marshal.PtrToStructure( ItemPtr, type );
				
					si.Name = Marshal.PtrToStringUni( info.sv101_name );
					si.Comment = Marshal.PtrToStringUni( info.sv101_comment );
					infos.Add( si );
				}
			}
			// The buffer is freed only after every string has been copied out with
			// PtrToStringUni, and also when a failing call has still allocated one.
			if( enumBuff != IntPtr.Zero )
			{
				NetApiBufferFree( enumBuff );
			}
			LogOut.FUNC_OUT(System.Reflection.MethodBase.GetCurrentMethod().Name);

			return infos;
		}
	}
}
