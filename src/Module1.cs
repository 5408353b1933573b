using MathNet.Numerics.Distributions;


namespace SimpleRegression
{
	/// <summary>
	/// The data, axis limits and distribution functions that DrawLine reads. xData holds the
	/// predictor (plotted on X) and yData the response (plotted on Y).
	/// </summary>
	public static class Module1
	{
		public static double xLower, xUpper, yLower, yUpper;
		public static double[] xData, yData;
		public static int count, residualDf;
		
		public static double Square(double v)
		{
			return v * v;
		}
		
		/// <summary>P(T ≤ t) for Student's t with df degrees of freedom.</summary>
		public static double StudentTCdf(double t, int df)
		{
			return StudentT.CDF(0.0, 1.0, df, t);
		}
		
		/// <summary>The p quantile of Student's t with df degrees of freedom.</summary>
		public static double StudentTQuantile(double p, int df)
		{
			return StudentT.InvCDF(0.0, 1.0, df, p);
		}
		
		/// <summary>P(F ≤ f) for the F distribution with df1 and df2 degrees of freedom.</summary>
		public static double FCdf(double f, double df1, int df2)
		{
			return FisherSnedecor.CDF(df1, df2, f);
		}
	}
}
