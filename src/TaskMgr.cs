/*
 * Keeps shared state in 32-slot per-unit arrays and helper methods for serially connected
 * instrument units. CreateDictionary loads a 13-row item table from DadrTHT.dat into the Com_*
 * arrays and seeds six value dictionaries keyed by Common.GetDicKey(unit, CF value). MakeText,
 * GetDigit and MakeRange turn stored raw values into display text, decimal positions and ranges.
 * Serial settings go into the shared STDComm held in THTCom, and ComErrMk sorts replies into Ecst
 * codes per protocol. One-shot reads run on a ThreadRead whose completion turns the main and sub
 * displays back on. CreateDictionary must run before the formatting methods or ReadCancel, and
 * THTCom must be assigned before ComErrMk, LoadComSet or Monitor_end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JALLEZA.Properties;

using System.Resources;
using System.Threading;

using System.Reflection;
using Microsoft.VisualBasic.FileIO;
using System.Drawing;
using System.Drawing.Printing;
using System.IO.Ports;
using ShinkoComm_V203;

namespace JALLEZA
{
    /// <summary>
    /// プロセスリスト統括制御用クラス
    /// </summary>
    public class TaskMgr
    {
        #region OCK320の内部用分の型

        /// <summary>
        /// COM設定情報
        /// </summary>
        [Serializable]
        public struct COMSET
        {
            /// <summary>プロトコル</summary>
            public short Protocol;
            /// <summary>ポート</summary>
            public string Port;
            /// <summary>ボーレート</summary>
            public string Speed;
            /// <summary>データ長</summary>
            public string Databit;
            /// <summary>ストップビット</summary>
            public StopBits Stopbit;
            /// <summary>パリティー</summary>
            public Parity Parity;
            /// <summary>タイムアウト(ms)</summary>
            public short TimeOut;
            /// <summary>送信ウェイト(ms))</summary>
            public short Sendwait;
        };

        /// <summary>
        /// INPパラメータ情報
        /// </summary>
        public struct PARASET
        {
            /// <summary>スケーリング下限</summary>
            public float DnRate;
            /// <summary>スケーリング上限</summary>
            public float UpRate;
            /// <summary>表示下限</summary>
            public float DnShow;
            /// <summary>表示上限</summary>
            public float UpShow;
            /// <summary>入力スパン</summary>
            public float InSpan;
            /// <summary>小数点位置</summary>
            public short Digit;
            /// <summary>センサータイプ</summary>
            public short Sensor;
            /// <summary>直流入力か否か</summary>
            public bool IsDCInput;
        }

        /// <summary>
        /// プロトコル依存用のパラメータ情報
        /// </summary>
        public struct ProtocolParameter
        {
            /// <summary>サブコード(CGC)</summary>
            public string SubCode;
            /// <summary>データリードコード(CGC)</summary>
            public string ReadCode;
            /// <summary>データライトコード(CGC)</summary>
            public string WriteCode;
            /// <summary>リードデータ数</summary>
            public string Datanum;
            /// <summary>データバイト数</summary>
            public string Bytenum;
        }

        /// <summary>
        /// OCKの内部データ型
        /// </summary>
        public struct OCKTYPE
        {
            /// <summary>COMポート設定値格納</summary>
            public COMSET Com;
            /// <summary>各プロトコル依存の変数</summary>
            public ProtocolParameter Protcol;
            /// <summary>各号機の装置名</summary>
            public EPID[] PID;
            /// <summary>各号機の入力情報</summary>
            public PARASET[] UDS;
            /// <summary>接続台数</summary>
            public int ConnectCnt;
            /// <summary>メイン表示の対象号機</summary>
            public int MainSelectEqNo;
            /// <summary>サブ表示の対象号機</summary>
            public int SubSelectEqNo;
        };
        #endregion

        /// <summary>最大印刷ページ数</summary>
        private const int MAX_PAGE_COUNT = 1;

        #region メンバ変数

        /// <summary>プログレスバー用変数(値)</summary>
        public double _dProgressValue;
        /// <summary>強制終了フラグ</summary>
        private bool _bForceEnd;

        /// <summary>定期リード用スレッドのインスタンス</summary>
        private ThreadRegularReading _threadRegularReading;
        /// <summary>リード用スレッドのインスタンス</summary>
        private ThreadRead _threadRead;
        /// <summary>読み込みが中止されたか</summary>
        private bool _bReadAbort;

        /// <summary>システムXMLファイル格納用</summary>
        public SystemXML _systemXML;

        /// <summary>ログデータ保存先ディレクトリ格納用</summary>
        private string _szLoggingDir = string.Empty;
        /// <summary>設定データ保存先ディレクトリ格納用</summary>
        private string _szSetDataDir = string.Empty;
        /// <summary>保存データ保存先ディレクトリ格納用</summary>
        private string _szChartDataDir = string.Empty;
        /// <summary>印刷時のスクリーンショット格格納用</summary>
        private Image _printScreen;
        /// <summary>印刷中のページ番号</summary>
        private int _pageNumber;
        /// <summary>印刷中の部数</summary>
        private int _copyNumber;

        /// <summary>操作中のデータラン状態</summary>
        private bool[] _bRUNFlag = new bool[32];
        /// <summary>操作中フラグ(TRUE:操作中/FALSE:未操作)</summary>
        public bool searchflg = true;
        /// <summary>各号機の操作中フラグ</summary>
        private bool[] _bKeyOperationFlag = new bool[32];
        /// <summary>クリアされた号機使用されていた号機情報等を保持</summary>
        private int _nKeyOpeClearEqNo = -1;
        /// <summary>通信異常を検知</summary>
        private int[] _nNonResCounter = new int[32];
        /// <summary>号機のスライド操作有無</summary>
        public bool[] _PTNChangeDIFlag = new bool[32];
        /// <summary>アラーム状態一時保存</summary>
        private StateMgr[] _alarmState = new StateMgr[32];
        /// <summary>アラーム状態一時保存</summary>
        private StateMgr[] _alarm1State = new StateMgr[32];

        #endregion

        #region Public変数
        /// <summary>通信クラス</summary>
        public STDComm THTCom;
        /// <summary>稼働中か</summary>
        public bool Live;
        /// <summary>通信ポートがオープンしているか</summary>
        public bool ComPortOpen;
        /// <summary>通信ポートチェックしたかのフラグ</summary>
        public bool ComPortHandle;
        /// <summary>モニターのバージョン</summary>
        public string MonitorVer;
        /// <summary>アイテム共通情報</summary>
        public Dictionary<string, ItemCommonInfo> ItemCommon;
        /// <summary>設定パターン番号</summary>
        public short SetPatternNo;
        /// <summary>ダウンロード時の書き込みエラー</summary>
        public bool Download_WriteError;
        /// <summary>読み込みエラー</summary>
        public bool ReadError;
        /// <summary>書き込みエラー</summary>
        public bool WriteError;
        /// <summary>通信プロトコル</summary>
        public short CommProtocol;
        /// <summary>設定変更用の数値</summary>
        public int setChange;

        /// <summary>号機名</summary>
        public string[] EqNames = new string[32];
        /// <summary>サブ表示の数値表示を更新するか否か</summary>
        public bool SubDispUpdateReq = true;
        /// <summary>メイン表示を更新していいか</summary>
        public bool MainDispEnable = true;
        /// <summary>サブ表示を更新していいか</summary>
        public bool SubDispEnable = true;

        /// <summary>モニター1ステータス格納(温度調節、制御出力など)</summary>
        public StateMgr[] Mon1_StateFlag = new StateMgr[32];
        /// <summary>モニター3ステータス格納(アラーム出力)</summary>
        public StateMgr[] Mon3_StateFlag = new StateMgr[32];
        /// <summary>アラーム出力情報の保持用1</summary>
        public StateMgr[] A1Flag = new StateMgr[32];
        /// <summary>アラーム出力情報の保持用2</summary>
        public StateMgr[] A2Flag = new StateMgr[32];
        /// <summary>AT情報の保持用</summary>
        public bool[] ATFlag = new bool[32];

        /// <summary>号機ごとの装置状態を保持するディクショナリ(RD)</summary>
        public Dictionary<string, short> DataRD = new Dictionary<string, short>();
        /// <summary>号機ごとの装置状態を保持するディクショナリ(DEFAULT)</summary>
        public Dictionary<string, short> DataDefaut = new Dictionary<string, short>();
        /// <summary>号機ごとの装置状態を保持するディクショナリ(TEMPARARY)</summary>
        public Dictionary<string, short> DataTemporary = new Dictionary<string, short>();
        /// <summary>号機ごとの値が空かを保持するディクショナリ</summary>
        public Dictionary<string, bool> DataEmpty = new Dictionary<string, bool>();
        /// <summary>号機ごとの装置状態を保持するディクショナリ(COPY)</summary>
        public Dictionary<string, short> DataCopy = new Dictionary<string, short>();
        /// <summary>号機ごとの装置状態を保持するディクショナリ(READ)</summary>
        public Dictionary<string, short> DataRead = new Dictionary<string, short>();

        /// <summary>コピー元の号機名</summary>
        public string[] SourceEqName = new string[32];

        /// <summary>通信エラーフラグ</summary>
        public bool[] ComunicationError = new bool[32];

        /// <summary>チャート記録範囲</summary>
        public short[] Chart_Range_No = new short[32];

        /// <summary>定期的なリード時にRUN状態を値に差し替えるかのフラグ</summary>
        internal bool[] ReadStat = new bool[32];

        /// <summary>各号機のステータスを保持する変数</summary>
        internal ERDFs[] RDFStat = new ERDFs[32];

        /// <summary>各号機の計器名情報保持</summary>
        internal string[] Mon_PV = new string[32];
        /// <summary>各号機のSV情報保持</summary>
        internal string[] Mon_SV = new string[32];
        /// <summary>各号機のMV情報保持</summary>
        internal string[] Mon_MV = new string[32];

        /// <summary>通信状態</summary>
        internal bool[] DataConnect = new bool[32];

        /// <summary>各入力センサーの上下限値</summary>
        internal short[] inpSens = new short[] {
        -200, 1370, -250, 1420, -2000, 4000, -2500, 4500, -200, 1000, -250, 1050, 0, 1760, -50, 1810, //0 ～ 7
        0, 1760, -50, 1810, 0, 1820, -50, 1870, -200, 800, -250, 850, -2000, 4000, -2500, 4500, //8 ～ 15
        -200, 1300, -250, 1350, 0, 1390, -50, 1440, 0, 2315, -50, 2365, -2000, 8500, -2105, 9000, -2000, 5000, -2070, 5500, //16 ～ 25
        -200, 850, -210, 900, -200, 500, -207, 550, -328, 2498, -428, 2598, -3280, 7520, -4280, 8520, -328, 1832, -428, 1932, //26 ～ 35
        32, 3200, -68, 3300, 32, 3200, -68, 3300, 32, 3200, -68, 3300, 32, 3308, -68, 3408, -328, 1472, -428, 1572, -3280, 7520, -4280, 8520, -328, 2372, -428, 2472, //36 ～ 45
        32, 2534, -68, 2634, 32, 4199, -68, 4299, -3280, 15620, -3469, 16620, -3280, 9320, -3406, 10320, -328, 1562, -346, 1662, -328, 932, -340, 1032,//48 ～ 57
        -2000, 10000, -2120, 11200, -2000, 10000, -2120, 11200, -2000, 10000, -2120, 11200, -2000, 10000, -2120, 11200, -2000, 10000, -2120, 11200, -2000, 10000, -2120, 11200
        };

        /// <summary>各号機のMNO情報保持</summary>
        public string[] Com_Mno = new string[13];
        /// <summary>各号機のKMK情報保持</summary>
        public string[] Com_Kmk = new string[13];
        /// <summary>各号機のSBT情報保持</summary>
        public int[] Com_Sbt = new int[13];
        /// <summary>各号機のTBT情報保持</summary>
        public int[] Com_Tbt = new int[13];
        /// <summary>各号機のMIN情報保持</summary>
        public short[] Com_Min = new short[13];
        /// <summary>各号機のMAX情報保持</summary>
        public short[] Com_Max = new short[13];
        /// <summary>各号機のSKC情報保持</summary>
        public short[] Com_Skc = new short[13];
        /// <summary>各号機のCBC情報保持</summary>
        public short[] Com_Wrn = new short[13];
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TaskMgr()
        {
            //各処理で利用する状態管理クラスのインスタンス化
            for (int i = 0; i < 32; i++)
            {
                // Every one of the 32 slots of the six StateMgr arrays gets its own instance here,
                // so code that indexes them by unit number never meets null. Sendcomm is also
                // created below with this manager passed in, so UpdateStateFlag works right after
                // construction.
                Mon1_StateFlag[i] = new StateMgr();
                Mon3_StateFlag[i] = new StateMgr();
                A1Flag[i] = new StateMgr();
                A2Flag[i] = new StateMgr();
                _alarmState[i] = new StateMgr();
                _alarm1State[i] = new StateMgr();
            }


            //システムXMLファイルの読み込み
            _systemXML = new SystemXML();

            //コマンドチェックを初期化
            Sendcomm = new ComCheck(this);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 強制終了フラグ
        /// </summary>
        public bool ForceEnd
        {
            get { return _bForceEnd; }
            set { _bForceEnd = value; }
        }

        /// <summary>
        /// システムXMLファイル格納用プロパティ
        /// </summary>
        public SystemXML SystemXML
        {
            get { return _systemXML; }
        }

        /// <summary>
        /// ログ保存先ディレクトリプロパティ
        /// </summary>
        public string LoggingDir
        {
            get { return _szLoggingDir; }
            set { _szLoggingDir = value; }
        }

        /// <summary>
        /// データ設定保存先ディレクトリプロパティ
        /// </summary>
        public string SetDataDir
        {
            get { return _szSetDataDir; }
            set { _szSetDataDir = value; }
        }

        /// <summary>
        /// データ読み込み中かのプロパティ
        /// </summary>
        public EThreadState ThreadReadState
        {
            // A live thread reference takes priority over the abort flag. _bReadAbort is cleared
            // by ThreadReadStart and set only by the completion handler, so a read stopped through
            // ThreadReadEnd reports End, not Abort.
            get
            {
                //データ読み込み中
                if (_threadRead != null)
                    return EThreadState.Processing;

                //読み込みが中止された
                if (_bReadAbort)
                    return EThreadState.Abort;

                return EThreadState.End;
            }
        }

        #endregion

        #region public 関数

        /// <summary>
        /// 対象となるアイテムの開始地点とブロックサイズを返す
        /// </summary>
        /// <param name="szitem">対象アイテム</param>
        /// <returns>対象となるアイテムの開始地点とブロックサイズ</returns>
        public List<ComRWInf> GetBlockInf(string szitem)
        {
            //'専門ブロックの始まりのアドレスを算出
            int index = int.Parse(szitem.Substring(0, 1));  //'対象アイテムのインデックス

            // szitem needs at least four chars: char 0 is a decimal index, char 1 one hex digit,
            // chars 2-3 two hex digits. For "2A1F": index 2, nBlockDigit 10, nRemainder 31,
            // giving nCom 32 and hundredsDigit 9. Shorter input throws from Substring.
            ushort nBlockDigit = ushort.Parse(szitem.Substring(1, 1), System.Globalization.NumberStyles.HexNumber);  //CF値の101～110
            ushort nRemainder = // 'CF値の前２桁を取得（16進数変換） 
                 ushort.Parse(szitem.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);

            // ComRWInf is a value type here, because GetItemList fills an unassigned local of it
            // field by field. The returned list always holds exactly one entry, and an index
            // outside 2 to 5 leaves that entry with all fields zero.
            List<ComRWInf> ret = new List<ComRWInf>();
            ComRWInf tempRW = new ComRWInf();
            switch (index)
            {
                // The CF offset added to the two-hex-digit remainder depends on the index digit: 1
                // for index 2, 33 for 3, 45 for 4 and 68 for 5. For "3105", index 3 gives
                // nBlockDigit 1 and nRemainder 5, so nCom is 38 and hundredsDigit is 0.
                case 2:        //'INT  CF値 = ×101 + CF値=03B1 → 0CC3000oCC=CF値+0OC2000
                    tempRW.nCom = (ushort)(nRemainder + 1);       //'MV

                    // The subtraction is cast to ushort, so an nBlockDigit of 0 wraps to 65535
                    // instead of going negative.
                    tempRW.hundredsDigit = (ushort)(nBlockDigit - 1);     //'0
                    tempRW.DataNo = 0;

                    break;
                case 3:        //'SEG   CF値 = ×101 + CF値=1AE1 → 1AB000oAB=CF値+0OA0000
                    tempRW.nCom = (ushort)(nRemainder + 33);      //;PV

                    tempRW.hundredsDigit = (ushort)(nBlockDigit - 1);    //;1
                    tempRW.DataNo = 0;

                    break;
                case 4:        //'UP CF値 = ×101 +CF値＝2051 → 20500 oO=CF値+0728800
                    tempRW.nCom = (ushort)(nRemainder + 45);     //SV1 ;サブ

                    tempRW.hundredsDigit = (ushort)(nBlockDigit - 1);     //;2
                    tempRW.DataNo = 0;

                    break;
                case 5:        //'DN CF値 = ×101 +CF値＝3331　→ 33600 oO=CF値+0728800
                    tempRW.nCom = (ushort)(nRemainder + 68);    //;サブ

                    tempRW.hundredsDigit = (ushort)(nBlockDigit - 1);      //;3
                    tempRW.DataNo = 0;

                    break;
            }

            ret.Add(tempRW);
            return ret;
        }

        /// <summary>
        /// 受信データよりエラー状態を判定
        /// </summary>
        /// <param name="nEqNo">号機番号</param>
        /// <param name="szRecv">受信データ</param>
        /// <returns>受信データのエラー状態</returns>
        public Ecst ComErrMk(int nEqNo, string szRecv)
        {
            nEqNo = Math.Max(1, nEqNo);

            Ecst wECST = Ecst._OK;
            // The error-code lookup string is read in two-character steps, and (position + 2) / 2
            // gives the Ecst case number: "01" at 0 gives 1, "02" at 2 gives 2, "03" at 4 gives 3,
            // "11" at 6 gives 4 and "12" at 8 gives 5. A code that does not occur in the string
            // gives IndexOf -1, so the result is 0 and falls to _NG.
            string szFnde = "0102031112";
            string szsub = null;
            string szpid = null;

            //プロトコル&受信データ毎の確認を行う
            wECST = Ecst._OK;
            // The protocol comes from the shared STDComm, not from OCK.Com. A protocol value that
            // matches none of the three cases leaves the result at _OK.
            switch (THTCom.SelectProtocol)
            {
                case OCKP.Protocol.Shinko:
                    // Protocol 0 looks at the first char: empty or the byte-27 string means
                    // no response, byte 6 means OK, byte 21 with an error code means an error
                    // reply. Anything else is NG.
                    szsub = API.Left(szRecv, 1);
                    //受信データが無い場合
                    if (szsub == "" || szsub == API.ConvByteToString(27))
                    {
                        wECST = Ecst._NonRespon;
                        break;
                    }

                    //正常処理だった場合
                    if (szsub == API.ConvByteToString(06))
                    {
                        wECST = Ecst._OK;
                        break;
                    }

                    //異常の場合
                    if (szsub == API.ConvByteToString(21) && szRecv.Length > 2)
                    {
                        // The error digit is the third character of the reply. For a reply of byte
                        // 21, any character, then "3", nEcd is 3 and the result is _OutRange. A
                        // non-numeric third character makes Convert.ToInt16 throw out of this
                        // method.
                        szpid = szRecv.Substring(2, 1);
                        Int16 nEcd;
                        nEcd = Convert.ToInt16(szpid);

                        switch (nEcd)
                        {
                            case 1:
                                wECST = Ecst._NonCmd;
                                break;

                            case 2:
                                wECST = Ecst._NonItem;
                                break;

                            case 3:
                                wECST = Ecst._OutRange;
                                break;

                            case 4:
                                wECST = Ecst._ATStat;
                                break;

                            case 5:
                                wECST = Ecst._KeyStat;
                                break;

                            default:
                                wECST = Ecst._NG;
                                break;
                        }
                        break;
                    }
                    wECST = Ecst._NG;
                    break;



                //'     ===================１台づつ毎検索
                case OCKP.Protocol.Modbus_ASCII:
                    // Modbus ASCII replies are text, and the two characters at offsets 3 and 4
                    // carry the function code. Codes 03, 06 and 10 are the read, single-write and
                    // multi-write replies and count as OK. 83 and 86 are exception replies whose
                    // error code follows at offsets 5 and 6.
                    if (szRecv == null || szRecv == "")
                    {
                        wECST = Ecst._NonRespon;
                        break;
                    }

                    // The length check keeps Substring(3, 2) in range, so a short reply becomes
                    // _NG instead of throwing.
                    if (szRecv.Length < 5)
                    {
                        wECST = Ecst._NG;
                        break;
                    }
                    szsub = szRecv.Substring(3, 2);

                    switch (szsub)
                    {
                        case "":
                        case " ":
                            wECST = Ecst._NonRespon;
                            break;

                        case "03":
                        case "06":
                        case "10":
                            wECST = Ecst._OK;
                            break;

                        case "83":  //'※追加210218
                        case "86":
                            // An exception reply must also carry the two error-code characters at
                            // offsets 5 and 6 before they are looked up.
                            if (szRecv.Length < 7)
                            {
                                wECST = Ecst._NG;
                                break;
                            }
                            szpid = szRecv.Substring(5, 2);
                            int nEcd;
                            nEcd = (((szFnde.IndexOf(szpid) + 1) + 1) / 2);

                            switch (nEcd)
                            {
                                case 1:
                                    wECST = Ecst._NonCmd;
                                    break;
                                case 2:
                                    wECST = Ecst._NonItem;
                                    break;
                                case 3:
                                    wECST = Ecst._OutRange;
                                    break;
                                case 4:
                                    wECST = Ecst._ATStat;
                                    break;
                                case 5:
                                    wECST = Ecst._KeyStat;
                                    break;

                                default:
                                    wECST = Ecst._NG;
                                    break;
                            }
                            break;
                        default:
                            wECST = Ecst._NG;
                            break;
                    }
                    break;

                //'     ===================１台づつILSELFで検索
                case OCKP.Protocol.Modbus_RTU:
                    // Modbus RTU replies arrive as raw bytes packed into characters, so each
                    // character is first rewritten as two uppercase hex digits. The function code
                    // then sits at hex positions 2 and 3, and the exception code at positions 4
                    // and 5. These offsets hold only while every character is below 0x100.
                    if (szRecv == null || szRecv == "")
                    {
                        wECST = Ecst._NonRespon;
                        break;
                    }

                    if (szRecv.Length < 5)
                    {
                        wECST = Ecst._NG;
                        break;
                    }

                    //'頭応答付き受信データをstringlistに入れ込む
                    string hexValue = "";
                    //受信データの１レコードをバイト変換
                    char[] values = szRecv.ToCharArray();
                    //バイト変数で１バイトずつ解析
                    foreach (char letter in values.ToList())
                    {
                        //文字コードを取得
                        int value = Convert.ToInt32(letter);
                        //16進数に変換
                        hexValue += string.Format("{0:X2}", value);
                    }

                    //'エラーデータ部切り取り
                    szsub = hexValue.Substring(2, 2);
                    // Worked case: characters 0x01, 0x83, 0x02 become "018302", so szsub is "83"
                    // and szpid is "02". Looking up "02" gives nEcd 2, so the result is _NonItem.
                    switch (szsub)
                    {
                        case "":
                        case " ":
                            wECST = Ecst._NonRespon;
                            break;

                        case "03":
                            wECST = Ecst._OK;
                            break;

                        case "06":
                        case "10":
                            wECST = Ecst._OK;	//; 正常終了
                            break;

                        case "83":
                        case "86":
                        case "90":  //'※追加221205
                            // Exception code 90 is accepted here as well as 83 and 86. The code is
                            // mapped through the same lookup string as in the ASCII branch.
                            szpid = hexValue.Substring(4, 2);
                            int nEcd;
                            nEcd = (((szFnde.IndexOf(szpid) + 1) + 1) / 2);

                            switch (nEcd)
                            {
                                case 1:
                                    wECST = Ecst._NonCmd;
                                    break;
                                case 2:
                                    wECST = Ecst._NonItem;
                                    break;
                                case 3:
                                    wECST = Ecst._OutRange;
                                    break;
                                case 4:
                                    wECST = Ecst._ATStat;
                                    break;
                                case 5:
                                    wECST = Ecst._KeyStat;
                                    break;
                                default:
                                    wECST = Ecst._NG;
                                    break;
                            }
                            break;
                        default:
                            wECST = Ecst._NG;
                            break;
                    }
                    break;
            }

            //ATエラー、KEY操作中エラー
            if (wECST == Ecst._KeyStat)
            {
                // Only the key-operation error has a side effect: setChange is reset, a beep plays
                // and a modal box is shown before returning. This happens for every protocol and
                // blocks the caller until the user closes the box. All other errors are only
                // returned.
                setChange = 0;                          //設定変更用の数値 初期化
                System.Media.SystemSounds.Beep.Play();  //音を鳴らす
                MessageBox.Show(Resources.msg039, Resources.msg000, MessageBoxButtons.OK);
            }

            return wECST;
        }

        /// <summary>
        /// リードアイテムアイテム一覧を取得
        /// </summary>
        /// <param name="nCom">CF値</param>
        /// <returns>リードアイテム列挙体</returns>
        public EListType GetEListType(UInt16 nCom)
        {
            // The initial _AllRD is always replaced, because the default case gives _OneKmk for
            // any CF value other than the seven listed.
            EListType listType = EListType._AllRD;

            switch (nCom)
            {
                case 86:
                    listType = EListType._InputRD;
                    break;
                case 87:
                    listType = EListType._UpSclRD;
                    break;
                case 88:
                    listType = EListType._DnSclRD;
                    break;
                case 90:
                    listType = EListType._Alm1RD;
                    break;
                case 95:
                    listType = EListType._Alm2RD;
                    break;
                case 100:
                    listType = EListType._Alm3RD;
                    break;
                case 107:
                    listType = EListType._TransRD;
                    break;
                default:
                    listType = EListType._OneKmk;
                    break;
            }

            return listType;
        }

        /// <summary>
        /// リードアイテム一覧を取得
        /// </summary>
        /// <param name="type">リードアイテム列挙体</param>
        /// <param name="nCom">指定アイテム</param>
        /// <returns>リードアイテム</returns>
        public List<ComRWInf> GetItemList(EListType type, UInt16 nCom = 0)
        {
            // The lists are built from CF numbers only. _AllRD, _OnlineRD and _INTRD give CF 1 to
            // 12, _WRITEALL gives CF 1 to 6, and _OneKmk gives the single nCom passed in. Any
            // other list type, or an OCK.Com.Protocol outside the three handled, returns an empty
            // list.
            List<ComRWInf> lstRWInf = new List<ComRWInf>();
            lstRWInf.Clear();

            ComRWInf RWInf;
            UInt16 i;
            UInt16 j;

            switch (type)
            {
                case EListType._AllRD:
                case EListType._OnlineRD:
                case EListType._INTRD:
                    switch (OCK.Com.Protocol)
                    {
                        case OCKP.Protocol.Shinko:
                        case OCKP.Protocol.Modbus_ASCII:
                        case OCKP.Protocol.Modbus_RTU:
                            for (i = 0; i <= 11; i++)
                            {
                                // RWInf is a struct reused across iterations. Add stores a copy,
                                // so each list entry keeps its own CF value. Every entry has block
                                // 0 and DataNo 0, so callers' inner loops run once per entry.
                                RWInf.nCom = (UInt16)(i + 1); //CF値
                                RWInf.hundredsDigit = 0; //ブロック番号 0 - 31
                                RWInf.DataNo = 0;      //[追加アイテム](0- ※　複数データ→[CF値の項目数]-1を入力。　例. PV 15～16 → データ数＝１番地(データ数0)　

                                lstRWInf.Add(RWInf);
                            }
                            break;
                    }
                    break;

                case EListType._WRITEALL:
                    switch (OCK.Com.Protocol)
                    {
                        case OCKP.Protocol.Shinko:
                        case OCKP.Protocol.Modbus_ASCII:
                        case OCKP.Protocol.Modbus_RTU:
                            for (j = 0; j <= 5; j++)
                            {
                                RWInf.nCom = (UInt16)(j + 1); //CF値
                                RWInf.hundredsDigit = 0; //ブロック番号 0 - 31
                                RWInf.DataNo = 0;      //[追加アイテム](0- ※　複数データ→[CF値の項目数]-1を入力。　例. PV 15～16 → データ数＝１番地(データ数0)　

                                lstRWInf.Add(RWInf);
                            }
                            break;
                    }
                    break;
                // nCom defaults to 0, so calling this list type without a CF value yields one
                // entry for CF 0.
                case EListType._OneKmk:
                    RWInf.hundredsDigit = 0; //ブロック番号 0 - 31
                    RWInf.DataNo = 0;      //[追加アイテム](0- ※　複数データ→[CF値の項目数]-1を入力。　例. PV 15～16 → データ数＝１番地(データ数0)　
                    RWInf.nCom = nCom;

                    lstRWInf.Add(RWInf);

                    break;
            }

            return lstRWInf;
        }

        /// <summary>
        /// 連続トレンド収集開始(リードは範囲リードではない)
        /// </summary>
        public void ThreadRegularReadingStart()
        {
            //データの収集開始
            _threadRegularReading = new ThreadRegularReading(this);
            // The instance is kept in a field so ThreadRegularReadingEnd, also called from
            // Monitor_end, can stop it later.
            _threadRegularReading.ProcStart();
        }

        /// <summary>
        /// 連続トレンド収集終了
        /// </summary>
        public void ThreadRegularReadingEnd()
        {
            // Does nothing if regular reading was never started.
            if (_threadRegularReading != null)
                _threadRegularReading.ProcEnd();
        }
        /// <summary>
        /// リードスレッド開始
        /// </summary>
        /// <param name="lstReadItems">データ</param>
        /// <param name="bReadDisp">リード部分のメッセージを出すか</param>
        public void ThreadReadStart(int nReadEqNo, List<ComRWInf> lstReadItems, bool bReadDisp = true)
        {
            // Any read still running is stopped first, and its completion handler is unhooked.
            // That old thread then cannot null out the new _threadRead when it finishes. Both
            // displays stay disabled until the read completes or is ended.
            ThreadReadEnd();

            MainDispEnable = false;
            SubDispEnable = false;
            _threadRead = new ThreadRead(this);
            _bReadAbort = false;

            _threadRead.LoadingDisp = bReadDisp;
            _threadRead.SetParameter(nReadEqNo, lstReadItems);
            _threadRead.OnComplete += new EventHandler(_threadRead_OnComplete);

            // nReadEqNo indexes a 32-slot array, so it must lie in 0 to 31. The unit's error flag
            // is cleared before the read starts, so the flag reflects only this read.
            ComunicationError[nReadEqNo] = false;
            _threadRead.ReadStart();
        }
        /// <summary>
        /// リードスレッド中止
        /// </summary>
        public void ThreadReadEnd()
        {
            // Ending by hand restores the same display flags as normal completion, but leaves
            // _bReadAbort as ThreadReadStart set it (false). ThreadReadState therefore reports End
            // afterwards.
            if (_threadRead != null)
            {
                _threadRead.OnComplete -= _threadRead_OnComplete;
                _threadRead.ReadAbort();
                _threadRead = null;
                SubDispUpdateReq = true;
                MainDispEnable = true;
                SubDispEnable = true;

                // Returns the key-operation unit marker to its -1 value once the read is over.
                if(_nKeyOpeClearEqNo >= 0)
                {
                    _nKeyOpeClearEqNo = -1;
                }
            }
        }

        /// <summary>
        /// リードスレッド終了イベントハンドラ
        /// </summary>
        private void _threadRead_OnComplete(object sender, EventArgs e)
        {
            //データリードが中止されたか
            _bReadAbort = _threadRead.Abort;

            // The Abort flag must be read before the reference is cleared. The handler is also
            // unhooked so the finished ThreadRead holds no link back to this manager.
            _threadRead.OnComplete -= _threadRead_OnComplete;
            _threadRead = null;
            SubDispUpdateReq = true;
            MainDispEnable = true;
            SubDispEnable = true;

            if(_nKeyOpeClearEqNo >= 0)
            {
                _nKeyOpeClearEqNo = -1;
            }
        }

        /// <summary>
        /// 2進数を10進数に変換
        /// </summary>
        /// <param name="Value">2進数値</param>
        /// <returns>10進数</returns>
        public Int64 BinToDec(string Value)
        {
            // Uses base-2 parsing. Any character other than 0 or 1 makes Convert throw.
            return Convert.ToInt64(Value, 2);
        }

        /// <summary>
        /// 10進数を2進数に変換
        /// </summary>
        /// <param name="Value">10進数値</param>
        /// <returns>2進数</returns>
        public string DecToBin(Int64 Value)
        {
            // A negative value comes back as its 64-digit two's-complement form, which changes the
            // string lengths RollLeft and RollRight work with.
            return Convert.ToString(Value, 2);
        }

        /// <summary>
        /// 16進数を左にシフト
        /// </summary>
        /// <param name="Value">対象の値</param>
        /// <param name="n">シフト数 1～8</param>
        /// <returns>左にnシフトした値</returns>
        public Int64 RollLeft(Int64 Value, Byte n)
        {
            // The shift works on the binary text, so the result keeps the bit width of the value's
            // own binary form rather than acting like a plain << shift. If the binary form is not
            // longer than n + 1 digits the result is 0. For example, Value 3 ("11") with n 1 gives
            // 0.
            String wDecToBin = null;
            Int64 wBinToDec = 0;

            //10進数を2進数に変換
            wDecToBin = DecToBin(Value);

            //2進数の文字数 > 指定のシフト数+1 の場合のみシフト
            if (n + 1 < wDecToBin.Length)
            {
                //先頭n文字を取り除き、末尾にn個の0を付加
                wDecToBin = API.Mid(wDecToBin, n + 1) + new string('0', n);
                //2進数を10進数に変換
                wBinToDec = BinToDec(wDecToBin);
            }
            return wBinToDec;
        }

        /// <summary>
        /// 16進数を右にシフト
        /// </summary>
        /// <param name="Value">対象の値</param>
        /// <param name="n">シフト数 1～8</param>
        /// <returns>右にnシフトした値</returns>
        public Int64 RollRight(Int64 Value, Byte n)
        {
            // For non-negative values this equals Value >> n: the last n binary digits are cut
            // off. Example: 0x1300 is 13 digits, and dropping 8 leaves "10011", which is 19. If n
            // is at least the digit count the result is 0, and n 0 returns the value unchanged.
            String wDecToBin = null;
            Int64 wBinToDec = 0;

            //10進数を2進数に変換
            wDecToBin = DecToBin(Value);

            //2進数の文字数 > 指定のシフト数 の場合のみシフト
            if (n < wDecToBin.Length)
            {
                wDecToBin = wDecToBin.Substring(0, wDecToBin.Length - n);
                //2進数を10進数に変換
                wBinToDec = BinToDec(wDecToBin);
            }
            return wBinToDec;
        }

        /// <summary>
        /// 一定単位だけのキャンセル
        /// </summary>
        /// <param name="nEqNo"></param>
        public void ReadCancel(int nEqNo)
        {
            // Each online item (CF 1 to 12) of the unit is first set back to its default from the
            // table's seventh column (Com_Skc) and marked as having a value. A fresh read of the
            // same CF range then overwrites those defaults with what the unit returns.
            List<ComRWInf> nItemList = GetItemList(EListType._OnlineRD);

            foreach(ComRWInf comRW in nItemList.ToList())
            {
                for(int i = 0; i <= comRW.DataNo; i++)
                {
                    string skey = Common.GetDicKey(nEqNo, (UInt16)(comRW.nCom + i));
                    DataRD[skey] = Com_Skc[(comRW.nCom + i)];
                    DataEmpty[skey] = false;
                }
            }

            //単位リード
            ThreadReadStart(nEqNo, GetItemList(EListType._INTRD));

            //ループ
            while (ThreadReadState == EThreadState.Processing)
            {
                // Polls every 100 ms and pumps window messages, so the caller blocks here until
                // the read thread finishes or is ended while the UI stays responsive.
                Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// 単位用文字列を作成
        /// </summary>
        /// <param name="nCom">CF値</param>
        public string MakeUnit(int nEqNo, UInt16 nCom)
        {
            // Only CF 6 gets a unit string, from resource tani011. Every other CF returns an empty
            // string.
            string szSubStr = string.Empty;
            string szUnitbuf = Resources.tani011;

            switch (nCom)
            {
                case 6:
                    szSubStr = szUnitbuf;
                    break;
            }

            return szSubStr;
        }

        /// <summary>
        /// モニター1、モニター3からランモードを読み込み
        /// </summary>
        /// <param name="nEqNo"></param>
        public void UpdateStateFlag(int nEqNo)
        {
            // Reads CF 10 (0x000a), block 0, data 0 from the unit through ComCheck. The value is
            // then taken from DataRD under the same unit and CF 10 key and copied into the unit's
            // monitor-1 state.
            Sendcomm.OneItemRead(nEqNo, 0x000a, 0x00, 0x00);
            string sKey = Common.GetDicKey(nEqNo, 10);
            Mon1_StateFlag[nEqNo].IntData = DataRD[sKey];
        }

        /// <summary>
        /// 接続取れた号機番号をListに入れる
        /// </summary>
        public void RunItemArr_update()
        {
            // The list is rebuilt from scratch each call. Unit numbers are 1-based while the loop
            // counter is 0-based. With ConnectCnt 3 and only units 1 and 3 connected, RunItemArr
            // becomes [1, 3]. ConnectCnt above 31 would index past DataConnect.
            RunItemArr.Clear();       //Listの中身を初期化

            for (int i = 0; i < OCK.ConnectCnt; i++)
            {
                if (DataConnect[i+1])
                {
                    RunItemArr.Add((short)(i+1));
                }
            }
        }
        internal List<short> RunItemArr = new List<short>();
        /// <summary>
        /// KMK_Rangeシートからコマンドを辞書データに入れる
        /// </summary>
        public void CreateDictionary()
        {
            string[] csText;

            // The relative file name is resolved against the process's current working directory,
            // not the executable's folder.
            if (File.Exists(@"DadrTHT.dat"))
            {

                var i = 0;
                // 読込に使用する TextFieldParserクラス
                using (TextFieldParser reader = new TextFieldParser(@"DadrTHT.dat"))
                {
                    //区切り文字に「,」を設定
                    reader.Delimiters = new string[] { ",", };

                    //CsvFileをストリームで読み込んで最後まで処理する
                    while (!reader.EndOfData)
                    {
                        csText = reader.ReadFields();

                        // Each CSV row fills one slot of the 13-slot arrays. The columns are name,
                        // key, two hex-coded attribute words (parsed by ConvHexToInt), minimum,
                        // maximum, default and a last value. A 14th row would overrun the arrays,
                        // and a non-numeric column 4 to 7 makes Int16.Parse throw.
                        Com_Mno[i] = csText[0];
                        Com_Kmk[i] = csText[1];
                        Com_Sbt[i] = API.ConvHexToInt(csText[2]);
                        Com_Tbt[i] = API.ConvHexToInt(csText[3]);
                        Com_Min[i] = Int16.Parse(csText[4]);
                        Com_Max[i] = Int16.Parse(csText[5]);
                        Com_Skc[i] = Int16.Parse(csText[6]);
                        Com_Wrn[i] = Int16.Parse(csText[7]);
                        i = i + 1;
                    }
                }
            }
            else
            {
                // Without the item table nothing can be formatted, so the user is told and the
                // process exits with code 0 right here.
                MessageBox.Show(Resources.msg014, Resources.msg000);
                System.Environment.Exit(0);
            }
           
                // ItemCommon is keyed by the second CSV column and built from all 13 slots. A file
                // with fewer rows leaves a null key, and a repeated name makes Dictionary.Add
                // throw.
                ItemCommon = new Dictionary<string, ItemCommonInfo>();
                ItemCommon.Clear();

            for (UInt16 j = 0; j < 13; j++ )
            {
                ItemCommon.Add(Com_Kmk[j], new ItemCommonInfo(j, Com_Sbt[j], Com_Tbt[j], Com_Min[j], Com_Max[j], Com_Skc[j]));
            }

            List<ComRWInf> OnliTemp = GetItemList(EListType._OnlineRD);

            // Seeds every dictionary for units 1 to MaxConnect with CF 1 to 12, each starting at
            // its table default and marked as holding a value. For MaxConnect 2 that is 24 keys
            // per dictionary. Add throws on an existing key, so this method may run only once per
            // manager.
            for (int nCnt = 1; nCnt < SystemXML.Paramater.MaxConnect+1; nCnt++)
            {
                foreach (ComRWInf ri in OnliTemp.ToList())
                {
                    for (int nDataCnt = 0; nDataCnt <= ri.DataNo; nDataCnt++)
                    {
                        UInt16 nComInf = (UInt16)(ri.nCom + nDataCnt);
                        string szKey = Common.GetDicKey(nCnt, nComInf);
                        DataRD.Add(szKey, Com_Skc[nComInf]);
                        DataDefaut.Add(szKey, Com_Skc[nComInf]);
                        DataTemporary.Add(szKey, Com_Skc[nComInf]);
                        DataCopy.Add(szKey, Com_Skc[nComInf]);
                        DataRead.Add(szKey, Com_Skc[nComInf]);
                        DataEmpty.Add(szKey, false);                                
                    }
                }
            }
        }





        /// <summary>
        /// 通信ポートの存在を確認
        /// </summary>
        /// <returns>ポートが存在するか</returns>
        public bool ComHandleChk()
        {
            //シリアルポートに使用可能なポートを問い合わせ
            string szPort = _systemXML.Paramater.CommPort;
            // The configured name must match one of the system's serial port names exactly,
            // including case.
            string[] COM_PORTS = System.IO.Ports.SerialPort.GetPortNames();
            foreach (string szPortName in COM_PORTS.ToList())
            {
                //変数とハードウェア側のポートが一致するかチェック
                if (szPort == szPortName)
                {
                    //存在したらTrueを返す
                    return true;
                }
            }
            // The flag is cleared only when the port is absent. A found port leaves ComPortHandle
            // as it was.
            ComPortHandle = false;
            //存在しなかったらfalseを返す
            return false;
        }

        /// <summary>
        /// 通信ポートの設定
        /// </summary>
        public void LoadComSet(short protocol,
                          string Port,
                          string Speed,
                          Parity Parity,
                          string Databit,
                          StopBits Stopbit,
                          short Timeout,
                          short Sendwait)
        {
            // Each setting is written to STDComm only when it differs, except timeout and send
            // wait, which are always written.
            try
            {
                //プロトコル変更
                if (THTCom.SelectProtocol != protocol)
                {
                    THTCom.SelectProtocol = protocol;
                }

                //パリティー変更
                if (THTCom.Parity != Parity)
                {
                    THTCom.Parity = Parity;
                }

                //ボーレート変更
                if (THTCom.BaudRate != Speed)
                {
                    THTCom.BaudRate = Speed;
                }

                //データ長変更
                if (THTCom.DataBit != Databit)
                {
                    THTCom.DataBit = Databit;
                }

                //ストップビット変更
                if (THTCom.StopBit != Stopbit)
                {
                    THTCom.StopBit = Stopbit;
                }

                //タイムアウト変更
                THTCom.TimeOut = Timeout;

                //送信ウェイト変更
                THTCom.Sendwait = Sendwait;

                //ポート変更
                if (THTCom.Port != Port)
                {
                    // The port is closed before its name changes, so the old port is not left open
                    // under the new setting. It is closed again below whether or not the name
                    // changed.
                    THTCom.PortClose();
                    THTCom.Port = Port;
                }

                //通信ポートクローズ
                THTCom.PortClose();

                //通信ポートチェックしたかのフラグ格納
                ComPortHandle = true;

            }
            catch (Exception exc)
            {
                //例外処理(ポートが無い)
                // The exception is handed to VB's Err, whose number it sets. Only Err number 8012
                // triggers the open-and-close retry. Any other exception is caught here and leaves
                // ComPortHandle as it was.
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(exc);
                if (Microsoft.VisualBasic.Information.Err().Number == 8012)
                {
                    //通信ポートチェックしたかのフラグ格納
                    ComPortHandle = false;

                    // The open-then-close pair runs against the port already configured. If either
                    // call throws here, the exception leaves this method and ComPortHandle stays
                    // false.
                    THTCom.PortOpen();
                    THTCom.PortClose();
                    ComPortHandle = true;
                }
            }
        }




        /// <summary>
        /// プロトコルの切り替え
        /// ※切り替え時の設定は上書き
        /// </summary>
        /// <param name="USBFlg">USB通信か否か</param>
        public void Protocol_Update(bool USBFlg = false)
        {
            //人機個別通信時に2プロトコルにする時は固定
            if(USBFlg == true)
            {
                // The USB path uses fixed single-byte command codes built from byte values, leaves
                // data and byte counts empty, and returns before the protocol switch. The default
                // case below sets the same values.
                OCK.Protcol.SubCode = API.ConvByteToString(0x20);
                OCK.Protcol.ReadCode = API.ConvByteToString(0x20);
                OCK.Protcol.WriteCode = API.ConvByteToString(0x50);
                OCK.Protcol.Datanum = "";
                OCK.Protcol.Bytenum = "";
                return;
            }

            //プロトコル毎に格納する文字列処理
            switch (OCK.Com.Protocol)
            {
                // Shinko uses single-character codes built from byte values, with text counts
                // "0001" and "02". Both Modbus variants use the hex-text function codes 03 (read)
                // and 06 (write). ASCII has sub code "00" and no byte count; RTU has no sub code
                // and byte count "02".
                case OCKP.Protocol.Shinko:
                    OCK.Protcol.SubCode = API.ConvByteToString(0x20);
                    OCK.Protcol.ReadCode = API.ConvByteToString(0x20);
                    OCK.Protcol.WriteCode = API.ConvByteToString(0x50);
                    OCK.Protcol.Datanum = "0001";
                    OCK.Protcol.Bytenum = "02";
                    break;
                case OCKP.Protocol.Modbus_ASCII:
                    OCK.Protcol.SubCode = "00";
                    OCK.Protcol.ReadCode = "03";
                    OCK.Protcol.WriteCode = "06";
                    OCK.Protcol.Datanum = "0001";
                    OCK.Protcol.Bytenum = "";
                    break;
                case OCKP.Protocol.Modbus_RTU:
                    OCK.Protcol.SubCode = "";
                    OCK.Protcol.ReadCode = "03";
                    OCK.Protcol.WriteCode = "06"; 
                    OCK.Protcol.Datanum = "0001";
                    OCK.Protcol.Bytenum = "02";
                    break;
                default:
                    OCK.Protcol.SubCode = API.ConvByteToString(0x20);
                    OCK.Protcol.ReadCode = API.ConvByteToString(0x20);
                    OCK.Protcol.WriteCode = API.ConvByteToString(0x50);
                    OCK.Protcol.Datanum = "";
                    OCK.Protcol.Bytenum = "";
                    break;
            }
        }




        /// <summary>
        /// 表示用の文字列を作成
        /// </summary>
        /// <param name="nEqNo">号機番号</param>
        /// <param name="nCom">CF値</param>
        /// <returns>表示用の文字列</returns>
        public string MakeText(int nEqNo, UInt16 nCom)
        {
            string szSubStr = null;
            short sdigit = 0;
            string szKey = Common.GetDicKey(nEqNo, nCom);

            // Both DataRD and DataEmpty must hold this unit and CF key, or the lookup throws
            // KeyNotFoundException. An empty value is shown as a single space and skips all
            // formatting.
            short sValue = DataRD[szKey];
            if(DataEmpty[szKey])
            {
                return " ";
            }

            // Bits 8 to 12 (mask 7936) are shifted down. When they are zero and bit 13 (8192) is
            // set, the value is a minute count shown as hours:minutes. For example, 135 gives
            // "02:15", and a negative value gives "----".
            Int64 buficom = RollRight((Com_Sbt[nCom] & 7936), 8);     //CF値の上位8目
            //タイマー読み込みあと
            if (buficom == 0 && ((Com_Sbt[nCom] & 8192) == 8192))
            {
                if (sValue < 0) {
                    szSubStr = "----";
                }
                else
                {
                    szSubStr = string.Format("{0:00}:{1:00}", (sValue / 60), (sValue % 60));
                }
                return szSubStr;
                
            }

            //小数点位置を取得
            sdigit = GetDigit(nEqNo, nCom);
            //数値から表示用の文字列を返す
            szSubStr = MakeDigit(sValue, sdigit);

            return szSubStr;
        }

        /// <summary>
        /// 小数点位置から指数を作成
        /// </summary>
        /// <param name="sValue">値</param>
        /// <param name="sDigit">小数点位置</param>
        /// <returns>指数</returns>
        public string MakeDigit(short sValue, short sDigit)
        {
            // Math.Pow returns a double, so the division is floating point. For example, 1234 with
            // sDigit 1 gives 123.4 and "123.4". The F formats use the current culture's decimal
            // separator, and a digit count outside 0 to 4 returns an empty string.
            string szSubStr = string.Empty;

            //受信データのバックアップ保存
            double buf1 = sValue / Math.Pow(10, sDigit);

            switch (sDigit)
            {
                case 0:
                    szSubStr = string.Format("{0:F0}", buf1);
                    break;
                case 1:
                    szSubStr = string.Format("{0:F1}", buf1);
                    break;
                case 2:
                    szSubStr = string.Format("{0:F2}", buf1);
                    break;
                case 3:
                    szSubStr = string.Format("{0:F3}", buf1);
                    break;
                case 4:
                    szSubStr = string.Format("{0:F4}", buf1);
                    break;
            }

            return szSubStr;
        }

        /// <summary>
        /// 小数点を求める
        /// </summary>
        /// <param name="nCom">CF値</param>
        /// <returns>小数点位置</returns>
        public Int16 GetDigit(int nEqNo, int nCom)
        {
            Int16 nDigit = 0;
            Int64 sht1;
            // A shift of 0 leaves the value as is, so this is just the low three bits of the
            // attribute word. Values 1 to 3 are fixed decimal counts, 4 depends on the unit's
            // input, and 0 or 5 to 7 give 0.
            Int64 bufiCom = RollRight(Com_Sbt[nCom] & 7, 0);

            switch (bufiCom)    //CF値の下位1桁
            {
                case 0:
                    //整数
                    if ((Com_Sbt[nCom] & 0x2000) == 0)
                    {
                        //; ﾀｲﾏｰ(--:--)はsrt_int = ﾌﾟﾛｽｱｯﾌﾟﾀｲﾏ=0と共通(差別化するためにINT=0に) 
                        //; ﾀｲﾏｰ(00:00)はsrt_int = ﾀｲﾏ=1
                        nDigit = 0;
                    }
                    else
                    {
                        nDigit = 0;
                    }
                    break;

                //小数点1桁
                case 1:
                    nDigit = 1;
                    break;

                //小数点2桁
                case 2:
                    nDigit = 2;
                    break;

                //小数点3桁
                case 3:
                    nDigit = 3;
                    break;

                case 4:
                    // For the input-dependent case, bits 3 to 7 (mask 248) pick the rule. Example:
                    // attribute 44 has low bits 4 and (44 & 248) >> 3 = 5, so the unit's sensor
                    // type decides. A sensor type of 7 then yields 1 decimal.
                    sht1 = RollRight(Com_Sbt[nCom] & 248, 3);
                    switch (sht1)
                    {
                        //5の時は入力レンジによって小数点位置を変える
                        case 5:
                            // OCK.UDS must already be assigned and be longer than nEqNo, because
                            // sensor type and decimal position are read from it for this unit.
                            switch (OCK.UDS[nEqNo].Sensor)
                            {
                                case 1:
                                case 7:
                                case 11:
                                case 12:
                                case 16:
                                case 22:
                                case 26:
                                case 27:
                                case 30:
                                case 31:
                                case 32:
                                case 33:
                                case 34:
                                case 35:
                                    nDigit = 1;
                                    break;
                                default:
                                    nDigit = 0;
                                    break;
                            }
                            break;
                        //19,28,29の時は入力レンジによって小数点位置を変える
                        case 19:
                        case 28:
                        case 29:
                            switch (OCK.UDS[nEqNo].Sensor)
                            {
                                case 30:
                                case 31:
                                case 32:
                                case 33:
                                case 34:
                                case 35:
                                    // For these sensor types the unit's own configured decimal
                                    // position is used instead of a fixed count.
                                    nDigit = OCK.UDS[nEqNo].Digit;
                                    break;
                                default:
                                    nDigit = 1;
                                    break;
                            }
                            break;
                        //7,22の時は入力レンジによって小数点位置を変える
                        case 7:
                        case 22:
                            switch (OCK.UDS[nEqNo].Sensor)
                            {
                                case 1:
                                case 7:
                                case 11:
                                case 12:
                                case 16:
                                case 22:
                                case 26:
                                case 27:
                                    nDigit = 1;
                                    break;
                                case 30:
                                case 31:
                                case 32:
                                case 33:
                                case 34:
                                case 35:
                                    nDigit = OCK.UDS[nEqNo].Digit;
                                    break;
                                default:
                                    nDigit = 0;
                                    break;
                            }
                            break;
                        //比率レンジ，比レンジなら小数点1桁
                        case 17:
                        case 18:
                            // Group 17 and 18 items depend on the unit's CF 107 value in DataRD,
                            // which must exist. A value of 2 forces 1 decimal; otherwise the
                            // unit's configured position applies.
                            if (DataRD[Common.GetDicKey(nEqNo, 107)] == 2)
                            {
                                nDigit = 1;
                            }
                            else
                            {
                                nDigit = OCK.UDS[nEqNo].Digit;
                            }
                            break;

                        default:
                            nDigit = OCK.UDS[nEqNo].Digit;
                            break;
                    }
                    break;
                default:
                    nDigit = 0;
                    break;
            }

            return nDigit;
        }

        /// <summary>
        /// 表示範囲を作成
        /// </summary>
        /// <param name="nEqNo">号機番号</param>
        /// <param name="nCom">対象のinf.nCom(CF値)</param>
        /// <returns>範囲,小数点位置</returns>
        public RANGE MakeRange(int nEqNo, UInt16 nCom)
        {
            RANGE ret;
            ret = new RANGE();
            float max = 0;
            float min = 0;
            UInt16 com_buf;
            string key_buf = string.Empty;

            // Bits 3 to 7 of the attribute word are shifted down. Only when they are zero are
            // Upper and Lower filled; any other group returns 0 to 0 with a decimal position.
            Int64 sht1 = RollRight((Com_Sbt[nCom] & 248), 3);     //CF値の上位4桁


            //入力レンジの場合だけ特殊処理
            if (sht1 == 0)
            {
                //入力センサのみ2つになるので分割し、実値が入ってるDataRDからリード
                if (nCom == 2)  //入力センサ
                {
                    // CF 2's range follows the stored value of CF 1 for the same unit. A CF 1
                    // value of 0 gives 0 to 30, and any other value gives 1 to 31.
                    com_buf = 1;    //入力端子用にする
                    key_buf = Common.GetDicKey(nEqNo, com_buf);
                    if (DataRD[key_buf] == 0)
                    {
                        max = 30;
                        min = 0;
                    }
                    else
                    {
                        max = 31;
                        min = 1;
                    }
                }
                else
                {
                    // Other plain items take their limits straight from the item table's minimum
                    // and maximum columns.
                    max = Com_Max[nCom];
                    min = Com_Min[nCom];
                    
                }
            }

            ret.Upper = max;
            ret.Lower = min;
            // The decimal position is always filled, even when the range stays 0 to 0.
            ret.Digit = GetDigit(nEqNo, nCom);

            return ret;
        }

        /// <summary>
        /// プリント前のスクリーンショットをしておく
        /// </summary>
        public void Printset(object sender)
        {
            try
            {
                // Anything other than a Form makes this return with nothing printed.
                Form win = sender as Form;
                if (win == null) return;

                // The window is raised and repainted, then Alt+PrintScreen is sent so the active
                // window's image goes to the clipboard. The earlier TopMost value is then
                // restored. The 100 ms pause gives the clipboard time to fill before it is read.
                bool bTopMost = win.TopMost;
                win.TopMost = true;
                win.Refresh();
                System.Threading.Thread.Sleep(40);
                System.Windows.Forms.SendKeys.SendWait("%{PRTSC}");
                win.TopMost = bTopMost;
                System.Threading.Thread.Sleep(100);

                // The previous capture is released before being replaced. If the clipboard holds
                // no image, the method ends before any dialog appears.
                _printScreen?.Dispose();
                _printScreen = null;
                if (Clipboard.ContainsImage())
                {
                    _printScreen = Clipboard.GetData(DataFormats.Bitmap) as Image;
                }

                if (_printScreen == null)
                {
                    return;
                }

                using (PrintDocument doc = new PrintDocument())
                {
                    // The page is set to landscape, and A4 is chosen when the printer lists it.
                    // Margins are in hundredths of an inch.
                    doc.DefaultPageSettings.Landscape = true;

                    foreach (PaperSize size in doc.PrinterSettings.PaperSizes)
                    {
                        if (size.Kind == PaperKind.A4)
                        {
                            doc.PrinterSettings.DefaultPageSettings.PaperSize = size;
                            break;
                        }
                    }

                    doc.DefaultPageSettings.Margins.Top = 20;
                    doc.DefaultPageSettings.Margins.Bottom = 20;
                    doc.DefaultPageSettings.Margins.Left = 30;
                    doc.DefaultPageSettings.Margins.Right = 20;

                    using (PrintDialog pDialog = new PrintDialog())
                    {
                        pDialog.Document = doc;
                        // The dialog allows only page 1, with current-page, page-range and
                        // selection choices turned off.
                        pDialog.AllowCurrentPage = false;
                        pDialog.AllowSomePages = false;
                        pDialog.AllowSelection = false;
                        pDialog.PrinterSettings.MinimumPage = 1;
                        pDialog.PrinterSettings.MaximumPage = MAX_PAGE_COUNT;
                        pDialog.PrinterSettings.FromPage = 1;
                        pDialog.PrinterSettings.ToPage = 1;
                        pDialog.UseEXDialog = true;

                        if (pDialog.ShowDialog(win) != DialogResult.OK)
                        {
                            return;
                        }

                        // This sets the first page counter after the dialog. The BeginPrint
                        // handler below resets it again to FromPage before each rendering.
                        switch (pDialog.PrinterSettings.PrintRange)
                        {
                            case PrintRange.AllPages:
                                _pageNumber = 1;
                                doc.PrinterSettings.FromPage = 1;
                                doc.PrinterSettings.ToPage = 1;
                                break;
                            case PrintRange.CurrentPage:
                                _pageNumber = 1;
                                doc.PrinterSettings.FromPage = 1;
                                doc.PrinterSettings.ToPage = 1;
                                break;
                            case PrintRange.Selection:
                                _pageNumber = 2;
                                doc.PrinterSettings.FromPage = 2;
                                doc.PrinterSettings.ToPage = 3;
                                break;
                            case PrintRange.SomePages:
                                _pageNumber = pDialog.PrinterSettings.FromPage;
                                break;
                        }
                    }

                    // The copy and page counters restart before each rendering of the document
                    // (the preview's, and the print from its window), and doc_PrintPage counts
                    // from them.
                    doc.BeginPrint += (s, ev) => { _copyNumber = 1; _pageNumber = doc.PrinterSettings.FromPage; };
                    // Printing happens only through the preview window. The handler is detached
                    // once that window closes and before the document is disposed.
                    doc.PrintPage += doc_PrintPage;


                    using (PrintPreviewDialog ppDialog = new PrintPreviewDialog())
                    {
                        ppDialog.Document = doc;
                        ppDialog.StartPosition = FormStartPosition.CenterScreen;
                        ppDialog.Size = new Size(800, 600);
                        ppDialog.ShowIcon = false;
                        ppDialog.ShowDialog(win);
                    }

                    doc.PrintPage -= doc_PrintPage;
                }
            }
            catch (Exception ex)
            {
                // Any failure during capture, dialogs or preview is shown to the user with this
                // method's name as the caption.
                MessageBox.Show(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// スクリーンショットで取得した画像を下記のサイズに調整を行い印刷画像に貼り付け
        /// </summary>
        private void doc_PrintPage(object sender, PrintPageEventArgs e)
        {
            // The whole capture is stretched into a fixed 1024 by 768 area at (80, 30) in the
            // page's graphics units, without keeping its aspect ratio.
            Rectangle srcRec = new Rectangle(0, 0, _printScreen.Width, _printScreen.Height);
            Rectangle desRec = new Rectangle(80, 30, 1024, 768);

            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
            e.Graphics.DrawImage(_printScreen, desRec, srcRec, GraphicsUnit.Pixel);

            //部単位で印刷する場合
            if (e.PageSettings.PrinterSettings.Collate)
            {
                //残りのページがある場合
                if (_pageNumber < e.PageSettings.PrinterSettings.ToPage)
                {
                    //印刷する
                    e.HasMorePages = true;
                    _pageNumber++;
                }
                else if (_copyNumber < e.PageSettings.PrinterSettings.Copies)
                {
                    //印刷する
                    e.HasMorePages = true;
                    _pageNumber = e.PageSettings.PrinterSettings.FromPage;
                    _copyNumber++;
                }
                else
                {
                    //印刷しない
                    e.HasMorePages = false;
                }
            }
            //ページ単位で印刷する場合
            else
            {
                //残りの部数がある場合
                if (_copyNumber < e.PageSettings.PrinterSettings.Copies)
                {
                    //印刷する
                    e.HasMorePages = true;
                    _copyNumber++;
                }
                else if (_pageNumber < e.PageSettings.PrinterSettings.ToPage)
                {
                    e.HasMorePages = true;
                    _copyNumber = 1;
                    _pageNumber++;
                }
                else
                {
                    //印刷しない
                    e.HasMorePages = false;
                }
            }
        }

        /// <summary>
        /// OCK is a struct field, so statements like OCK.Protcol.SubCode = ... change this
        /// manager's copy in place. Its PID and UDS arrays stay null until they are assigned.
        /// </summary>
        internal OCKTYPE OCK;
        internal ComCheck Sendcomm;
        internal logging Logging;

        public void Monitor_end()
        {
            try
            {
                // The steps run in order: save the system settings, stop regular reading, then
                // close the port and drop the STDComm reference. An exception at any step skips
                // the rest and is shown in a message box.
                this.SystemXML.Write();
                ThreadRegularReadingEnd();
                THTCom.PortClose();                
                THTCom = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        public string GetEqAddr(int nNo)
        {
            // Shinko addresses are one character built from byte 0x20 + nNo - 1, so unit 1 is byte
            // 0x20 and unit 3 is byte 0x22. Other protocols use two lowercase hex digits, for
            // example 10 gives "0a" and 31 gives "1f".
            if(OCK.Com.Protocol == OCKP.Protocol.Shinko)
            {
                return API.ConvByteToString((byte)(0x20 + nNo - 1));
            }

            return string.Format("{0:x2}", nNo);
        }

        #endregion
    }
}
