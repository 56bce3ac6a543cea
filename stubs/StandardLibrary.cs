// Stand-in for the standard library of cs-mic.
namespace CSMic.StandardLibrary;

public static class Initializer
{
    public static void InitializeAll(InputInterpreter interpreter)
    {
        interpreter.Functions.AddRange(typeof(Initializer).Assembly.GetTypes()
            .Where(type => !type.IsAbstract && typeof(ICodedFunction).IsAssignableFrom(type))
            .Select(type => (ICodedFunction)Activator.CreateInstance(type)!));
    }
}

public abstract class CodedFunction(string name, params string[] arguments) : ICodedFunction
{
    public string Name => name;

    public IEnumerable<FunctionArgument> ExpectedArguments => arguments.Select(argument => new FunctionArgument(argument));

    public abstract decimal Execute(decimal[] arguments);
}

public class Abs() : CodedFunction("abs", "value")
{
    public override decimal Execute(decimal[] arguments) => Math.Abs(arguments[0]);
}

public class Min() : CodedFunction("min", "first", "second")
{
    public override decimal Execute(decimal[] arguments) => Math.Min(arguments[0], arguments[1]);
}

public class Max() : CodedFunction("max", "first", "second")
{
    public override decimal Execute(decimal[] arguments) => Math.Max(arguments[0], arguments[1]);
}

public class Round() : CodedFunction("round", "value", "decimals")
{
    public override decimal Execute(decimal[] arguments) => Math.Round(arguments[0], (int)arguments[1]);
}
