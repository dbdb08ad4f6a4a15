using System;

namespace Common
{
	public class MathCalcs
	{
		/// <summary>
		/// Gives the absolute difference between the two numbers, for example Delta(-3, 5) = 8. A
		/// difference that goes past int's range wraps around without an error.
		/// </summary>
		public static int Delta(int Num1, int Num2)
		{
			// If they are both positive or both negative
			if(	Num1 >= 0 && Num2 >= 0 || Num1 < 0 && Num2 < 0)
				return Math.Abs(Num1 - Num2);
			// If Num1 is neg and Num2 is pos
			else if(Num1 < 0 && Num2 >= 0)
				return Num2 - Num1;
			// If Num1 is pos and Num2 is neg
			else
				return Num1 - Num2;
		}
	}
}
