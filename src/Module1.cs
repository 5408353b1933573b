using MathNet.Numerics.Distributions;


namespace SimpleRegression
{
	/// <summary>
	/// The data, axis limits and distribution functions that DrawLine reads. fy holds the
	/// predictor (plotted on X) and fx the response (plotted on Y).
	/// </summary>
	public static class Module1
	{
		public static double fw, fv, fu, ft;
		public static double[] fy, fx;
		public static int fz, fr;
		
		public static double wf(double v)
		{
			return v * v;
		}
		
		/// <summary>P(T ≤ t) for Student's t with df degrees of freedom.</summary>
		public static double ve(double t, int df)
		{
			return StudentT.CDF(0.0, 1.0, df, t);
		}
		
		/// <summary>The p quantile of Student's t with df degrees of freedom.</summary>
		public static double vj(double p, int df)
		{
			return StudentT.InvCDF(0.0, 1.0, df, p);
		}
		
		/// <summary>P(F ≤ f) for the F distribution with df1 and df2 degrees of freedom.</summary>
		public static double vw(double f, double df1, int df2)
		{
			return FisherSnedecor.CDF(df1, df2, f);
		}
	}
}
