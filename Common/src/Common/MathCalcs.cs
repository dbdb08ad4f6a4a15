/*
 * Delta returns the distance between two integers.
 */
using System;

namespace Common
{
	public class MathCalcs
	{
		public static int Delta(int Num1, int Num2)
		{
			if (Num1 >= 0 && Num2 >=0 || Num1 < 0 && Num2 < 0) return Math.Abs(Num1-Num2);
			// With mixed signs the gap spans zero: -3 and 4 give 7.
			if (Num1 < 0 && Num2 >= 0) return Num2 - Num1;
			return Num1-Num2;
		}
	}
}
