/*
 * Builds a Sprache grammar for a small scripting language and turns script text into Syntax trees
 * wrapped in a Script. Each public property composes a fresh combinator from the others, covering
 * operators, literals, class method calls, variables and if blocks, and EntryPoint ties them
 * together. The private variables list is shared state: DeclaredVariableName accepts only names in
 * it and DeclaringVariableName only names not in it, so results depend on what the list holds when
 * parsing runs. Parse empties the list first, while ParseWithExternalVariables keeps names
 * supplied through AddVariable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MojoSharp.Common;
using MojoSharp.Syntax;
using MojoSharp.Utils;
using Sprache;

namespace MojoSharp.Parseator
{
    public class Parser

    {
        /// <summary>
        /// Names the variable parsers treat as declared; it is filled through AddVariable, and the
        /// Parser itself is passed to each VariableSyntax and VariableSetSyntax it builds.
        /// </summary>
        private readonly List<string> variables = new List<string>();
        public virtual Parser<BinaryOperationSyntax> BinaryOperation
        {
            get
            {
                // Exactly one operator sits between two operands, and each side is
                // AllowedExpresionForOperator, which has no bare binary operation, so longer
                // chains need parentheses, e.g. (1 + 2) * 3. The later from clauses are built
                // inside lambdas, so the mutual references among these properties do not recurse
                // while the parser is being composed.
                return
                   from left in AllowedExpresionForOperator.Token()
                   from operation in BinaryOperationType.Token()
                   from right in AllowedExpresionForOperator.Token()
                   select new BinaryOperationSyntax(operation, left, right);
            }

        }

        public virtual Parser<BinaryOperationId> BinaryOperationType
        {
            get
            {
                // Or keeps the first alternative that succeeds, so two-character operators come
                // first: with > ahead of >=, the text >= 2 would read as > and leave = 2 unparsed.
                return Sprache.Parse.String("==").Return(BinaryOperationId.Equal)
                    .Or(Sprache.Parse.String(">=").Return(BinaryOperationId.GreaterEquals))
                    .Or(Sprache.Parse.String("<=").Return(BinaryOperationId.LessEquals))
                    .Or(Sprache.Parse.String(">").Return(BinaryOperationId.Greater))
                    .Or(Sprache.Parse.String("<").Return(BinaryOperationId.Less))
                    .Or(Sprache.Parse.String("+").Return(BinaryOperationId.Addition))
                    .Or(Sprache.Parse.String("-").Return(BinaryOperationId.Substraction))
                    .Or(Sprache.Parse.String("*").Return(BinaryOperationId.Multiplication))
                    .Or(Sprache.Parse.String("/").Return(BinaryOperationId.Division))
                    .Or(Sprache.Parse.String("and").Return(BinaryOperationId.And))
                    .Or(Sprache.Parse.String("or").Return(BinaryOperationId.Or))
               ;
            }

        }

        public virtual Parser<BlockSyntax> Block
        {
            get
            {
                // XMany stops at the first text that is not an expression but fails the block if
                // an expression matches only partly; zero expressions give an empty block.
                return Expression.XMany()
                    .Select(value => new BlockSyntax(value));
               
            }

        }

        public virtual Parser<IEnumerable<Syntax.Syntax>> EntryPoint
        {
            // Block can succeed without consuming input, and Sprache's repetition stops when an
            // item makes no progress, so leftover text is caught by the End applied in Parse.
            get { return Block.Or<Syntax.Syntax>(If).XMany().Select(script => script); }

        }

        public virtual Parser<ExpressionSyntax> Expression
        {
            get
            {
                // Alternatives are tried in order and the first success wins, so BinaryOperation
                // precedes Literal: for 5 + 2, Literal first would take 5 and leave + 2, while for
                // plain 5 BinaryOperation fails at the operator and Literal then parses it. Each
                // Named call wraps the whole chain built so far, not just the alternative added
                // before it.
                return (from value in ClassMethod.Named("Class Method").Or<Syntax.Syntax>(If)
                            .Or(BinaryOperation).Named("Binary")
                            .Or(UnaryOperation).Named("Unary")
                            .Or(Literal).Named("Literal")
                            .Or(GlobalVariableDeclaration).Named("Global Var")
                            .Or(VariableDeclaration).Named("Var")
                            .Or(VariableSet).Named("Var Set")
                            .Or(VariableGet).Named("Var Get")
                        select new ExpressionSyntax
                        (value));
            }
        }
        public virtual Parser<IfSyntax> If
        {
            get
            {

                // Form is if ( condition ) statements endif; the body is a Block, so it may be
                // empty or hold nested ifs through Expression.
                return from ifText in Sprache.Parse.String("if").Token()
                       from lPar in Sprache.Parse.Char('(').Token()
                       from cond in Expression
                       from rPar in Sprache.Parse.Char(')').Token()
                       from block in Block
                       from endif in Sprache.Parse.String("endif").Token()
                       select new IfSyntax(cond, block);

            }

        }

        public virtual Parser<LiteralSyntax> Literal
        {
            get
            {

                // Boolean is tried before Text and Number; the chosen result is rebuilt as a new
                // LiteralSyntax from its Token.
                return
                    from value in Boolean
                        .Or(Text)
                        .Or(Number)
                    select new LiteralSyntax(value.Token);
            }

        }

        public virtual Parser<LiteralSyntax> Boolean
        {
            get
            {

                return
                    from value in True
                        .Or(False)
                    select new LiteralSyntax(value.Token);
            }
        }

        public virtual Parser<LiteralSyntax> True
        {
            get
            {
                // Token allows whitespace around the keyword; the value is the keyword text
                // itself.
                return from v in Sprache.Parse.String("true").Token().Text()
                       select new LiteralSyntax(v);
            }
        }

        public virtual Parser<LiteralSyntax> False
        {
            get
            {
                return from v in Sprache.Parse.String("false").Token().Text()
                       select new LiteralSyntax(v);

            }
        }

        public virtual Parser<LiteralSyntax> Number
        {
            get
            {

                // Digits, then an optional dot and optional fraction digits: 3.14 gives header 3
                // and floating 14, so 3.14; plain 3 gives 3; 3. consumes the dot but, with no
                // digits after it, yields 3. It is not wrapped in Token, so callers handle
                // surrounding whitespace.
                return
                    from header in Sprache.Parse.Number
                    from dot in Sprache.Parse.Char('.').Optional()
                    from floating in Sprache.Parse.Number.Optional()
                    select new LiteralSyntax(header + (floating.IsDefined ? "." + floating.Get() : ""));
            }

        }

        public virtual Parser<LiteralSyntax> Text
        {
            get
            {

                // A double-quoted run of any characters except a quote, with no escape form; the
                // quotes are dropped from the value.
                return from open in Sprache.Parse.Char('"')
                       from content in Sprache.Parse.CharExcept('"').Many().Text()
                       from close in Sprache.Parse.Char('"')
                       select new LiteralSyntax(content);
            }

        }

        public virtual Parser<ClassMethodSyntax> ClassMethod
        {
            get
            {
                // The class name must be listed by AvaliableClassMethods.GetAvaliableObjects, and
                // the method name is checked against the methods of that parsed class, which is
                // why MethodFromClass takes cls and runs inside the query.
                return from cls in ClassName
                    from dot in Sprache.Parse.Char('.').Token()
                    from method in MethodFromClass(cls)
                    from open in Sprache.Parse.Char('(').Token()
                    from par in Parameters
                    from close in Sprache.Parse.Char(')').Token()
                    select new ClassMethodSyntax(cls, method, par);

            }

        }

       

        public virtual Parser<IEnumerable<ExpressionSyntax>> Parameters
        {
            get
            {
                // DelimitedBy needs at least one argument, so Optional covers a call with none and
                // GetOrElse turns that into an empty list; commas may have whitespace around them.
                return AllowedParameters.DelimitedBy(Sprache.Parse.Char(',').Token()).Optional()
                    .Select(values => values.GetOrElse(new List<ExpressionSyntax>()));

            }

        }

        public virtual Parser<ExpressionSyntax> AllowedParameters
        {
            get
            {
                // Arguments can be calls, operations, literals or variable reads, but not
                // declarations, assignments or ifs; BinaryOperation comes before Literal so 1 + 2
                // is taken as one argument.
                return
                (from value in ClassMethod
                    .Or<Syntax.Syntax>(BinaryOperation)
                    .Or(UnaryOperation)
                    .Or(Literal)
                    .Or(VariableGet)
                    select new ExpressionSyntax(value));
            }
        }

        public virtual Parser<UnaryOperationSyntax> UnaryOperation
        {
            get
            {

                // The operand is AllowedExpresionForOperator, so not applies to a single call,
                // literal, variable read or parenthesised operation.
                return
                    from operation in UnaryOperationType.Token()
                    from value in AllowedExpresionForOperator.Token()
                    select new UnaryOperationSyntax(operation, value);
            }

        }

        public virtual Parser<ExpressionSyntax> AllowedExpresionForOperator
        {
            get
            {
                // Operands exclude bare operations: if BinaryOperation were listed here, parsing
                // its left operand would call BinaryOperation again at the same position without
                // end.
                return
                        (from value in ClassMethod
                        .Or<Syntax.Syntax>(OperatorBetweenParenthesis)
                        .Or(Literal)
                        .Or(VariableGet)
                         select new ExpressionSyntax(value));
            }

        }
        public virtual Parser<ExpressionSyntax> OperatorBetweenParenthesis
        {
            get
            {
                // Parentheses restart the operator grammar, so (a.get + 1) can itself be an
                // operand of another operator.
                return
                    from lPar in Sprache.Parse.Char('(').Token()
                    from op in UnaryOperation
                        .Or<Syntax.Syntax>(BinaryOperation)
                        .Or(Literal)
                        .Or(VariableGet)
                    from rPar in Sprache.Parse.Char(')').Token()
                    select new ExpressionSyntax(op);
            }


        }

        public virtual Parser<UnaryOperationId> UnaryOperationType
        {
            get
            {
                // Only not is recognised; whitespace around it is handled by the Token in
                // UnaryOperation.
                return Sprache.Parse.String("not").Return(UnaryOperationId.Not);
            }

        }

        public virtual Parser<VariableSyntax> VariableDeclaration
        {
            get
            {
                // Form is var followed by a space, then the name and a trailing dot, e.g. var x.;
                // a name already in the variables list is refused, so declaring a known name
                // fails.
                return
                    from @var in Sprache.Parse.String("var ").Token()
                    from name in DeclaringVariableName
                    select new VariableSyntax(name, VariableOperationId.Declaration, this);

            }

        }

        public virtual Parser<VariableSyntax> GlobalVariableDeclaration
        {
            get
            {
                // Same shape as VariableDeclaration, but introduced by gvar and marked as a global
                // declaration.
                return
                    from @var in Sprache.Parse.String("gvar ").Token()
                    from name in DeclaringVariableName
                    select new VariableSyntax(name, VariableOperationId.GlobalDeclaration, this);

            }

        }


        public virtual Parser<VariableSyntax> VariableGet
        {
            get
            {
                // Reads take the form name.get and only accept names in the variables list.
                return from name in DeclaredVariableName
                    from separator in Sprache.Parse.Char('.')
                    from op in Sprache.Parse.String("get").Token()
                    select new VariableSyntax(name, VariableOperationId.Get, this);


            }

        }

        public virtual Parser<VariableSetSyntax> VariableSet
        {
            get
            {
                // Assignment name = value for a declared name; the value is an operator operand,
                // so a sum must be parenthesised, e.g. x = (x.get + 1).
                return from name in DeclaredVariableName
                    from op in Sprache.Parse.Char('=').Token()
                    from right in AllowedExpresionForOperator
                    select new VariableSetSyntax(name, right, this);

            }

        }
        public virtual Parser<VariableSyntax> VariableGetUndeclaredVar
        {
            get
            {
                // Same as VariableGet except that any identifier is accepted, whether or not it is
                // in the variables list.
                return from name in Sprache.Parse.Identifier(Sprache.Parse.Letter, Sprache.Parse.LetterOrDigit).Token()
                    from separator in Sprache.Parse.Char('.')
                    from op in Sprache.Parse.String("get").Token()
                    select new VariableSyntax(name, VariableOperationId.Get, this);


            }

        }

        public virtual Parser<VariableSetSyntax> VariableSetUndeclaredVar
        {
            get
            {
                // Same as VariableSet except that any identifier is accepted, whether or not it is
                // in the variables list.
                return from name in Sprache.Parse.Identifier(Sprache.Parse.Letter, Sprache.Parse.LetterOrDigit).Token()
                    from op in Sprache.Parse.Char('=').Token()
                    from right in AllowedExpresionForOperator
                    select new VariableSetSyntax(name, right, this);

            }

        }

        public virtual Parser<string> DeclaringVariableName
        {
            get
            {
                // A dot must follow the name directly, as in x., then the Where rejects names
                // already in the list; only the name is returned.
                return from a in (from name in Sprache.Parse.Identifier(Sprache.Parse.Letter, Sprache.Parse.LetterOrDigit).Token()
                        from separator in Sprache.Parse.Char('.')
                        select new {name, separator}).Where(a => !variables.Contains(a.name))
                    select a.name;

            }

        }
        public virtual Parser<string> DeclaredVariableName
        {
            get
            {
                // Succeeds only for names currently in the variables list, so reads and
                // assignments of names never added fail to parse.
                return Sprache.Parse.Identifier(Sprache.Parse.Letter, Sprache.Parse.LetterOrDigit).Token()
                    .Where(name => variables.Contains(name));


            }

        }
        public virtual Parser<string> ClassName
        {
            get
            {
                // Only identifiers returned by AvaliableClassMethods.GetAvaliableObjects count as
                // class names.
                return Sprache.Parse.Identifier(Sprache.Parse.Letter, Sprache.Parse.LetterOrDigit).Token()
                    .Where(obj => AvaliableClassMethods.GetAvaliableObjects().Contains(obj));
            }
        }
        /// <summary>
        /// The allowed method names depend on the class already parsed, so this builds a parser per
        /// class name.
        /// </summary>
        public virtual Parser<string> MethodFromClass(string cls)
        {
            return Sprache.Parse.Identifier(Sprache.Parse.Letter, Sprache.Parse.LetterOrDigit).Token()
                .Where(method => AvaliableClassMethods.GetAvaliableMethods(cls).Contains(method));
        }

        public Script Parse(string script)
        {
            // Clearing first makes the result independent of earlier parses and AddVariable calls.
            variables.Clear();
            script = script.Clean();
            // End demands the whole cleaned text be consumed, so any unparsed remainder fails;
            // Sprache's Parse throws a ParseException on failure, and ToList materializes the
            // items before the Script is built.
            return new Script(EntryPoint.Token().End().Parse(script).ToList());
        }
        /// <summary>
        /// Unlike Parse this keeps the variables list, so names added through AddVariable count as
        /// declared; add them before calling this, as a call to Parse would clear them.
        /// </summary>
        public Script ParseWithExternalVariables(string script)
        {
            script = script.Clean();
            return new Script(EntryPoint.Token().End().Parse(script).ToList());
        }

        public void AddVariable(string variableName)
        {
            // There is no duplicate check; a name added twice stays in the list twice.
            variables.Add(variableName);
        }
    }
}
