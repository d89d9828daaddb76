using System;
using System.Collections.Generic;
using System.Globalization;

namespace ALBELOR.Math
{
	/// <summary>
	/// A node of a parsed expression: a number or a name as a leaf, or a function or operator
	/// applied to its arguments.
	/// </summary>
	public class Expression
	{
		static readonly Function Builtin = new Function();

		// Null for a leaf; a call with no arguments has an empty list.
		readonly List<Expression> Arguments;

		public Expression(object token, List<Expression> arguments = null)
		{
			Token = token;
			Arguments = arguments;
		}

		/// <summary>
		/// A decimal for a number; a string for a name, a function or an operator.
		/// </summary>
		public object Token { get; }

		public bool IsLeaf { get { return Arguments == null; } }

		public Expression this[int i] { get { return Arguments[i]; } }

		public Expression Lhs { get { return Arguments[0]; } }

		public Expression Rhs { get { return Arguments[1]; } }

		public bool HasRhs { get { return Arguments != null && Arguments.Count > 1; } }

		public Function Function { get { return Builtin; } }
	}

	/// <summary>
	/// The parser's own functions: the four arithmetic operators over decimal operands.
	/// </summary>
	public class Function
	{
		static readonly Dictionary<string, Func<decimal, decimal, decimal>> Operators = new Dictionary<string, Func<decimal, decimal, decimal>>
		{
			{ "+", (a, b) => a + b },
			{ "-", (a, b) => a - b },
			{ "*", (a, b) => a * b },
			{ "/", (a, b) => a / b },
		};

		public object Eval(Expression expr)
		{
			Func<decimal, decimal, decimal> op;

			if (expr.IsLeaf || !Operators.TryGetValue((string)expr.Token, out op))
				throw new NotSupportedException($"unknown function {expr.Token}");

			return op(Operand(expr.Lhs), Operand(expr.Rhs));
		}

		static decimal Operand(Expression expr)
		{
			return expr.Token is decimal ? (decimal)expr.Token : (decimal)expr.Function.Eval(expr);
		}
	}

	/// <summary>
	/// Reads numbers, names, calls "name(arg, ...)", parentheses and + - * / with the usual
	/// precedence.
	/// </summary>
	public class Parser
	{
		readonly string Text;
		readonly CultureInfo Culture;
		int Pos;

		Parser(string text, CultureInfo culture)
		{
			Text = text;
			Culture = culture;
		}

		public static Expression ParseExpr(string s, CultureInfo culture)
		{
			Parser parser = new Parser(s, culture);
			Expression expr = parser.Sum();

			if (parser.Peek() != '\0') throw parser.Error();

			return expr;
		}

		Expression Sum()
		{
			Expression expr = Product();

			while (Peek() == '+' || Peek() == '-')
				expr = Binary(expr, Product);

			return expr;
		}

		Expression Product()
		{
			Expression expr = Operand();

			while (Peek() == '*' || Peek() == '/')
				expr = Binary(expr, Operand);

			return expr;
		}

		Expression Binary(Expression lhs, Func<Expression> rhs)
		{
			string op = Text[Pos++].ToString();

			return new Expression(op, new List<Expression> { lhs, rhs() });
		}

		Expression Operand()
		{
			char c = Peek();

			if (c == '(')
			{
				Pos++;
				Expression inner = Sum();
				Expect(')');
				return inner;
			}

			int start = Pos;

			// A minus sign where an operand is expected belongs to the number.
			if (c == '-') Pos++;

			if (Pos < Text.Length && IsNumberChar(Text[Pos]))
			{
				while (Pos < Text.Length && IsNumberChar(Text[Pos])) Pos++;

				return new Expression(decimal.Parse(Text.Substring(start, Pos - start), NumberStyles.Number, Culture));
			}

			while (Pos < Text.Length && IsNameChar(Text[Pos])) Pos++;

			if (Pos == start || Text[start] == '-') throw Error();

			string name = Text.Substring(start, Pos - start);

			if (Peek() != '(') return new Expression(name);

			Pos++;
			List<Expression> arguments = new List<Expression>();

			if (Peek() != ')')
			{
				arguments.Add(Sum());
				while (Peek() == ',')
				{
					Pos++;
					arguments.Add(Sum());
				}
			}

			Expect(')');

			return new Expression(name, arguments);
		}

		bool IsNumberChar(char c)
		{
			return char.IsDigit(c) || Culture.NumberFormat.NumberDecimalSeparator.IndexOf(c) >= 0;
		}

		static bool IsNameChar(char c)
		{
			// Names are colours, so they may hold "#" and the modifier separators ";" and "|".
			return char.IsLetterOrDigit(c) || c == '_' || c == '#' || c == ';' || c == '|';
		}

		char Peek()
		{
			while (Pos < Text.Length && char.IsWhiteSpace(Text[Pos])) Pos++;

			return Pos < Text.Length ? Text[Pos] : '\0';
		}

		void Expect(char c)
		{
			if (Peek() != c) throw Error();

			Pos++;
		}

		FormatException Error()
		{
			return new FormatException($"unexpected character at {Pos} in \"{Text}\"");
		}
	}
}
