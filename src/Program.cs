using System;
using System.Windows.Forms;
using System.IO;
using System.Linq;


namespace SimpleRegression
{
	public static class Program
	{
		/// <summary>
		/// Started as SimpleRegression.exe DATA.csv REPORT.txt. DATA.csv has the column names X,Y
		/// on its first line and a pair x,y on every further line.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			string[] lines = File.ReadAllLines(args[0]).Where(l => l.Trim() != "").ToArray();
			string[] names = lines[0].Split(',');
			string[][] rows = lines.Skip(1).Select(l => l.Split(',')).ToArray();
			
			Module1.xData = rows.Select(c => double.Parse(c[0])).ToArray();
			Module1.yData = rows.Select(c => double.Parse(c[1])).ToArray();
			Module1.count = rows.Length;
			Module1.residualDf = Module1.count - 2;
			Module1.xLower = Module1.xData.Min();
			Module1.xUpper = Module1.xData.Max();
			Module1.yLower = Module1.yData.Min();
			Module1.yUpper = Module1.yData.Max();
			
			using (StreamWriter fout = new StreamWriter(args[1])) {
				DrawLine form = new DrawLine();
				form.SetForm(form, fout);
				form.SetValue(names[0].Trim(), names[1].Trim());
				Application.Run(form);
			}
		}
	}
}
