/*
 * Runs a modal scan over station numbers 1 to MaxConnect using the serial settings saved in
 * SystemXML. Load copies those settings into the port, sets searchflg and shows the values. Shown
 * then steps through each station number and calls UpdateStateFlag for it. When the loop finishes,
 * it sets ConnectCnt, calls RunItemArr_update and closes with OK. Cancel or any close clears
 * searchflg, and the loop checks that flag after each DoEvents so it can stop early.
 */
using System;
using System.Windows.Forms;


namespace JALLEZA
{
	/// <summary>
	/// 通訊搜尋子畫面
	/// </summary>
	public partial class formSubDisp_Search : Form
	{
		/// <summary>
		/// The task manager passed to the constructor; every handler reads or writes its searchflg
		/// and communication settings.
		/// </summary>
		private TaskMgr _task;
		
		#region 初始化

		/// <summary>
		/// 初始化語言
		/// </summary>
		private void InitLang_formSubDisp_Search()
		{
			Text   = JALLEZA.Properties.Resources.msg000;
			btncancel.Text   = Properties.Resources.SettingName_002_button1;        // Cancel

			lbl3.Text = Properties.Resources.SubDisp_Search_Label3;
			lbl4.Text = Properties.Resources.SubDisp_Search_Label4;
		}

		/// <summary>
		/// 建構
		/// </summary>
		public formSubDisp_Search(TaskMgr task)
		{
			InitializeComponent();
			InitLang_formSubDisp_Search();
			
			_task = task;
		}

		#endregion

		#region 驅動
		
		/// <summary>
		/// 子畫面啟動
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void formSubDisp_Search_Load(object sender, EventArgs e)
		{
			// Set before the scan so the Shown loop keeps running until Cancel or FormClosing
			// clears it.
			_task.searchflg=true;
			// Applied first so the labels below show the values just loaded into the port
			// settings.
			SetComParameter();

			Lbl_Protocol.Text=_task.SystemXML.Paramater.CommProtocol;
			Lbl_Port.Text=_task.OCK.Com.Port;
			Lbl_Speed.Text=_task.OCK.Com.Speed;
			Lbl_Databit.Text=_task.OCK.Com.Databit;
			Lbl_Parity.Text=_task.OCK.Com.Parity.ToString();
			Lbl_Stopbit.Text=_task.OCK.Com.Stopbit.ToString();
		}

		/// <summary>
		/// 子畫面顯示後依序搜尋各號機
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void formSubDisp_Search_Shown(object sender, EventArgs e)
		{
			// Inclusive bounds; if MaxConnect is 0 the loop is skipped and the form closes with OK
			// at once.
			for(int i=1;i<=_task.SystemXML.Paramater.MaxConnect;i++)
			{
				Lbl_No.Text=i.ToString();
				// Lets the station label repaint and lets a Cancel click run between stations;
				// without it the window stays frozen until the whole scan ends.
				Application.DoEvents();
				// Cancel, handled inside DoEvents, has closed the dialog.
				if(!_task.searchflg)
				{
					return;
				}
				_task.UpdateStateFlag(i);
			}

			// Set to the configured maximum, not to the number of stations that answered.
			_task.OCK.ConnectCnt=_task.SystemXML.Paramater.MaxConnect;
			_task.RunItemArr_update();

			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		#endregion
		
		#region 指令按鍵
		/// <summary>
		/// 取消
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btncancel_Click(object sender, EventArgs e)
		{
			// Reapplies the saved settings before the scan flag is cleared.
			SetComParameter();

			//====================
			_task.searchflg=false;

			//NG並關閉視窗
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
		#endregion

		/// <summary>
		/// 套用儲存的通訊參數
		/// </summary>
		private void SetComParameter()
		{
			//重設通訊參數
			string str;
			str = _task.SystemXML.Paramater.CommProtocol;
			switch (str) 
			{
				// Any unlisted protocol name falls back to Shinko.
				case "Shinko":
					_task.OCK.Com.Protocol=OCKP.Protocol.Shinko;
					break;
				case "Modbus ASCII":
					_task.OCK.Com.Protocol=OCKP.Protocol.Modbus_ASCII;
					break;
				case "Modbus RTU":
					_task.OCK.Com.Protocol=OCKP.Protocol.Modbus_RTU;
					break ;
				default:
					_task.OCK.Com.Protocol=OCKP.Protocol.Shinko;
					break ;
			}

			_task.OCK.Com.Port=_task.SystemXML.Paramater.CommPort;
			_task.OCK.Com.Speed=_task.SystemXML.Paramater.CommSpeed;

			str =_task.SystemXML.Paramater.CommDatabitParity;
			switch (str) 
			{
				case "8 none":
					_task.OCK.Com.Parity=System.IO.Ports.Parity.None;_task.OCK.Com.Databit="8";	break;
				case "7 none":
					_task.OCK.Com.Parity=System.IO.Ports.Parity.None;_task.OCK.Com.Databit="7";		break;
				case "8 even":
					_task.OCK.Com.Parity=System.IO.Ports.Parity.Even;_task.OCK.Com.Databit="8";		break;
				case "7 even":
					_task.OCK.Com.Parity=System.IO.Ports.Parity.Even;_task.OCK.Com.Databit="7";		break;
				case "8 odd":
					_task.OCK.Com.Parity=System.IO.Ports.Parity.Odd;_task.OCK.Com.Databit="8";		break;
				case "7 odd":
					_task.OCK.Com.Parity=System.IO.Ports.Parity.Odd;_task.OCK.Com.Databit="7";		break;
				// An unlisted combination falls back to 7 data bits with even parity.
				default:
					_task.OCK.Com.Parity=System.IO.Ports.Parity.Even;_task.OCK.Com.Databit="7";		break;

			}

			// Zero gives one stop bit; any other value gives two.
			if(_task.SystemXML.Paramater.CommStop==0)
			{
				_task.OCK.Com.Stopbit=System.IO.Ports.StopBits.One;
			}
			else
			{
				_task.OCK.Com.Stopbit=System.IO.Ports.StopBits.Two;
			}

			// Convert.ToInt16 throws an OverflowException if the saved timeout is above 32767.
			_task.OCK.Com.TimeOut =Convert.ToInt16(_task.SystemXML.Paramater.CommTimeout);
			_task.OCK.Com.Sendwait=0;

			_task.Protocol_Update(false);

			// Passes the values set above, so it must come after every field has been assigned.
			_task.LoadComSet(_task.OCK.Com.Protocol,_task.OCK.Com.Port,_task.OCK.Com.Speed,_task.OCK.Com.Parity,_task.OCK.Com.Databit,
				_task.OCK.Com.Stopbit,_task.OCK.Com.TimeOut,_task.OCK.Com.Sendwait);
		}

		/// <summary>
		/// Runs on every close, including the OK close in Shown, so searchflg is false once the
		/// form is gone.
		/// </summary>
		private void formSubDisp_Search_FormClosing(object sender, FormClosingEventArgs e)
		{
			//----------------------------------------
			//	搜尋常駐查核旗號OFF
			//----------------------------------------
			_task.searchflg=false;
		}
	}
}
