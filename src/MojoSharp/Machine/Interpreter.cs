/*
 * Walks a parsed script's syntax tree and runs it directly. Run starts a fresh locals dictionary
 * and evaluates each top-level node in order. Evaluate dispatches on the node type and recurses,
 * handing literals, operators, variable access and smart-object calls to their helpers. Locals
 * last for one Run only, while context.GlobalVariables persists between runs, so gvar values carry
 * over.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MojoSharp.SmartObjects;
using MojoSharp.Syntax;

namespace MojoSharp.Machine
{
	/// <summary>
	/// Runs a parsed Mojo script once: its blocks and ifs in order, its variables (var: for this run; gvar: kept in
	/// the context) and its calls of the smart objects' methods. Values are booleans, numbers (float) and texts.
	/// </summary>
	public static class Interpreter
	{
		public static void Run(Script script, MojoSharp.Context.Context context)
		{
			// A new dictionary on each call, so var values never survive into the next run of the
			// same script.
			var locals = new Dictionary<string, object>();
			foreach (Syntax.Syntax syntax in script.Syntaxes)
			{
				Evaluate(syntax, context, locals);
			}
		}

		private static object Evaluate(Syntax.Syntax syntax, MojoSharp.Context.Context context, Dictionary<string, object> locals)
		{
			if (syntax is ExpressionSyntax expression)
			{
				return Evaluate(expression.Value, context, locals);
			}
			if (syntax is BlockSyntax block)
			{
				foreach (ExpressionSyntax blockExpression in block.Expressions)
				{
					Evaluate(blockExpression, context, locals);
				}
				return null;
			}
			if (syntax is IfSyntax ifSyntax)
			{
				// Convert.ToBoolean makes a nonzero number true and null false; text other than
				// true or false throws and ends the run.
				if (Convert.ToBoolean(Evaluate(ifSyntax.Condition, context, locals)))
				{
					Evaluate(ifSyntax.Block, context, locals);
				}
				return null;
			}
			if (syntax is LiteralSyntax literal)
			{
				return Literal(literal.Token);
			}
			if (syntax is UnaryOperationSyntax unary)
			{
				return !Convert.ToBoolean(Evaluate(unary.Value, context, locals));
			}
			if (syntax is BinaryOperationSyntax binary)
			{
				// Both operands are evaluated, left then right, before Binary sees the operator,
				// so and/or never skip their right side or its calls.
				return Binary(binary.Operation, Evaluate(binary.Left, context, locals), Evaluate(binary.Right, context, locals));
			}
			if (syntax is VariableSyntax variable)
			{
				return Variable(variable, context, locals);
			}
			if (syntax is VariableSetSyntax set)
			{
				object value = Evaluate(set.Value, context, locals);
				(locals.ContainsKey(set.Name) ? locals : context.GlobalVariables)[set.Name] = value;
				return value;
			}
			if (syntax is ClassMethodSyntax call)
			{
				return Call(call, call.Parameters.Select(p => Evaluate(p, context, locals)).ToArray(), context);
			}
			throw new InvalidOperationException("Unknown syntax " + syntax.GetType().Name);
		}

		private static object Literal(string token)
		{
			bool boolean;
			float number;
			// A boolean parse wins first, then an invariant-culture float, so a token "2.5"
			// becomes 2.5f and only anything else stays text.
			if (bool.TryParse(token, out boolean))
			{
				return boolean;
			}
			if (float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				return number;
			}
			return token;
		}

		private static object Variable(VariableSyntax variable, MojoSharp.Context.Context context, Dictionary<string, object> locals)
		{
			switch (variable.Operation)
			{
				case VariableOperationId.Declaration:
					locals[variable.Name] = null;
					return null;
				case VariableOperationId.GlobalDeclaration:
					// gvar keeps a value already held from an earlier run and only creates missing
					// names.
					if (!context.GlobalVariables.ContainsKey(variable.Name))
					{
						context.GlobalVariables[variable.Name] = null;
					}
					return null;
				default:
					object value;
					// Locals are searched first, so a local hides a global with the same name.
					if (locals.TryGetValue(variable.Name, out value) || context.GlobalVariables.TryGetValue(variable.Name, out value))
					{
						return value;
					}
					throw new InvalidOperationException("Variable " + variable.Name + " not declared");
			}
		}

		private static object Binary(BinaryOperationId operation, object left, object right)
		{
			switch (operation)
			{
				case BinaryOperationId.Equal:
					// If either side is a float, both are converted, so 3 == "3" is true;
					// otherwise Equals compares texts and booleans by value.
					return left is float || right is float ? Convert.ToSingle(left, CultureInfo.InvariantCulture) == Convert.ToSingle(right, CultureInfo.InvariantCulture) : Equals(left, right);
				case BinaryOperationId.And:
					return Convert.ToBoolean(left) && Convert.ToBoolean(right);
				case BinaryOperationId.Or:
					return Convert.ToBoolean(left) || Convert.ToBoolean(right);
				case BinaryOperationId.Addition:
					// With text on either side, + concatenates: "n=" + 2 gives "n=2"; otherwise it
					// falls through to float addition.
					if (left is string || right is string)
					{
						return Convert.ToString(left, CultureInfo.InvariantCulture) + Convert.ToString(right, CultureInfo.InvariantCulture);
					}
					break;
			}
			// All remaining operators work on floats; Convert.ToSingle turns true into 1, false
			// and null into 0, and throws on non-numeric text.
			float a = Convert.ToSingle(left, CultureInfo.InvariantCulture);
			float b = Convert.ToSingle(right, CultureInfo.InvariantCulture);
			switch (operation)
			{
				case BinaryOperationId.GreaterEquals: return a >= b;
				case BinaryOperationId.LessEquals: return a <= b;
				case BinaryOperationId.Greater: return a > b;
				case BinaryOperationId.Less: return a < b;
				case BinaryOperationId.Addition: return a + b;
				case BinaryOperationId.Substraction: return a - b;
				case BinaryOperationId.Multiplication: return a * b;
				default: return a / b;
			}
		}

		private static object Call(ClassMethodSyntax call, object[] arguments, MojoSharp.Context.Context context)
		{
			SmartObject smartObject = context.GetSmartObject(call.ClassName);
			if (smartObject == null)
			{
				throw new InvalidOperationException(call.ClassName + " is not in the scene");
			}
			// The first public instance method matching name and argument count is taken;
			// parameter types play no part in the choice.
			MethodInfo method = smartObject.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == call.MethodName && m.GetParameters().Length == arguments.Length);
			if (method == null)
			{
				throw new InvalidOperationException(call.ClassName + "." + call.MethodName + " takes no " + arguments.Length + " parameters");
			}
			ParameterInfo[] parameters = method.GetParameters();
			for (int i = 0; i < arguments.Length; i++)
			{
				// Each argument is converted to its parameter's type, so a float can reach an int
				// or string parameter; unconvertible values throw.
				arguments[i] = Convert.ChangeType(arguments[i], parameters[i].ParameterType, CultureInfo.InvariantCulture);
			}
			return method.Invoke(smartObject, arguments);
		}
	}
}
