using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security;
using System.Security.Policy;
using System.Security.Permissions;

namespace FrmCfg
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : Form
	{
		private System.ComponentModel.Container components = null;

        public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region  Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{           
            // Managed components are released only on an explicit Dispose, not from the finalizer.
            if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			// The base class must still release the window handle in both cases.
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Name = "Form1";
			this.Text = "Form1";
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Run blocks until the form closes. Windows Forms needs the STA thread set by the
			// attribute above.
			Application.Run(new Form1());
		}
	}
}
