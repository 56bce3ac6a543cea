/*
 * Publishes one MCP resource: every standard-library function signature on its own line, in the
 * same format the search tool returns.
 */
using System.ComponentModel;
using ModelContextProtocol.Server;

namespace cs_mic_mcp.Resources;

[McpServerResourceType]
public class DocumentationResources
{
    [McpServerResource, Description("Reference for functions supported by cs-mic expressions.")]
    public static string GetFunctions()
    {
        return string.Join(Environment.NewLine, Tools.MathTools.standardLibraryFunctions.Select(Tools.MathTools.PrintFunctionInfo));
    }
}
