/*
 * Exercises StringNumber arithmetic, comparison and equality on numbers written with the current
 * culture's decimal separator, so the tests hold under any regional settings.
 */
using System;
using System.Globalization;
using Telbetec.Utils;
using Xunit;

namespace Telbetec.JournalAnalyserHU.Tests
{
	/// <summary>
	/// JournalData sums tax group values with SafeParse and the + operator, starting from Empty.
	/// </summary>
	public class StringNumberTests : ProgramFolder
	{
		private static readonly string point = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

		[Fact]
		public void SumsKeepSignAndDecimals()
		{
			var sum = StringNumber.Empty;
			sum += StringNumber.SafeParse("1500");
			sum += StringNumber.SafeParse("-2250" + point + "50");
			// 1500 + (-2250.50) gives -750.50, printed without the trailing zero. Adding 250.25
			// then gives -500.25.
			Assert.Equal("-750" + point + "5", sum.ToString());
			sum += StringNumber.SafeParse("250" + point + "25");
			Assert.Equal("-500" + point + "25", sum.ToString());
			// A single unparseable operand makes the whole sum invalid.
			Assert.True((sum + StringNumber.SafeParse("x")).IsInvalid);
		}

		[Fact]
		public void ComparesByValue()
		{
			Assert.True(StringNumber.SafeParse("1000") > StringNumber.SafeParse("999"));
			Assert.True(StringNumber.SafeParse("-5") < StringNumber.SafeParse("3"));
			Assert.True(StringNumber.SafeParse("-10") < StringNumber.SafeParse("-9"));
			// Leading and trailing zeros affect neither equality nor the hash code, so equal
			// values hash alike.
			Assert.Equal(StringNumber.SafeParse("0012" + point + "50"), StringNumber.SafeParse("12" + point + "5"));
			Assert.Equal(StringNumber.SafeParse("0012" + point + "50").GetHashCode(), StringNumber.SafeParse("12" + point + "5").GetHashCode());
			// NaN cannot be ordered, so Compare throws instead of returning a result.
			Assert.Throws<ArgumentException>(() => StringNumber.Compare(StringNumber.NaN, StringNumber.Zero));
		}

		[Fact]
		public void FractionsThatSumToAWholeAndEqualMagnitudesGiveWholesAndZero()
		{
			var half = StringNumber.SafeParse("0" + point + "5");
			// Two halves carry into the whole part, giving exactly 1.
			Assert.Equal(StringNumber.SafeParse("1"), half + half);
			var difference = StringNumber.SafeParse("1" + point + "5") - StringNumber.SafeParse("1" + point + "5");
			Assert.True(difference.IsZero);
			Assert.Equal(0, difference.Sign);
			Assert.Equal(StringNumber.Zero, difference);
			var minusFive = StringNumber.SafeParse("-5");
			// -5 minus -5 gives zero with no negative sign, so the result equals Zero and is not
			// less than it.
			Assert.Equal(StringNumber.Zero, minusFive - minusFive);
			Assert.False(minusFive - minusFive < StringNumber.Zero);
		}
	}
}
