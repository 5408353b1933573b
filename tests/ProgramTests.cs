using System;
using System.Windows.Forms;
using System.IO;
using Xunit;


namespace SimpleRegression
{
	/// <summary>
	/// Starts the program through Program.Main and clicks its buttons once the window is idle.
	/// All tests are in one class, since they share Module1 and the message loop.
	/// </summary>
	public class ProgramTests
	{
		private static string Run(string csv, Action<Form> clicks)
		{
			string data = Path.GetTempFileName();
			string report = Path.GetTempFileName();
			File.WriteAllText(data, csv);
			EventHandler idle = null;
			idle = delegate {
				Application.Idle -= idle;
				clicks(Application.OpenForms[0]);
			};
			Application.Idle += idle;
			Program.Main(new[] { data, report });
			return File.ReadAllText(report);
		}
		
		private static void Click(Form form, string name)
		{
			((Button)form.Controls[name]).PerformClick();
		}
		
		[Fact]
		public void DrawThenCloseWritesTheReport()
		{
			string report = Run("height,weight\n150,45\n160,52\n165,58\n170,61\n175,67\n180,72\n", form => {
				Click(form, "buttonDraw");
				Click(form, "buttonClose");
			});
			
			Assert.Contains("Y = -91.78571 + 0.90571 * X", report);
			Assert.Contains("R^2 = 0.991", report);
			Assert.Contains("  r = 0.996", report);
			Assert.Contains("t = 21.063   df = 4   p_left = 0.99998   p_right = 0.00002", report);
			Assert.Contains("F = 443.660   df1 = 1   df2 = 4   p = 0.00003", report);
			Assert.Contains("b1 の 95% 信頼区間 = [0.786, 1.025]", report);
		}
		
		[Fact]
		public void RedrawTakesTheTypedLimitAndKeepsTheFirstReport()
		{
			string report = Run("x,y\n\n1,10\n2,8\n3,7\n4,4\n5,3\n", form => {
				Click(form, "buttonDraw");
				form.Controls["textBoxXU"].Text = "8";
				Click(form, "buttonDraw");
				Click(form, "buttonClose");
			});
			
			Assert.Equal(8.0, Module1.xUpper);
			Assert.Contains("  r = -0.", report);
			Assert.Equal(report.IndexOf("Y = "), report.LastIndexOf("Y = "));
		}
		
		[Fact]
		public void SaveWritesABitmapOnlyAfterDraw()
		{
			string chart = Path.GetTempFileName() + ".bmp";
			Exception error = null;
			Run("x,y\n1,2\n2,3\n3,5\n", form => {
				// A dialog that opens is accepted, with the chart's name typed into the save
				// dialog's focused box, as a user would do.
				EventHandler accept = delegate {
					Form open = Application.OpenForms[Application.OpenForms.Count - 1];
					if (open != form) {
						if (open.ActiveControl is ComboBox) {
							open.ActiveControl.Text = chart;
						}
						open.AcceptButton.PerformClick();
					}
				};
				Application.Idle += accept;
				error = Record.Exception(() => Click(form, "buttonSave"));
				Click(form, "buttonDraw");
				Click(form, "buttonSave");
				Application.Idle -= accept;
				Click(form, "buttonClose");
			});
			
			Assert.Null(error);
			Assert.Equal("BM", File.ReadAllText(chart).Substring(0, 2));
		}
	}
}
