/*
 * Runs Form1's private static Main on the test thread, and a one-shot Idle handler captures,
 * checks and closes the first open form so that Main's loop returns.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace FrmCfg.Tests
{
	public class Form1Tests
	{
		[Fact]
		public void MainShowsForm1UntilItIsClosed()
		{
			Form shown = null;
			bool visible = false;
			EventHandler idle = null;
			idle = (sender, e) =>
			{
				// Unhooks first so the handler runs only once.
				Application.Idle -= idle;
				shown = Application.OpenForms[0];
				visible = shown.Visible;
				shown.Close();
			};
			Application.Idle += idle;

			typeof(Form1).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

			Assert.IsType<Form1>(shown);
			Assert.True(visible);
			Assert.Equal("Form1", shown.Text);
			Assert.Equal(273, shown.ClientSize.Height);
			Assert.True(shown.IsDisposed);
		}
	}
}
