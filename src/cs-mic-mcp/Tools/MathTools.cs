/*
 * Provides two MCP tools over cs-mic. One evaluates an expression string. The other filters the
 * standard-library function list by name. That list is also shared with the documentation
 * resource, and both format entries through PrintFunctionInfo as "Name(arg, arg)".
 */
using System.ComponentModel;
using CapyKit.Extensions;
using CSMic;
using CSMic.StandardLibrary;
using ModelContextProtocol.Server;

namespace cs_mic_mcp.Tools;

[McpServerToolType]
public class MathTools
{
    /// <summary>
    /// Assembly.GetTypes runs once, but the Where/Select query is lazy. Every enumeration therefore
    /// creates new instances of each concrete ICodedFunction type, using its parameterless
    /// constructor.
    /// </summary>
    internal static IEnumerable<ICodedFunction> standardLibraryFunctions =
               typeof(Initializer).Assembly.GetTypes().Where(type => !type.IsAbstract && typeof(ICodedFunction).IsAssignableFrom(type))
                              .Select(Activator.CreateInstance)
                              .OfType<ICodedFunction>();

    [McpServerTool(), Description("Evaluate mathematical expressions deterministically using cs-mic, an expression parser. Use this tool instead of calculating arithmetic operations yourself. See the cs-mic function reference resource for supported functions.")]
    public static string Calculate(string expression)
    {
        // Each call builds and initializes its own interpreter, so one call's state does not reach
        // the next.
        InputInterpreter interpreter = new InputInterpreter();

        Initializer.InitializeAll(interpreter);

        interpreter.Interpret(expression);

        // Returns the string result when it has text. Otherwise it returns the numeric value in
        // invariant culture, for example "2.5" rather than "2,5".
        return interpreter.StringValue.IfNullOrWhiteSpace(interpreter.NumericValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    [McpServerTool(), Description("Search the functions supported by cs-mic. Use this when you need to know whether a mathematical function exists or what syntax it uses. If the search expression is empty, all functions are returned.")]
    public static IEnumerable<string> Search(string expression)
    {
        if (string.IsNullOrWhiteSpace(expression))
        {
            foreach (var function in standardLibraryFunctions)
            {
                yield return PrintFunctionInfo(function);
            }
        }
        else
        {
            expression = expression.ToLower().Trim();
            // A function matches if the trimmed term appears, ignoring case, in its name or in any
            // argument name.
            foreach (var function in standardLibraryFunctions.Where(f => f.Name.Contains(expression, StringComparison.InvariantCultureIgnoreCase)
                                                                         || f.ExpectedArguments.Any(ea => ea.Name.Contains(expression, StringComparison.InvariantCultureIgnoreCase))))
            {
                yield return PrintFunctionInfo(function);
            }
        }
    }

    internal static string PrintFunctionInfo(ICodedFunction function)
    {
        return function.Name + "(" + string.Join(", ", function.ExpectedArguments.Select(ea => ea.Name)) + ")";
    }
}
