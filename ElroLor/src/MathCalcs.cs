using System;

namespace ElroLor
{
	public class MathCalcs
	{
		public MathCalcs()
		{
		}

		/// <summary>
		/// Returns the absolute difference; mixed-sign inputs are subtracted directly, which can
		/// overflow for large magnitudes.
		/// </summary>
		public static int Delta(int Num1,int Num2)
		{	//compair two numbers then return the differance
			if((Num1 >= 0 && Num2 >= 0) || (Num1 < 0 && Num2 < 0))
				return Math.Abs(Num1 - Num2);
			else if(Num1 < 0 && Num2 >= 0)
				return Num2 - Num1;
			return Num1-Num2;
		}
	}
}
