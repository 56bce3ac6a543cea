// Stand-in for cs-mic, its maker's package that is not served here; NCalc does the evaluation.
using NCalc;

namespace CSMic;

public interface ICodedFunction
{
    string Name { get; }

    IEnumerable<FunctionArgument> ExpectedArguments { get; }

    decimal Execute(decimal[] arguments);
}

public record FunctionArgument(string Name);

public class InputInterpreter
{
    internal List<ICodedFunction> Functions { get; } = [];

    public decimal NumericValue { get; private set; }

    public string StringValue { get; private set; } = string.Empty;

    public void Interpret(string input)
    {
        NumericValue = 0;
        StringValue = string.Empty;
        try
        {
            var expression = new Expression(input, ExpressionOptions.DecimalAsDefault);
            foreach (var function in Functions)
            {
                expression.Functions[function.Name] = data => function.Execute(data.Select((_, i) => Convert.ToDecimal(data.Evaluate(i))).ToArray());
            }

            NumericValue = Convert.ToDecimal(expression.Evaluate());
        }
        catch (Exception e)
        {
            StringValue = e.Message;
        }
    }
}
