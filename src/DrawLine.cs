/*
 * Plots paired data kept in Module1 static fields as a scatter chart, fits a least-squares line of
 * yData on xData, draws that line clipped to the Y limits, and writes regression statistics to a
 * text writer. The caller hands over a parent form and StreamWriter through SetForm and fills the
 * limit boxes and axis labels through SetValue, before Draw or Close is used. Each Draw rereads
 * the four limit boxes into Module1, recomputes the pixel frame x0..x1, y0..y1 that PosX and PosY
 * use, and redraws onto a new bitmap. Save writes that bitmap out as a BMP file, and Close closes
 * the writer and then the parent form.
 */
using System;
using System.Windows.Forms;
using System.IO;


namespace SimpleRegression
{
	public class DrawLine : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxXU;
		private System.Windows.Forms.TextBox textBoxXL;
		private System.Windows.Forms.TextBox textBoxYL;
		private System.Windows.Forms.TextBox textBoxYU;
		private System.Windows.Forms.Button buttonDraw;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Parent form set by SetForm; the Close button closes it.
		/// </summary>
		private Form pf;
		/// <summary>
		/// Writer that receives the statistics text; the Close button closes it.
		/// </summary>
		private StreamWriter fout;
		/// <summary>
		/// Graphics over the current pictureBox1 image, rebuilt on every Draw and used by plot.
		/// </summary>
		private System.Drawing.Graphics g;
		private System.Drawing.Pen pn1;
		/// <summary>
		/// Radius of each plotted point, set by Draw to 1% of the picture height.
		/// </summary>
		private int size_r;
		/// <summary>
		/// Pixel bounds of the plot area: y0 is the bottom row (90% of height) and y1 the top row
		/// (15%).
		/// </summary>
		private int x0, x1, y0, y1;
		public string labelX, labelY;
		/// <summary>
		/// Stays 0 until the first Draw writes the statistics, then 1, so later redraws do not
		/// append them to fout again.
		/// </summary>
		public int ck_draw;
		
		public DrawLine()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.buttonClose = new Button();
			this.label1 = new Label();
			this.label2 = new Label();
			this.label3 = new Label();
			this.label4 = new Label();
			this.textBoxXU = new TextBox();
			this.textBoxXL = new TextBox();
			this.textBoxYL = new TextBox();
			this.textBoxYU = new TextBox();
			this.buttonDraw = new Button();
			this.buttonSave = new Button();
			this.pictureBox1 = new PictureBox();
			this.saveFileDialog1 = new SaveFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			//
			// buttonClose
			//
			this.buttonClose.Location = new System.Drawing.Point(12, 434);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 23);
			this.buttonClose.TabIndex = 6;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(54, 12);
			this.label1.TabIndex = 1;
			this.label1.Text = "X-軸上限";
			//
			// label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(3, 76);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(54, 12);
			this.label2.TabIndex = 2;
			this.label2.Text = "X-軸下限";
			//
			// label3
			//
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(3, 139);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(54, 12);
			this.label3.TabIndex = 3;
			this.label3.Text = "Y-軸上限";
			//
			// label4
			//
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(3, 190);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(54, 12);
			this.label4.TabIndex = 4;
			this.label4.Text = "Y-軸下限";
			//
			// textBoxXU
			//
			this.textBoxXU.Location = new System.Drawing.Point(5, 34);
			this.textBoxXU.Name = "textBoxXU";
			this.textBoxXU.Size = new System.Drawing.Size(100, 19);
			this.textBoxXU.TabIndex = 0;
			//
			// textBoxXL
			//
			this.textBoxXL.Location = new System.Drawing.Point(5, 91);
			this.textBoxXL.Name = "textBoxXL";
			this.textBoxXL.Size = new System.Drawing.Size(100, 19);
			this.textBoxXL.TabIndex = 1;
			//
			// textBoxYL
			//
			this.textBoxYL.Location = new System.Drawing.Point(5, 205);
			this.textBoxYL.Name = "textBoxYL";
			this.textBoxYL.Size = new System.Drawing.Size(100, 19);
			this.textBoxYL.TabIndex = 3;
			//
			// textBoxYU
			//
			this.textBoxYU.Location = new System.Drawing.Point(5, 154);
			this.textBoxYU.Name = "textBoxYU";
			this.textBoxYU.Size = new System.Drawing.Size(100, 19);
			this.textBoxYU.TabIndex = 2;
			//
			// buttonDraw
			//
			this.buttonDraw.Location = new System.Drawing.Point(12, 267);
			this.buttonDraw.Name = "buttonDraw";
			this.buttonDraw.Size = new System.Drawing.Size(75, 23);
			this.buttonDraw.TabIndex = 4;
			this.buttonDraw.Text = "Draw";
			this.buttonDraw.UseVisualStyleBackColor = true;
			this.buttonDraw.Click += new System.EventHandler(this.buttonDraw_Click);
			//
			// buttonSave
			//
			this.buttonSave.Location = new System.Drawing.Point(12, 346);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(75, 23);
			this.buttonSave.TabIndex = 5;
			this.buttonSave.Text = "Save";
			this.buttonSave.UseVisualStyleBackColor = true;
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			//
			// pictureBox1
			//
			this.pictureBox1.Location = new System.Drawing.Point(242, 115);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(100, 50);
			this.pictureBox1.TabIndex = 13;
			this.pictureBox1.TabStop = false;
			//
			// DrawLine
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(627, 551);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.buttonDraw);
			this.Controls.Add(this.textBoxYU);
			this.Controls.Add(this.textBoxYL);
			this.Controls.Add(this.textBoxXL);
			this.Controls.Add(this.textBoxXU);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonClose);
			this.Name = "DrawLine";
			this.Text = "DrawLine";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
			
		}
		
		/// <summary>
		/// Maps a data X value linearly from [xLower, xUpper] onto pixels [x0, x1]. Example: x0 =
		/// 100, x1 = 900, xLower = 0, xUpper = 10 and vx = 5 give 500.
		/// </summary>
		private int PosX(double vx)
		{
			return (int)(((this.x1 - this.x0) * (vx - Module1.xLower)) / (Module1.xUpper - Module1.xLower) + this.x0);
		}
		
		/// <summary>
		/// Maps a data Y value from [yLower, yUpper] onto pixels [y0, y1]. Pixel Y grows downward,
		/// so yLower lands at the lower pixel row y0.
		/// </summary>
		private int PosY(double vy)
		{
			return (int)(this.y0 - (this.y0 - this.y1) * (vy - Module1.yLower) / (Module1.yUpper - Module1.yLower));
		}
		
		/// <summary>
		/// DrawEllipse takes a bounding box, so the circle is offset by the radius. Example: radius
		/// 5 at (100, 200) gives a 10x10 box at (95, 195).
		/// </summary>
		private void plot(int ix, int iy)
		{
			int radius = this.size_r;
			int diameter = radius * 2;
			
			this.g.DrawEllipse(this.pn1, ix - radius, iy - radius, diameter, diameter);
		}
		
		/// <summary>
		/// Must run before Close or the first Draw, both of which use fout.
		/// </summary>
		public void SetForm(System.Windows.Forms.Form fh, System.IO.StreamWriter vfout)
		{
			this.pf = fh;
			this.fout = vfout;
		}
		
		/// <summary>
		/// Copies the current Module1 limits into the text boxes, which Draw parses back. The
		/// labels go into the chart header.
		/// </summary>
		public void SetValue(string vLabelX, string vLabelY) {
			this.textBoxXU.Text = Module1.xUpper.ToString();
			this.textBoxXL.Text = Module1.xLower.ToString();
			this.textBoxYU.Text = Module1.yUpper.ToString();
			this.textBoxYL.Text = Module1.yLower.ToString();
			
			this.labelX = vLabelX;
			this.labelY = vLabelY;
		}
		
		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			this.fout.Close();
			this.pf.Close();
		}
		
		private void buttonDraw_Click(object sender, System.EventArgs e) {
			double slope, meanX, intercept;
			int i, width;
			double sumX, sumY, meanY, sxy, sxx, dev, sse, sst, ssr, rsq, r, mse, se, tval, pLeft, tq, fval, pF, ci;
			double xs, xe, ys, ye;
			int height;
			string str1, str2;
			
			// The window is maximized and updated first, so ClientSize below reflects the
			// maximized size.
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			
			// 初期化
			this.Update();
			// The picture starts one text-box width from the left edge and fills the rest of the
			// client area.
			this.pictureBox1.Left = this.textBoxXU.Width;
			this.pictureBox1.Top = 0;
			this.pictureBox1.Width = this.ClientSize.Width - this.pictureBox1.Left;
			this.pictureBox1.Height = this.ClientSize.Height;
			width = this.pictureBox1.Width;
			height = this.pictureBox1.Height;
			// A new bitmap and Graphics are made on every Draw, so each redraw starts from a blank
			// chart. The previous ones are disposed.
			System.Drawing.Image old = this.pictureBox1.Image;
			// The new bitmap is assigned before the old one is disposed. g is disposed only when
			// an old image existed, because g is still null on the first Draw.
			this.pictureBox1.Image = new System.Drawing.Bitmap(width, height);
			if (old != null) {
				this.g.Dispose();
				old.Dispose();
			}
			this.g = System.Drawing.Graphics.FromImage(this.pictureBox1.Image);
			
			//背景は白に塗りつぶす
			System.Drawing.SolidBrush drp1 = new System.Drawing.SolidBrush(System.Drawing.Color.White);
			g.FillRectangle(drp1, 0, 0, width, height);
			
			// double.Parse throws FormatException on non-numeric text, so a bad entry stops Draw
			// after the white background is painted.
			Module1.xLower = double.Parse(this.textBoxXL.Text);
			Module1.xUpper = double.Parse(this.textBoxXU.Text);
			Module1.yLower = double.Parse(this.textBoxYL.Text);
			Module1.yUpper = double.Parse(this.textBoxYU.Text);
			
			// Example: width 1000 and height 600 give x0 = 100, x1 = 900, y0 = 540 and y1 = 90.
			this.x0 = (int)(width * 0.1);
			this.x1 = (int)(width * 0.9);
			this.y0 = (int)(height * 0.9);
			this.y1 = (int)(height * 0.15);
			
			// フレーム書き込み
			System.Drawing.Pen dr = new System.Drawing.Pen(System.Drawing.Color.Black, 3);
			// The frame's top-left corner is (PosX(xLower), PosY(yUpper)). Its size is the pixel
			// span between the limits.
			g.DrawRectangle(dr, this.PosX(Module1.xLower), this.PosY(Module1.yUpper), this.PosX(Module1.xUpper) - this.PosX(Module1.xLower),
			                this.PosY(Module1.yLower) - this.PosY(Module1.yUpper));
			
			size_r = (int)(height * 0.01);
			this.pn1 = new System.Drawing.Pen(System.Drawing.Color.Black, 2);
			System.Drawing.Font font = new System.Drawing.Font("ＭＳ ゴシック",
			                                                   (int)(height * 0.03), System.Drawing.GraphicsUnit.Pixel);
			System.Drawing.Brush br1 = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
			System.Drawing.SizeF size;
			int labelShift;
			string data;
			
			// X, Y軸の最大値・最小値の表示
			str2 = Module1.xLower.ToString();
			size = g.MeasureString(str2, font);
			// labelShift is negative, so subtracting it moves the X-limit labels 30% of a text
			// height below the frame's bottom edge.
			labelShift = (int)(size.Height * (-0.3));
			this.g.DrawString(str2, font, br1, this.PosX(Module1.xLower), this.PosY(Module1.yLower) - labelShift);
			
			str1 = Module1.xUpper.ToString();
			size = g.MeasureString(str1, font);
			labelShift = (int)(size.Height * (-0.3));
			// Subtracting the text width right-aligns the xUpper label with the frame's right
			// edge.
			this.g.DrawString(str1, font, br1, this.PosX(Module1.xUpper) - size.Width, this.PosY(Module1.yLower) - labelShift);
			
			// 半角スペースの大きさをチェック
			int spaceWidth = (int)g.MeasureString(" ", font).Width;
			
			str1 = Module1.yLower.ToString();
			size = g.MeasureString(str1, font);
			// Y-limit labels sit one space left of the frame. yLower's bottom lines up with the
			// frame bottom, and yUpper's top lines up with the frame top.
			this.g.DrawString(str1, font, br1, this.PosX(Module1.xLower) - size.Width - spaceWidth, this.PosY(Module1.yLower) - size.Height);
			
			str1 = Module1.yUpper.ToString();
			size = g.MeasureString(str1, font);
			this.g.DrawString(str1, font, br1, this.PosX(Module1.xLower) - size.Width - spaceWidth, this.PosY(Module1.yUpper));
			
			// X, Y軸のラベルの表示
			str1 = "X-軸：" + labelX + "   Y-軸：" + labelY;
			size = g.MeasureString(str1, font);
			// The header is centered horizontally, one text height from the top.
			g.DrawString(str1, font, br1, (float)((width - size.Width) * 0.5), size.Height);
			
			// データをプロット
			i = 0;
			// Each do-while loop is guarded by count > 0 because its body runs at least once.
			if (0 < Module1.count) {
				do {
					// Each point is drawn at (xData, yData), matching the predictor-on-X orientation of
					// the fit.
					this.plot(this.PosX(Module1.xData[i]), this.PosY(Module1.yData[i]));
					i = i + 1;
				}while(i < Module1.count);
			}
			
			// 平均値計算ループ
			sumX = (sumY = 0.0);
			if (0 < Module1.count) {
				i = 0;
				do {
					sumX = Module1.xData[i] + sumX;
					sumY = Module1.yData[i] + sumY;
					i = i + 1;
				}while(i < Module1.count);
			}
			// With no points (count of 0), both means come out NaN and every statistic after them
			// does too.
			meanX = sumX / Module1.count;
			meanY = sumY / Module1.count;
			
			// 近似直線の計算
			sxy = (sxx = 0.0);
			if (0 < Module1.count) {
				i = 0;
				do {
					dev = Module1.xData[i] - meanX;
					sxy = (Module1.yData[i] - meanY) * dev + sxy;
					sxx = dev * dev + sxx;
					i = i + 1;
				}while(i < Module1.count);
			}
			// Slope of yData on xData. xData is the predictor, plotted on X, and yData is the
			// response, plotted on Y. sxx is the sum of squared xData deviations from meanX.
			slope = sxy / sxx;
			// The fitted line passes through the point of means (meanX, meanY), so the intercept
			// is meanY - slope * meanX.
			intercept = meanY - slope * meanX;
			sse = (sst = (ssr = 0.0));
			if (0 < Module1.count) {
				i = 0;
				do {
					sse = Module1.Square(Module1.yData[i] - (Module1.xData[i] * slope + intercept)) + sse;
					sst = Module1.Square(Module1.yData[i] - meanY) + sst;
					ssr = Module1.Square(Module1.xData[i] * slope + intercept - meanY) + ssr;
					i = i + 1;
				}while(i < Module1.count);
			}
			// r takes the sign of the slope because Math.Sqrt is never negative. Example: rsq =
			// 0.81 with slope = -2 gives r = -0.9.
			rsq = ssr / sst;
			r = Math.Sqrt(rsq);
			if (slope < 0.0) {
				r = r * (-1.0);
			}
			// The residual variance has count - 2 degrees of freedom, since two coefficients are
			// estimated.
			mse = sse / (Module1.count - 2.0);
			// Example: mse = 4 and sxx = 16 give se = 0.5, and slope = 2 then gives t = 4.
			se = Math.Sqrt(mse / sxx);
			tval = slope / se;
			// pLeft is written as p_left and 1 - pLeft as p_right. tq, taken at 0.975, sets the
			// width of the 95% interval.
			pLeft = Module1.StudentTCdf(tval, Module1.count - 2);
			tq = Module1.StudentTQuantile(0.975, Module1.count - 2);
			// F is the explained sum of squares divided by mse.
			fval = (sst - sse) / (sse / (Module1.count - 2.0));
			pF = Module1.FCdf(fval, 1.0, Module1.count - 2);
			
			if(ck_draw == 0) {
				ck_draw = 1;
				this.fout.WriteLine();
				this.fout.WriteLine("Y = " + intercept.ToString("F5") + " + " + slope.ToString("F5") + " * X");
				this.fout.WriteLine();
				this.fout.WriteLine("R^2 = " + rsq.ToString("F3"));
				this.fout.WriteLine("  r = " + r.ToString("F3"));
				this.fout.WriteLine();
				this.fout.WriteLine("t = " + tval.ToString("F3") + "   df = " + (Module1.count - 2) + "   p_left = " + pLeft.ToString("F5") + "   p_right = " +
				                    (1.0 - pLeft).ToString("F5"));
				this.fout.WriteLine("F = " + fval.ToString("F3") + "   df1 = " + 1 + "   df2 = " + Module1.residualDf.ToString() + "   p = " +
				                    (1.0 - pF).ToString("F5"));
				this.fout.WriteLine();
				// The interval is slope ± tq * se. Example: slope = 2 and tq * se = 1.1 give
				// [0.900, 3.100].
				ci = tq * se;
				this.fout.WriteLine("b1 の 95% 信頼区間 = [" + (slope - ci).ToString("F3") + ", " + (ci + slope).ToString("F3") + "]");
			}
			
			data = "b0 = " + intercept.ToString("F3") + "   b1 = " + slope.ToString("F3");
			size = g.MeasureString(data, font);
			// The coefficient line sits 2.8 text heights from the top, below the header.
			g.DrawString(data, font, br1, (float)((width - size.Width) * 0.5), (float)(int)(size.Height * 2.8));
			
			xs = Module1.xLower;
			xe = Module1.xUpper;
			ys = slope * Module1.xLower + intercept;
			ye = slope * Module1.xUpper + intercept;
			// Clip the fitted line to the Y limits by moving an end to where the line meets yLower
			// or yUpper. Example: with slope = 2, intercept = 0 and yLower = 1, an end that falls
			// below yLower moves to x = (1 - 0) / 2 = 0.5.
			if (ys < Module1.yLower) {
				xs = (Module1.yLower - intercept) / slope;
				ys = Module1.yLower;
			}
			if (ys > Module1.yUpper) {
				xs = (Module1.yUpper - intercept) / slope;
				ys = Module1.yUpper;
			}
			if (ye < Module1.yLower) {
				xe = (Module1.yLower - intercept) / slope;
				ye = Module1.yLower;
			}
			if (ye > Module1.yUpper) {
				xe = (Module1.yUpper - intercept) / slope;
				ye = Module1.yUpper;
			}
			
			System.Drawing.Pen p1 = new System.Drawing.Pen(System.Drawing.Color.Blue, 3);
			g.DrawLine(p1, this.PosX(xs), this.PosY(ys), this.PosX(xe), this.PosY(ye));
			
			str1 = "R^2 = " + rsq.ToString("F3") + "   r = " + r.ToString("F3");
			size = g.MeasureString(str1, font);
			// The R^2 line is centered under the middle of the X range, half a text height below
			// the frame bottom.
			g.DrawString(str1, font, br1, (float)(this.PosX((Module1.xUpper + Module1.xLower) * 0.5) - size.Width * 0.5),
			             (float)(size.Height * 0.5 + this.PosY(Module1.yLower)));
		}
		
		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			this.saveFileDialog1.FileName = "";
			this.saveFileDialog1.Filter = "Bitmap File (*.bmp)|*.bmp";
		// Because of short-circuiting, the dialog opens only after a Draw has produced an image.
		// Cancel saves nothing.
		if(this.pictureBox1.Image != null && this.saveFileDialog1.ShowDialog() != DialogResult.Cancel) {
			this.pictureBox1.Image.Save(this.saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
			MessageBox.Show(this.saveFileDialog1.FileName + " was saved.");
		}
	}
}
}
