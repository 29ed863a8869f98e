namespace JALLEZA
{
	partial class formSubDisp_Search
	{
		/// <summary>
		/// 設計工具所需的變數。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 清除任何使用中的資源。
		/// </summary>
		/// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form 設計工具產生的程式碼

		/// <summary>
		/// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formSubDisp_Search));
			this.Lbl_Protocol = new System.Windows.Forms.Label();
			this.Lbl_Stopbit = new System.Windows.Forms.Label();
			this.Lbl_Databit = new System.Windows.Forms.Label();
			this.Lbl_Parity = new System.Windows.Forms.Label();
			this.Lbl_No = new System.Windows.Forms.Label();
			this.Lbl_Speed = new System.Windows.Forms.Label();
			this.Lbl_Port = new System.Windows.Forms.Label();
			this.lbl3 = new System.Windows.Forms.Label();
			this.lbl4 = new System.Windows.Forms.Label();
			this.btncancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// Lbl_Protocol
			// 
			this.Lbl_Protocol.BackColor = System.Drawing.Color.White;
			this.Lbl_Protocol.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.Lbl_Protocol, "Lbl_Protocol");
			this.Lbl_Protocol.Name = "Lbl_Protocol";
			// 
			// Lbl_Stopbit
			// 
			this.Lbl_Stopbit.BackColor = System.Drawing.Color.White;
			this.Lbl_Stopbit.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.Lbl_Stopbit, "Lbl_Stopbit");
			this.Lbl_Stopbit.Name = "Lbl_Stopbit";
			// 
			// Lbl_Databit
			// 
			this.Lbl_Databit.BackColor = System.Drawing.Color.White;
			this.Lbl_Databit.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.Lbl_Databit, "Lbl_Databit");
			this.Lbl_Databit.Name = "Lbl_Databit";
			// 
			// Lbl_Parity
			// 
			this.Lbl_Parity.BackColor = System.Drawing.Color.White;
			this.Lbl_Parity.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.Lbl_Parity, "Lbl_Parity");
			this.Lbl_Parity.Name = "Lbl_Parity";
			// 
			// Lbl_No
			// 
			this.Lbl_No.BackColor = System.Drawing.Color.White;
			this.Lbl_No.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.Lbl_No, "Lbl_No");
			this.Lbl_No.Name = "Lbl_No";
			// 
			// Lbl_Speed
			// 
			this.Lbl_Speed.BackColor = System.Drawing.Color.White;
			this.Lbl_Speed.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.Lbl_Speed, "Lbl_Speed");
			this.Lbl_Speed.Name = "Lbl_Speed";
			// 
			// Lbl_Port
			// 
			this.Lbl_Port.BackColor = System.Drawing.Color.White;
			this.Lbl_Port.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.Lbl_Port, "Lbl_Port");
			this.Lbl_Port.Name = "Lbl_Port";
			// 
			// lbl3
			// 
			resources.ApplyResources(this.lbl3, "lbl3");
			this.lbl3.Name = "lbl3";
			// 
			// lbl4
			// 
			resources.ApplyResources(this.lbl4, "lbl4");
			this.lbl4.Name = "lbl4";
			// 
			// btncancel
			// 
			resources.ApplyResources(this.btncancel, "btncancel");
			this.btncancel.Name = "btncancel";
			this.btncancel.UseVisualStyleBackColor = true;
			this.btncancel.Click += new System.EventHandler(this.btncancel_Click);
			// 
			// formSubDisp_Search
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(215)))), ((int)(((byte)(166)))));
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.btncancel);
			this.Controls.Add(this.lbl3);
			this.Controls.Add(this.lbl4);
			this.Controls.Add(this.Lbl_Protocol);
			this.Controls.Add(this.Lbl_Stopbit);
			this.Controls.Add(this.Lbl_Databit);
			this.Controls.Add(this.Lbl_Parity);
			this.Controls.Add(this.Lbl_No);
			this.Controls.Add(this.Lbl_Speed);
			this.Controls.Add(this.Lbl_Port);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "formSubDisp_Search";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formSubDisp_Search_FormClosing);
			this.Load += new System.EventHandler(this.formSubDisp_Search_Load);
			this.Shown += new System.EventHandler(this.formSubDisp_Search_Shown);
			this.ResumeLayout(false);

		}

		#endregion

		internal System.Windows.Forms.Label Lbl_Protocol;
		internal System.Windows.Forms.Label Lbl_Stopbit;
		internal System.Windows.Forms.Label Lbl_Databit;
		internal System.Windows.Forms.Label Lbl_Parity;
		internal System.Windows.Forms.Label Lbl_No;
		internal System.Windows.Forms.Label Lbl_Speed;
		internal System.Windows.Forms.Label Lbl_Port;
		internal System.Windows.Forms.Label lbl3;
		internal System.Windows.Forms.Label lbl4;
		private System.Windows.Forms.Button btncancel;
	}
}
