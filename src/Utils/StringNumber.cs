using System;
using System.Diagnostics;
using System.Globalization;

namespace Telbetec.Utils
{
	/// <summary>
	/// Класс для работы с очень большими (и не только) числами, представленными в виде строк
	/// </summary>
	internal sealed class StringNumber : IEquatable<StringNumber>, IComparable<StringNumber>
	{
		#region Предопределенные объекты

		/// <summary>Предопределенный объект, соответствующий нечисловому значению</summary>
		public static readonly StringNumber NaN;
		/// <summary>Предопределенный объект, соответствующий положительной бесконечности</summary>
		public static readonly StringNumber PositiveInfinity;
		/// <summary>Предопределенный объект, соответствующий отрицательной бесконечности</summary>
		public static readonly StringNumber NegativeInfinity;
		/// <summary>Предопределенный объект, соответствующий нулю</summary>
		public static readonly StringNumber Zero;
		/// <summary>Предопределенный объект, по значению такой же, как Zero, но с пустой исходной строкой.
		/// Возвращается методом SafeParse при разборе пустой строки</summary>
		public static readonly StringNumber Empty;

		/// <summary>
		/// The separators and signs are captured once from the culture that is current when the
		/// type is first used. Later culture changes do not affect them unless the static
		/// properties are set again.
		/// </summary>
		static StringNumber()
		{
			// Инициализируем разделители текущими значениями
			System.Globalization.NumberFormatInfo ni = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
			DecimalSeparators = ni.NumberDecimalSeparator;
			GroupSeparators = ni.NumberGroupSeparator;
			NegativeSign = ni.NegativeSign;
			PositiveSign = ni.PositiveSign;

			// Объекты, соответствующие нечисловым символам и не устанавливают разделители
			NaN = new StringNumber(ni.NaNSymbol, false);
			PositiveInfinity = new StringNumber(ni.PositiveInfinitySymbol, false);
			// The flag passed here becomes isNegative. It is what makes NegativeInfinity report a
			// sign of -1, while NaN and PositiveInfinity report as positive.
			NegativeInfinity = new StringNumber(ni.NegativeInfinitySymbol, true);

			// Объекты, соответствующие нулю
			Zero = new StringNumber("0", "0", false, default(Char?));
			// Empty has the same value as Zero but keeps an empty source text. SafeParse returns
			// it for an empty input, so the caller can tell "nothing entered" from a literal zero.
			Empty = new StringNumber(String.Empty, "0", false, default(Char?));
		}

		#endregion
		#region Статические данные

		static private bool ContainsNumber(String number)
		{
			if (String.IsNullOrEmpty(number)) return false;
			// This only checks that at least one digit is present. The full format is checked
			// later in SafeParse.
			foreach (Char c in number)
			{
				if (c >= '0' && c <= '9')
					return true;
			}
			return false;
		}

		/// <summary>Получает разделители частей чисел для культуры</summary>
		private static void GetSeparators(out String groupSeparator, out String decimalSeparator)
		{
			NumberFormatInfo ninf = CultureInfo.CurrentCulture.NumberFormat;
			decimalSeparator = ninf.NumberDecimalSeparator;
			groupSeparator = ninf.NumberGroupSeparator;
		}

		static private Char? GetFirstCharOrNull(String text)
		{
			// Если строка пустая - возвращаем пустой символ
			if (String.IsNullOrEmpty(text)) return null;
			// Иначе - первый символ строки
			return text[0];
		}

		/// <summary>
		/// This returns c followed by the list; for example, c = '0' with list { ',' } gives { '0',
		/// ',' }.
		/// </summary>
		static private Char[] MergeChars(Char c, params Char[] list)
		{
			Char[] result;
			if (list == null || list.Length < 1) result = new Char[1];
			else
			{
				result = new Char[list.Length + 1];
				for (int i = 0; i < list.Length; i++)
					result[i + 1] = list[i];
			}
			result[0] = c;
			return result;
		}

		#endregion
		#region Разбор числа

		/// <summary>Делит число по символу отделение дробной части числа.</summary>
		/// <param name="number">Объект, хранящий строковое значение числа, которое требуется разделить</param>
		/// <param name="wholePart">Содержит целую часть числа при возвращении</param>
		/// <param name="decimalPart">Содержит дробную часть числа при возвращении</param>
		/// <return>Истина в случае успеха, ложь в случае неудачи.</return>
		/// <remarks>
		/// <para>В случае, когда аргумент number - объект, соответствующий нечисловому значению
		/// или нулевая ссылка, или представляет нелегальное значения number.isInvalid = true, имеет место
		/// сценарий ошибки, при котором метод возвращает ложь, а значения out параметров будут нулевыми.</para>
		/// <para>Если у числа нет дробной части, decimalPart получит null.</para>
		/// </remarks>
		static private bool SplitValue(StringNumber number, out String wholePart, out String decimalPart)
		{
			// Если объект-number будет невалидным, метод вернет ложь.
			// Операция поведет себя ожиданим образом даже если есть нулевая ссылка.
			if (number == null || number.IsInvalid)
			{
				wholePart = null;
				decimalPart = null;
				return false;
			}

			// Если нет использованного разделителя (целое число),
			// вернем нормализованную строку в качестве целой части.
			// Другие переменные остаются нулевые.
			if (number.usedDecimalSeparator == null)
			{
				wholePart = number.normalized;
				decimalPart = null;
				return true;
			}

			// Теперь есть использованный разделитель
			string[] tmp = number.normalized.Split(new Char[] { number.usedDecimalSeparator.Value });
			wholePart = tmp[0];
			if (tmp.Length > 1) decimalPart = tmp[1];
			else decimalPart = null;
			return true;
		}

		#endregion
		#region Сложение

		/// <summary>Возвращает сумму двух чисел</summary>
		static private StringNumber AddNumbers(StringNumber a, StringNumber b)
		{
			// Если оба объекта — бесконечности, навешиваем ярлыки соответствующим образом
			if (a == PositiveInfinity && b == PositiveInfinity) return PositiveInfinity;
			// A mixed pair of infinities, or one infinity with a finite value, falls through to
			// IsInvalid below and yields NaN.
			if (a == NegativeInfinity && b == NegativeInfinity) return NegativeInfinity;

			// Нормализуем объекты, представленные нулевой ссылкой.
			// Они будут интерпретироваться как Empty (значение ноль).
			if (a == null) a = StringNumber.Empty;
			if (b == null) b = StringNumber.Empty;

			// Если хотя бы один объект сигнализирует о неправильном
			// исходном значении, возвращается объект NaN
			if (a.IsInvalid || b.IsInvalid) return NaN;

			// Возвращаем, если один из объектов — ноль
			if (a.IsZero) return b;
			// Returning the operand itself keeps its original text and object identity, so Empty
			// plus x returns x unchanged.
			if (b.IsZero) return a;

			// Результат будет отрицательный?
			bool negative;
			// Результат - строковое значение
			String result;

			// Используем текущий разделитель дробной части
			Char? decimalSeparator = GetFirstCharOrNull(DecimalSeparators);

			// Определим результат в зависимости от знаков аргументов
			if (a.IsNegative && !b.IsNegative)
			{
				// a отрицательное, b положительное
				result = SubtractStringNumbersCompare(b, a, ref decimalSeparator, out negative);
			}
			else if (b.IsNegative && !a.IsNegative)
			{
				// b отрицательное, a положительное
				result = SubtractStringNumbersCompare(a, b, ref decimalSeparator, out negative);
			}
			else
			{
				// Оба отрицательные или оба положительные
				result = AddStringNumbers(a, b, ref decimalSeparator);
				// Here both operands have the same sign, so the magnitudes add and the sum takes
				// their common sign. For example, -2 + -3 gives the magnitude "5" with negative
				// set to true.
				negative = a.IsNegative;
			}

			// Объединяем результат с признаком отрицательности
			String r;
			// The text of a computed result is built from the sign and digits only. It never
			// carries group separators, even when the inputs did.
			if (negative) r = String.Format("{0}{1}", NegativeSign, result);
			else r = result;

			// Получаем наш новый объект StringNumber
			return new StringNumber(r, result, negative, decimalSeparator);
		}

		static private String AddStringNumbers(
			StringNumber numberA, StringNumber numberB, ref Char? decimalSeparator)
		{
			// Разбиваем числа
			String intA, fracA, intB, fracB;
			SplitValue(numberA, out intA, out fracA);
			SplitValue(numberB, out intB, out fracB);

			// Если разделитель не задан, используем разделитель одного из
			// исходных чисел, у которого есть дробная часть.
			if (decimalSeparator == null)
			{
				// The separator is taken from an operand only when DecimalSeparators is empty.
				// Otherwise the current first separator is used even if the operands were parsed
				// with another one.
				if (!String.IsNullOrEmpty(fracA)) decimalSeparator = numberA.usedDecimalSeparator;
				else if (!String.IsNullOrEmpty(fracB)) decimalSeparator = numberB.usedDecimalSeparator;
			}

			// Добавляем дробные части
			String frac;
			bool overflow = false;

			// Если у одного из чисел нет дробной части, выравнивание не нужно
			if (String.IsNullOrEmpty(fracA)) frac = fracB;
			else if (String.IsNullOrEmpty(fracB)) frac = fracA;
			else
			{
				// Дробные части нужно выровнять по длине, дополнив нулями справа
				if (fracA.Length > fracB.Length)
					fracB += new String('0', fracA.Length - fracB.Length);
				else if (fracA.Length < fracB.Length)
					fracA += new String('0', fracB.Length - fracA.Length);
				// The fraction is added first so that its carry flows into the units digit. For
				// example, .7 + .5 gives "2" with the carry set, and the carry then adds 1 to the
				// whole part. Trailing zeros are dropped as Normalize drops them, so .5 + .5 gives 1.
				frac = AddStringWholeNumbers(fracA, fracB, ref overflow).TrimEnd('0');
			}

			// Добавляем целые части.
			// Если есть перенос, добавляем его единично в целой части
			String whole = AddStringWholeNumbers(intA, intB, ref overflow);
			// A carry left over from the top digit widens the number by one place. For example, 95
			// + 7 gives "02" and a carry, which becomes "102".
			if (overflow) whole = String.Format("1{0}", whole);

			// Если не нужно присоединять дробную часть
			if (String.IsNullOrEmpty(frac)) return whole;
			// Иначе, присоединяем ее
			return String.Format("{0}{1}{2}", whole, decimalSeparator, frac);
		}

		/// <summary>
		/// The overflow flag is an in/out carry: it must arrive holding the carry from the
		/// fraction, and on return it holds the carry from the top digit.
		/// </summary>
		static private String AddStringWholeNumbers(String a, String b, ref bool overflow)
		{
			// Выравниваем количество цифр обоих чисел
			if (a.Length > b.Length)
				b = new String('0', a.Length - b.Length) + b;
			else if (a.Length < b.Length)
				a = new String('0', b.Length - a.Length) + a;

			Char[] sum = new Char[a.Length];
			int pos = a.Length;

			// Складываем справа налево
			while (pos > 0)
			{
				pos--;
				// Digits are taken from right to left so the carry set at one position is applied
				// to the next one up.
				sum[pos] = AddDigit(a[pos], b[pos], ref overflow);
			}

			// Отдаем результат
			return new String(sum);
		}

		/// <summary>
		/// The inputs must be the characters '0' to '9'; anything else throws. The result is (a + b
		/// + carry) mod 10, and the carry becomes true when the total is above 9. For example, 8 +
		/// 7 with carry gives '6' and sets the carry.
		/// </summary>
		static private Char AddDigit(Char a, Char b, ref bool overflow)
		{
			// Получим численные значения, представляющие цифры
			int resultNumber = a - '0';
			int numb = b - '0';

			// Проверим предупреждения
			if (resultNumber < 0 || resultNumber > 9)
				throw new ArgumentOutOfRangeException("a");
			if (numb < 0 || numb > 9)
				throw new ArgumentOutOfRangeException("b");

			// Добавить
			resultNumber += numb;
			if (overflow) resultNumber++;

			// Оветим, переполнено ли
			overflow = resultNumber > 9;

			// Вернем преобразованнную цифру
			return (Char)('0' + (resultNumber % 10));
		}

		#endregion
		#region Вычитание

		// Алгоритм вычитания следующий:
		//   * Если a положительное и b отрицательное, a - b = a + |b|
		//   * Если a отрицательное и b положительное, a - b = -(|a| + b)
		//   * Иначе найдем большее абсолютное значение и сохраним его в 'u'
		// 	 и меньшее в 'i'; затем:
		//   ** Если |a| > |b|, a - b = u - i
		//   ** Если |b| > |a|, a - b = -(u - i)

		/// <summary>Возвращает результат вычитания второго объекта из первого</summary>
		static private StringNumber SubtractNumbers(StringNumber a, StringNumber b)
		{
			// Вернем положительную бесконечность, вычтя отрицательную
			// и отрицательную бесконечность, вычтя положительную
			if (a == PositiveInfinity && b == NegativeInfinity) return PositiveInfinity;
			// Infinity minus an infinity of the same sign, or an infinity with a finite value,
			// falls through to IsInvalid below and yields NaN.
			if (a == NegativeInfinity && b == PositiveInfinity) return NegativeInfinity;

			// Нормализуем объекты, представленные нулевой ссылкой.
			// Они будут интерпретироваться как Empty (значение ноль).
			if (a == null) a = StringNumber.Empty;
			if (b == null) b = StringNumber.Empty;

			// Если хотя бы один объект сигнализирует о неправильном
			// исходном значении, возвращается объект NaN
			if (a.IsInvalid || b.IsInvalid) return NaN;

			// Если первый объект — ноль, вернем отрицательный второй
			if (a.IsZero) return -b;
			// Если второй объект ноль, вернем первый
			if (b.IsZero) return a;

			// Результат - отрицательное число?
			bool negative;
			// Результат - строковое значение
			String result;

			// Используем текущий разделитель дробной части
			Char? decimalSeparator = GetFirstCharOrNull(DecimalSeparators);

			// Определяем результат в зависимости от знаков аргументов
			if (a.IsNegative && !b.IsNegative)
			{
				// Случай a - b = -(|a| + |b)
				// a отрицательное, b положительное
				result = AddStringNumbers(b, a, ref decimalSeparator);
				// AddStringNumbers works on magnitudes only, because normalized carries no sign.
				// The order of the operands here does not affect the digits.
				negative = true;
			}
			else if (b.IsNegative && !a.IsNegative)
			{
				// Случай a - b = a + |b|
				// b отрицательное, a положительное
				result = AddStringNumbers(a, b, ref decimalSeparator);
				negative = false;
			}
			else
			{
				// Оба отрицательные или оба положительные
				result = SubtractStringNumbersCompare(a, b, ref decimalSeparator, out negative);
			}

			// Объединяем результат с признаком отрицательности
			String r;
			if (negative) r = String.Format("{0}{1}", NegativeSign, result);
			else r = result;

			// Получаем наш новый объект StringNumber
			return new StringNumber(r, result, negative, decimalSeparator);
		}

		static private String SubtractStringNumbersCompare(StringNumber a, StringNumber b,
			ref Char? decimalSeparator, out bool negative)
		{
			String result;
			// The larger magnitude is always placed first, so the digit subtraction below never
			// ends with a borrow out of the top digit.
			int comparison = CompareStringNumbers(a, b);
			if (comparison < 0)
			{
				// Swapping the operands flips the sign. For example, 3 - 5 becomes -(5 - 3) = -2.
				result = SubtractStringNumbers(b, a, ref decimalSeparator);
				// Поскольку результат не соответствует базовому объекту,
				// меняем знак - появляется отрицательное или положительное значение
				negative = !a.IsNegative;
			}
			else
			{
				result = SubtractStringNumbers(a, b, ref decimalSeparator);
				// Результат имеет такой же знак, как базовый объект; equal magnitudes give a
				// positive zero
				negative = a.IsNegative && comparison > 0;
			}
			return result;
		}

		static private String SubtractStringNumbers(
			StringNumber numberA, StringNumber numberB, ref Char? decimalSeparator)
		{
			// Разбиваем числа
			String intA, fracA, intB, fracB;
			SplitValue(numberA, out intA, out fracA);
			SplitValue(numberB, out intB, out fracB);

			// Если разделитель не задан, используем разделитель одного из
			// исходных чисел, у которого есть дробная часть.
			if (decimalSeparator == null)
			{
				if (!String.IsNullOrEmpty(fracA)) decimalSeparator = numberA.usedDecimalSeparator;
				else if (!String.IsNullOrEmpty(fracB)) decimalSeparator = numberB.usedDecimalSeparator;
			}

			// Вычитаем дробные части
			String frac;
			bool overflow = false;

			// Если у обоих чисел нет дробной части, она остается пустой
			if (String.IsNullOrEmpty(fracA) && String.IsNullOrEmpty(fracB))
				frac = String.Empty;
			else
			{
				// Здесь необходимо заменить пустую на нули, для выравнивания значений
				if (String.IsNullOrEmpty(fracA))
					fracA = new String('0', fracB.Length);
				else if (String.IsNullOrEmpty(fracB))
					fracB = new String('0', fracA.Length);

				// Дробные части нужно выровнять по длине, дополнив нулями справа
				if (fracA.Length > fracB.Length)
					fracB += new String('0', fracA.Length - fracB.Length);
				else if (fracA.Length < fracB.Length)
					fracA += new String('0', fracB.Length - fracA.Length);
				// Any borrow left by the fraction is passed on through overflow into the lowest
				// whole digit. For example, 1.2 - 0.5 gives a fraction of "7" with a borrow, which
				// leaves a whole part of "0". Trailing zeros are dropped as Normalize drops them, so
				// 1.5 - 1.5 gives 0.
				frac = SubtractStringWholeNumbers(fracA, fracB, ref overflow).TrimEnd('0');
			}

			// Вычитаем целые части с учетом заема из дробной части
			String whole = SubtractStringWholeNumbers(intA, intB, ref overflow);
			// Удалим все ведущие нули в целочисленной части
			whole = whole.TrimStart(new char[] { '0' });
			// Если число полностью обрезалось, нам необходимо, чтобы хотя бы '0' оставался
			if (String.IsNullOrEmpty(whole)) whole = StringNumber.Zero.text;

			// Если не нужно присоединять дробную часть
			if (String.IsNullOrEmpty(frac)) return whole;
			// Иначе, присоединяем ее
			return String.Format("{0}{1}{2}", whole, decimalSeparator, frac);
		}

		/// <summary>
		/// The caller must ensure a is not smaller than b in magnitude. Any final borrow is left in
		/// overflow and is not checked here.
		/// </summary>
		static private String SubtractStringWholeNumbers(String a, String b, ref bool overflow)
		{
			// Выравниваем количество цифр обоих чисел
			if (a.Length > b.Length)
				b = new String('0', a.Length - b.Length) + b;
			else if (a.Length < b.Length)
				a = new String('0', b.Length - a.Length) + a;

			Char[] difference = new Char[a.Length];
			int pos = a.Length;

			// Вычитаем справа налево
			while (pos > 0)
			{
				pos--;
				difference[pos] = SubtractDigit(a[pos], b[pos], ref overflow);
			}

			// Отдаем результат
			return new String(difference);
		}

		static private Char SubtractDigit(Char a, Char b, ref bool overflow)
		{
			// Получим численные значения, представляющие цифры
			int number = a - '0';
			int numb = b - '0';

			// Проверим предупреждения
			if (number < 0 || number > 9)
				throw new ArgumentOutOfRangeException("a");
			if (numb < 0 || numb > 9)
				throw new ArgumentOutOfRangeException("b");

			// Вычитаем
			number -= numb;
			if (overflow) number--;

			// Возвращаем занятое
			if (number < 0)
			{
				overflow = true;
				// A negative difference borrows ten from the next digit. For example, 2 - 5
				// becomes '7' and sets the borrow.
				return (Char)('0' + ((10 + number) % 10));
			}

			overflow = false;
			return (Char)('0' + (number % 10));
		}

		#endregion
		#region Инвертирование

		/// <summary>Возвращает инвертированное число для переданного (+5=-5, -12=+12)</summary>
		static private StringNumber GetNegative(StringNumber src)
		{
			// Сразу проверяем на бесконечности
			if (src == NegativeInfinity) return PositiveInfinity;
			if (src == PositiveInfinity) return NegativeInfinity;

			// Здесь, если объект представлен нулевой ссылкой или невалидным значением,
			// или он содержит ноль, вернем объект без изменений
			if (src == null || src.IsInvalid || src.IsZero) return src;

			// Если объект является отрицательным
			if (src.IsNegative)
			{
				// Нам нужно удалить символы отрицательной и групповой разделителей
				Char[] tr = MergeChars('0', GroupSeparators.ToCharArray());

				// Создаем новое значение
				return new StringNumber(src.text.TrimStart().
					Remove(0, NegativeSign.Length).TrimStart(tr), src.normalized,
					false, src.usedDecimalSeparator);
			}
			else // Иначе объект положительный
			{
				// Убираем пробелы и ведущие нули
				Char[] tr = MergeChars('0', GroupSeparators.ToCharArray());
				// Only leading whitespace is trimmed before the '0' and group characters. If the
				// text begins with a sign, that sign is kept, and the check below handles it.
				String tmpS = src.text.TrimStart().TrimStart(tr);
				// Если символ положительного числа не задан или отсутствует в строке
				if (String.IsNullOrEmpty(PositiveSign) || !tmpS.StartsWith(PositiveSign))
					// Добавляем минус
					tmpS = String.Format("{0}{1}", NegativeSign, tmpS);
				else // иначе
					// Удаляем плюс и добавляем минус
					tmpS = String.Format("{0}{1}", NegativeSign, tmpS.Remove(0, PositiveSign.Length));

				// Создаем новое значение
				return new StringNumber(tmpS, src.normalized, true, src.usedDecimalSeparator);
			}
		}

		#endregion
		#region Сравнение

		/// <summary>Сравнивает абсолютные значения двух чисел.</summary>
		/// <returns>Отрицательное, если A &lt; B, положительное, если A &gt; B и 0 если A == B.</returns>
		/// <param name="numberA">Первое число.</param>
		/// <param name="numberB">Второе число.</param>
		static private int CompareStringNumbers(StringNumber numberA, StringNumber numberB)
		{
			// Разбиваем числа
			String intA, fracA, intB, fracB;
			SplitValue(numberA, out intA, out fracA);
			SplitValue(numberB, out intB, out fracB);

			// Сравниваем целые части
			int retValue = CompareStringWholeNumbers(intA, intB);

			// Если они одинаковы, продолжим на дробные части
			if (retValue == 0)
			{
				// Если в первом числе нет дробной части
				if (String.IsNullOrEmpty(fracA))
				{
					// Если в другом была дробная часть, он больше
					if (!String.IsNullOrEmpty(fracB)) retValue = -1;
				}
				else if (String.IsNullOrEmpty(fracB)) retValue = 1; // Если во втором не была - первое больше.
				else // У обоих есть дробная часть
				{
					// Нам нужно дополнить, чтобы быть справедливыми
					if (fracA.Length > fracB.Length)
						fracB += new String('0', fracA.Length - fracB.Length);
					else if (fracA.Length < fracB.Length)
						fracA += new String('0', fracB.Length - fracA.Length);
					// Once padded to the same length, the fractions compare correctly as whole
					// numbers. For example, .5 and .45 become "50" and "45".
					retValue = CompareStringWholeNumbers(fracA, fracB);
				}
			}

			// Сделано
			return retValue;
		}

		static private int CompareStringWholeNumbers(String a, String b)
		{
			Debug.Assert(a != null);
			Debug.Assert(b != null);
			// Сначала сравниваем по длине, при равной длине -
			// посимвольно через string.CompareOrdinal
			int comparisonOutput = a.Length.CompareTo(b.Length);
			if (comparisonOutput == 0)
				comparisonOutput = String.CompareOrdinal(a, b);
			return comparisonOutput;
		}

		#endregion
		#region Перегрузки и нормализации


		/// <summary>Возвращает нормализованную строку,
		/// представляющую число, получающееся после синтаксического разбора переданной строки</summary>
		public static String Normalize(String number)
		{
			return Normalize(number, GroupSeparators, DecimalSeparators);
		}

		/// <summary>Возвращает нормализованную строку,
		/// представляющую число, получающееся после синтаксического
		/// разбора переданной строки.</summary>
		static private String Normalize(String source, String groupSeparators, String decimalSeparators)
		{
			// Если строка пустая - возвращаем пустую строку
			String tmp = source;
			// A string that is only whitespace counts as empty input here.
			if (String.IsNullOrEmpty(tmp) || String.IsNullOrEmpty(tmp.Trim())) return String.Empty;

			// Обрезаем
			tmp = tmp.Trim();

			// Проверим, отрицательное ли число
			bool negative;
			if (!String.IsNullOrEmpty(PositiveSign) && tmp.StartsWith(PositiveSign))
			{
				// Если установлен положительный признак, и число начинается с него - положительное
				negative = false;
				// Отрезаем положительны признак с пробелами
				tmp = tmp.Remove(0, PositiveSign.Length).Trim();
        // Если во второй раз приходит отрицательный...
				if (!String.IsNullOrEmpty(NegativeSign) && tmp.StartsWith(NegativeSign))
				{
					// ... то это уже бред
					return source;
				}
			}
			else if (!String.IsNullOrEmpty(NegativeSign))
			{
				// Если положительный признак не установлен и первый символ - отрицательный, то оно отрицательно
				negative = tmp.StartsWith(NegativeSign);
				if (negative)
					// Отрезаем отрицательный признак с пробелами
					tmp = tmp.Remove(0, NegativeSign.Length).Trim();
			}
			else // Положительный и отрицательный признаки не установлены.
				negative = false;

			// Удаляем символы разделителя групп
			if (!String.IsNullOrEmpty(groupSeparators))
			{
				// Each character of groupSeparators is removed on its own, so a multi-character
				// value strips every one of its characters.
				foreach (Char c in groupSeparators)
					tmp = tmp.Replace(c.ToString(), String.Empty);
			}

			// Удаляем ведущие нули
			tmp = tmp.TrimStart(new char[] { '0' });

			// Если заданы разделители дробной части, заменяем их все на первый
			// и попытаемся нормализовать строку
			if (!String.IsNullOrEmpty(decimalSeparators))
			{
				Char firstDecimalSeparator = decimalSeparators[0];
				// Every alternative decimal separator is mapped to the first one, so later stages
				// deal with a single separator character.
				for (int i = 1; i < decimalSeparators.Length; i++)
					tmp = tmp.Replace(decimalSeparators[i], firstDecimalSeparator);
				// Теперь в строке заменили весь возможный выбор разделителей дробной части
				// на первый из возможных
				// Если есть разделитель дробной части
				int pos = tmp.IndexOf(firstDecimalSeparator);
				if (pos >= 0)
				{
					// Удаляем нули с конца
					tmp = tmp.TrimEnd(new char[] { '0' });
					// Если был найден только один десятичный разделитель, и он последний
					// в строке - то он крайний и его необходимо удалить
					int rpos = tmp.LastIndexOf(firstDecimalSeparator);
					// A separator left at the end with nothing after it is dropped. For example,
					// "5.00" becomes "5." and then "5".
					if (pos == rpos && rpos == tmp.Length - 1)
						tmp = tmp.Remove(rpos);
				}
				// Если десятичный разделитель есть и стоит в первой позиции - добавляем 0
				if (pos == 0) tmp = "0" + tmp;
			}

			// Если результат пустой...
			if (String.IsNullOrEmpty(tmp))
			{
				// Если исходная строка пустая или содержала нули (значение равно нулю),
				// возвращаем нулевую строку
				if (String.IsNullOrEmpty(source) || source.Contains("0")) return Zero.text;
				// иначе вернем неизмененное значение
				return source;
			}

			// Результат не пустой.
			// Вернем положительное '0', если это '0'.
			if (String.Equals(tmp, "0")) return Zero.text;

			if (negative) return String.Format("{0}{1}", NegativeSign, tmp);
      
			return tmp;
		}

		#endregion

		#region Разбор

		/*  Разбор - это очень тонко. Текущая практика заключается в том,
    * что незначащие нули удаляются, все разделители групп и любые остальные
    * десятичные символы (за исключением конечного разделителя)
    * которые были обнаружены, не реплицируются.

    * decimalSeparators сначала отсеиваются и затем заменяются всеми на первый символ

    * И окончательная проверка числа на соответстве формату
    * если все в порядке, строка присваивается
    */

    /// <summary>Преобразует строковое представление числа в форматированное число.
    /// Исключений не выбрасывает: при ошибке возвращает NaN.</summary>
    public static StringNumber SafeParse(String number)
    {
      return SafeParse(number, GroupSeparators, DecimalSeparators);
    }

		/// <summary>Разбирает строку и возвращает нормализованный объект,
		/// поддерживающий строковое представление, ключевые настройки и т.д.</summary>
		/// <param name="value">Входное значение</param>
		/// <param name="groupSeparators">Разделители групп</param>
		/// <param name="decimalSeparators">Разделители дробной части</param>
		/// <returns>Объект, всегда инициализированный, но, возможно,
		/// недопустимый (NaN)</returns>
    public static StringNumber SafeParse(String value, String groupSeparators, String decimalSeparators)
    {
      // Если строка пустая - вернем пустой объект
      if (String.IsNullOrEmpty(value)) return Empty;

      // если она не содержит цифры - вернем нечисловое значение.
      if (!ContainsNumber(value)) return NaN;

      // Попробовать нормализовать его - это даст нам хорошее строковое представление,
      // содержащее только '0'-'9' для цифр, символ '.' для десятичного разделителя,
      // и символ - для отрицательных значений, и только если последние необходимы.
      String tmp = Normalize(value, groupSeparators, decimalSeparators);

      // Если результат пустой - вернем нечисловое значение
      if (String.IsNullOrEmpty(tmp)) return NaN;
      // Если получившаяся строка ноль - вернем объект, содержащий ноль
      if (String.Equals(tmp, Zero.text)) return Zero;

      // Сначала получим текущий разделитель дробной части.
      Char? usedDecimalSeparator = GetFirstCharOrNull(decimalSeparators);

      // Тест для значения отрицательно (проверяя здесь - это
      // быстрее с предварительной нормализацией применяется.
      bool negative = tmp.StartsWith(NegativeSign);
      // tmp has already been normalized, so a leading negative sign here comes only from the
      // negative branch of Normalize.
      if (negative)
      {
        // Если мы приходим, это отрицательное, вот и это:
        // Во-первых, вырезать символ.
        tmp = tmp.Remove(0, NegativeSign.Length);
        // Затем проверить ноль ..
        if (String.IsNullOrEmpty(tmp)) return NaN; // .. значит, входное значение -
      }

      // Запоминаем разделитель дробной части для нового объекта
      Char? decimalSeparator = usedDecimalSeparator;

      // Теперь нам нужно проверить строку, так как нам необходимо быть уверенным, что
      // она соответствует правильному формату.
      foreach (Char c in tmp)
      {
        // Если приходит разделитель дробной части
        if (c == usedDecimalSeparator)
          // Снимаем установку, второй разделитель уже будет ошибкой
          usedDecimalSeparator = null;
        // Иначе 
        else if (c < '0' || c > '9')
          // Это не число и не разделитель, так что это ошибка.
          return NaN;
      }

      // Если здесь, то это значение корректное
      return new StringNumber(value, tmp, negative, decimalSeparator);
    }


		#endregion

		#region Сравнения

		/// <summary>Проверяет, равны ли значения.</summary>
		/// <param name="a">Первый объект для сравнения</param>
		/// <param name="b">Второй объект для сравнения</param>
		/// <returns>Истина, если они равны, ложь, если неравны или один из двух - нулевая ссылка</returns>
		/// <remarks>
		/// Если ссылки двух объектов равны, сравнение будет истинно, в противном случае,
		/// будут сравниваться нормализованные строковые представления этих объектов.
		/// Это может соответствовать, например "1.10" и "1.1", или "00001" и "1"
		/// и т.д. - в соответствии с текущей культурой.
		/// </remarks>
		static public bool Equals(StringNumber a, StringNumber b)
		{
			// Сравним объекты по ссылкам
			if ((object)a == (object)b) return true;

			// Если один из объектов - нулевая ссылка, то нет
			if ((object)a == null || (object)b == null) return false;

			// Если один из объектов неправильный, также не стоит вопрос
			if (a.IsInvalid || b.IsInvalid) return false;

			// Наконец - True, если знак одинаков и нормализованные строки равны
			return a.IsNegative == b.IsNegative && String.Equals(a.normalized, b.normalized);
		}


		/// <summary>Сравнивает два объекта StringNumber
		/// и возвращает число, соответствующее первому: отрицательное,
		/// если она меньше, 0 если они равны, и положительное, если она больше.</summary>
		/// <param name="a">Первый объект для сравнения</param>
		/// <param name="b">Второй объект для сравнения</param>
		/// <returns>Целое: отрицательное, 0 или положительное, имея в виду,
		/// что первое число меньше, равно или больше, чем второе.</returns>
		/// <exception cref="ArgumentException">Один из объектов - нулевая ссылка или NaN.</exception>
    static public int Compare(StringNumber a, StringNumber b)
		{
			// Если они равны по ссылке, сразу возвращем ноль.
			if ((object)a == (object)b) return 0;

			// Если одно значение представлено нулевой ссылкой, мы
			// не имеем понятия, как сравнивать его с другим - исключение
			if ((object)a == null || (object)b == null)
				throw new ArgumentException();

			// Если одно или оба значения представлены нечисловым значением, мы также не можем
			// сравнить его
			if (a == NaN || b == NaN)
				throw new ArgumentException();

			#region Положительная бесконечность и отрицательная.

			// These sentinel checks rely on reference identity through Equals. An invalid object
			// built elsewhere with the same symbol would not match, and it would then fall through
			// to the sign rules.
			if (a == PositiveInfinity || b == NegativeInfinity) return 1;
			if (a == NegativeInfinity || b == PositiveInfinity) return -1;

			#endregion

			// Правила знаков: положительное > отрицательное,
			// ноль > отрицательное
			if (!a.IsNegative && b.IsNegative) return 1;
			if (!b.IsNegative && a.IsNegative) return -1;

			// Теперь сравниваем абсолютные значения.
			int result = CompareStringNumbers(a, b);

			// Если первый объект был отрицательный, мы должны
			// изменить знак перед возвращением значения
			return a.IsNegative ? -result : result;
		}

		#endregion

		#region Конструкторы (внутренние)

		/// <summary>Инициализирует внутренний конструктор объекта, представляющий собой NaN или одно из значений бесконечности</summary>
		/// <param name="text">Строковое представление объекта</param>
		/// <param name="negative">Если равно true, должно соответствовать объекту, негативному бесконечности, false
		/// - положительному бесконечности</param>
		private StringNumber(String text, bool negative)
		{
			// Установка text значением text. 
			this.text = text;
			// Нормализованной версии нет, только специальный символ
			this.normalized = String.Empty;
			// Нет разделителя
			this.usedDecimalSeparator = null;
			// Не значение ноль
			this.isZero = false;
			// Объект не представляет математическое значение
			this.isInvalid = true;
			// Отрицательная или положительная бесконечность
			this.isNegative = negative;
		}

		/// <summary>Инициализирует внутренний конструктор объекта-числа</summary>
		/// <param name="text">Строковое представление объекта</param>
		/// <param name="normalized">Нормализованное строковое представление абсолютного значения</param>
		/// <param name="negative">Истинно, если объект отрицательный, ложь, если положительный</param>
		/// <param name="decimalSeparator">Использованный символ для отделения дробной части</param>
		private StringNumber(String text, String normalized, bool negative, Char? decimalSeparator)
		{
			// Исходная строка
			this.text = text;
			// Нормализованная строка
			this.normalized = normalized;
			// Разделитель дробной части
			this.usedDecimalSeparator = decimalSeparator;
			// Истинно, если объект - ноль
			this.isZero = String.Equals(normalized, "0");
			// Объект содержит действительное значение
			this.isInvalid = false;
			// Знак значения
			this.isNegative = negative;
		}

		private StringNumber(long number)
		{
			// Так как это - примитивный тип, ошибок разбора здесь быть не может
			text = number.ToString();
			// This normalized form keeps digits only. The magnitude is taken as a decimal, which
			// also holds that of long.MinValue.
			normalized = Math.Abs((decimal)number).ToString();
			usedDecimalSeparator = null;
			isZero = number == 0;
			isInvalid = false;
			isNegative = number < 0;
		}

		private StringNumber(ulong number)
		{
			// Так как это - примитивный тип, ошибок разбора здесь быть не может
			text = number.ToString();
			normalized = text;
			usedDecimalSeparator = null;
			isZero = number == 0;
			isInvalid = false;
			isNegative = false;
		}

		private StringNumber(decimal number)
		{
			// Разбираем строковое представление числа с разделителями текущей культуры
			String groupSeparator, decimalSeparator;
			GetSeparators(out groupSeparator, out decimalSeparator);
			// The decimal is formatted with the current culture and parsed back with that
			// culture's separators, so the two stay in step.
			StringNumber value = StringNumber.SafeParse(number.ToString(), groupSeparator, decimalSeparator);
			if (value.IsInvalid) throw new ArgumentException();
			text = value.text;
			normalized = value.normalized;
			usedDecimalSeparator = value.usedDecimalSeparator;
			isZero = value.IsZero;
			isInvalid = false;
			isNegative = value.IsNegative;
		}

		#endregion

    #region Разделители групп и дробной части

    
    /// <summary>Возвращает или устанавливает набор разделителей дробной части чисел.</summary>
    public static string DecimalSeparators { get; set; }

    /// <summary>Возвращает или устанавливает набор разделителей групп чисел.</summary>
    public static string GroupSeparators { get; set; }

    /// <summary>Возвращает или устанавливает строку, в качестве отрицательного символа числа.</summary>
    public static string NegativeSign { get; set; }

    /// <summary>Возвращает или устанавливает строку, в качестве положительного символа числа.</summary>
    public static string PositiveSign { get; set; }
    
    #endregion

    #region Свойства

    /// <summary>Возвращает значение свойства, соответствующее указанию на ноль.</summary>
    public bool IsZero { [DebuggerStepThrough] get { return isZero; } }

		/// <summary>Возвращает истину, если экземпляр не является числом
		/// (NaN или одна из бесконечностей).</summary>
		public bool IsInvalid { [DebuggerStepThrough] get { return isInvalid; } }

		/// <summary>Возвращает значение свойства, соответствующее указанию об отрицательном значении.
		/// Если равно true, то представлены отрицательные числа, в противном случае - положительные.</summary>
		public bool IsNegative { [DebuggerStepThrough] get { return isNegative; } }

		/// <summary>Возвращает нормализованное строковое представление экземпляра.</summary>
		public String Normalized
		{
			[DebuggerStepThrough]
			get
			{
				// Equality is overridden, so these checks compare through Equals: NaN and both
				// infinities are invalid, and Equals returns false for invalid operands unless
				// they are the very same reference. Only the predefined instances themselves match
				// here.
				if (this == NaN) return "NaN";
				if (this == PositiveInfinity) return String.Format("{0}inf", PositiveSign);
				if (this == NegativeInfinity) return String.Format("{0}inf", NegativeSign);
				if (IsNegative) return String.Format("{0}{1}", NegativeSign, normalized);
				return normalized;
			}
		}

		/// <summary>Возвращает целое, соответствующее знаку данных экземпляра класса</summary>
		public int Sign
		{
			[DebuggerStepThrough]
			get
			{
				// The NaN check matches only the predefined instance. Infinities are not zero, so
				// they give 1 or -1 by their stored sign.
				if (IsZero || this == NaN) return 0;
				if (IsNegative) return -1;
				return 1;
			}
		}

		/// <summary>Исходная строка, из которой был создан экземпляр, без изменений.</summary>
		/// <remarks>Может содержать любые строковые значения - даже если они и не отображают
		/// числовое значение.</remarks>
		private readonly String text;

		/// <summary>Нормализованная версия, в которой цифры сохраняются '0'-'9', с разделителем
		/// дробной части, если есть нецелые дроби, без знака.
		/// Содержит пустую строку для бесконечностей и NaN</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly String normalized;

		/// <summary>Символ разделителя дробной части, использованный для значения,
		/// или null, если он не задан.</summary>
		private readonly Char? usedDecimalSeparator;

		/// <summary>Содержит true, если экземпляр равен нулю, false в других случаях.</summary>
		private readonly bool isZero;

		/// <summary>Содержит истину, если экземпляр не является числом
		/// (NaN или одна из бесконечностей).</summary>
		private readonly bool isInvalid;

		/// <summary>Содержит true, если значение отрицательное, иначе false.</summary>
		private readonly bool isNegative;

		#endregion
		#region Методы override

		/// <summary>Возвращает исходную, оригинальную, строку</summary>
		public override string ToString() { return text; }

		public override bool Equals(object obj)
		{
			// A non-StringNumber argument becomes null through the "as" cast, so the comparison
			// returns false.
			return StringNumber.Equals(this, obj as StringNumber);
		}

		public override int GetHashCode()
		{
			// Мы должны переопределить "GetHashCode ()", когда "Equals" переопределен
			if (text == null) return base.GetHashCode();
			// The hash is taken from the signed normalized value that Equals compares, so equal
			// values written differently, such as "1.10" and "1.1", hash alike.
			return Normalized.GetHashCode();
		}

		public bool Equals(StringNumber other)
		{
			return Equals(this, other);
		}

		public int CompareTo(StringNumber other)
		{
			return Compare(this, other);
		}

		#endregion

		#region Операторы и перегрузки

		/// <summary>Получает исходную строку.</summary>
		/// <param name="value">Объект, который нужно привести к типу строки.</param>
		/// <returns>Строковое представление входного значения
		/// (то, которое присвоено конструктору при создании)</returns>
		[DebuggerStepThrough]
		public static explicit operator String(StringNumber value)
		{
			// A null value throws NullReferenceException here.
			return value.text;
		}

		/// <summary>Приводит строку к экземпляру StringNumber, обычно вызывая метод SafeParse</summary>
		/// <param name="value">Строковый объект, который должен быть приведен</param>
		/// <returns>Полностью инициализированный экземпляр StringNumber</returns>
		public static explicit operator StringNumber(String value)
		{
			return StringNumber.SafeParse(value);
		}

		public static implicit operator StringNumber(long value)
		{
			// Zero maps to the shared Zero instance, so reference-equality shortcuts also work for
			// zero.
			if (value == 0) return Zero;
			return new StringNumber(value);
		}

		public static implicit operator StringNumber(ulong value)
		{
			if (value == 0) return Zero;
			return new StringNumber(value);
		}

		public static implicit operator StringNumber(decimal value)
		{
			if (value == 0) return Zero;
			return new StringNumber(value);
		}

		/// <summary>Возвращает истину, если данные объекты равны, иначе лож</summary>
		/// <param name="a">Объект для сравнения</param>
    /// <param name="b">Объект для сравнения</param>
    [DebuggerStepThrough]
    public static bool operator ==(StringNumber a, StringNumber b) { return Equals(a, b); }

    /// <summary>Возвращает истину, если данные объекты не равны, иначе лож</summary>
    /// <param name="a">Объект для сравнения</param>
    /// <param name="b">Объект для сравнения</param>
    [DebuggerStepThrough]
    public static bool operator !=(StringNumber a, StringNumber b) { return !Equals(a, b); }

    /// <summary>Возвращает истину, если первый объект больше второго, иначе лож</summary>
    /// <param name="a">Объект для сравнения</param>
    /// <param name="b">Объект для сравнения</param>
    [DebuggerStepThrough]
    public static bool operator >(StringNumber a, StringNumber b) { return Compare(a, b) > 0; }

    /// <summary>Возвращает истину, если первый объект меньше второго, иначе лож</summary>
    /// <param name="a">Объект для сравнения</param>
    /// <param name="b">Объект для сравнения</param>
    [DebuggerStepThrough]
    public static bool operator <(StringNumber a, StringNumber b) { return Compare(a, b) < 0; }

    /// <summary>Возвращает истину, если первый объект больше или равен второму, иначе лож</summary>
    /// <param name="a">Объект для сравнения</param>
    /// <param name="b">Объект для сравнения</param>
    [DebuggerStepThrough]
    public static bool operator >=(StringNumber a, StringNumber b) { return Compare(a, b) >= 0; }

    /// <summary>Возвращает истину, если первый объект меньше или равен второму, иначе лож</summary>
    /// <param name="a">Объект для сравнения</param>
    /// <param name="b">Объект для сравнения</param>
    [DebuggerStepThrough]
    public static bool operator <=(StringNumber a, StringNumber b) { return Compare(a, b) <= 0; }

    /// <summary>Добавляет первый объект ко второму и возвращает сумму</summary>
    [DebuggerStepThrough]
    public static StringNumber operator +(StringNumber a, StringNumber b) { return AddNumbers(a, b); }

    /// <summary>Вычитает второй объект из первого и возвращает разность</summary>
    [DebuggerStepThrough]
    public static StringNumber operator -(StringNumber a, StringNumber b) { return SubtractNumbers(a, b); }

    /// <summary>Возвращает число с тем же абсолютным значением и противоположным знаком.</summary>
    [DebuggerStepThrough]
    public static StringNumber operator -(StringNumber src) { return GetNegative(src); }
    #endregion
  }
}
