/*
 * Starts an MCP server in one of two modes, chosen by whether "--stdio" appears in the arguments
 * (case is ignored). With the flag, a generic host talks MCP over standard input and output.
 * Without it, a web app serves MCP over HTTP at /mcp. Both modes register the same math tools and
 * documentation resources.
 */
using Microsoft.Extensions.DependencyInjection;

namespace cs_mic_mcp;

public class Program
{
    public static void Main(string[] args)
    {
        if (args.Contains("--stdio", StringComparer.InvariantCultureIgnoreCase))
        {
            var builder = Host.CreateApplicationBuilder(args);
            // The Trace threshold sends every log level to stderr, which keeps stdout free for
            // protocol messages.
            builder.Logging.AddConsole(options => options.LogToStandardErrorThreshold = LogLevel.Trace);

            builder.Services.AddMcpServer()
                .WithStdioServerTransport()
                .WithTools<Tools.MathTools>()
                .WithResources<Resources.DocumentationResources>();

            var host = builder.Build();
            host.Run();
        }
        else
        {
            var builder = WebApplication.CreateBuilder(args);

            builder.Services.AddMcpServer()
                .WithHttpTransport()
                .WithTools<Tools.MathTools>()
                .WithResources<Resources.DocumentationResources>();

            builder.Services.AddCors(options =>
            {
                options.AddDefaultPolicy(policy =>
                {
                    // Exposing Mcp-Session-Id lets browser clients from any origin read the
                    // session header.
                    policy.AllowAnyOrigin()
                          .AllowAnyHeader()
                          .AllowAnyMethod()
                          .WithExposedHeaders("Mcp-Session-Id");
                });
            });

            var app = builder.Build();
            app.UseCors();
            app.MapMcp("/mcp");

            app.Run();
        }
    }
}
