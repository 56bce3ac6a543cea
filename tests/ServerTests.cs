/*
 * Starts the built server from the test output folder and checks its calculate and search tools,
 * its get_functions resource and the CORS headers on its /mcp endpoint. The stdio tests launch it
 * as a child process through the MCP client, and disposing that client ends it. The HTTP test
 * starts the process itself and kills it in finally. Each test runs its own server, so no state is
 * shared between tests.
 */
using System.Diagnostics;
using ModelContextProtocol.Client;
using ModelContextProtocol.Protocol;
using Xunit;

namespace cs_mic_mcp.Tests;

public class ServerTests
{
    private static Task<McpClient> StartStdioAsync()
    {
        // Runs cs-mic-mcp.dll from AppContext.BaseDirectory, so the server's build output must sit
        // next to the test assembly.
        return McpClient.CreateAsync(new StdioClientTransport(new StdioClientTransportOptions
        {
            Command = "dotnet",
            Arguments = ["cs-mic-mcp.dll", "--stdio"],
            WorkingDirectory = AppContext.BaseDirectory,
        }));
    }

    private static async Task<string> CallAsync(McpClient client, string tool, string expression)
    {
        var result = await client.CallToolAsync(tool, new Dictionary<string, object> { ["expression"] = expression });
        // Single throws unless the tool returns exactly one content block, and the cast fails
        // unless that block is text.
        return ((TextContentBlock)result.Content.Single()).Text;
    }

    [Fact]
    public async Task CalculateGivesTheNumberOrTheMessage()
    {
        await using var client = await StartStdioAsync();
        // Worked: max(2, abs(-7)) is 7 and round(1.2345, 2) is 1.23, so the sum is 8.23.
        Assert.Equal("8.23", await CallAsync(client, "calculate", "max(2, abs(-7)) + round(1.2345, 2)"));
        Assert.Equal("Error parsing the expression.", await CallAsync(client, "calculate", "2 +"));
    }

    [Fact]
    public async Task SearchMatchesNamesAndArgumentsAndEmptyListsAll()
    {
        await using var client = await StartStdioAsync();
        Assert.Equal("""["round(value, decimals)"]""", await CallAsync(client, "search", "ROUND"));
        // "sec" matches the argument name second, which only min and max have, and the match is
        // case-insensitive as the ROUND query shows.
        Assert.Equal("""["min(first, second)","max(first, second)"]""", await CallAsync(client, "search", "sec"));
        // A whitespace-only query lists every function, and splitting the JSON array between
        // quoted items leaves one piece per function.
        Assert.Equal(4, (await CallAsync(client, "search", " ")).Split("\",\"").Length);
    }

    [Fact]
    public async Task GetFunctionsListsOneFunctionALine()
    {
        await using var client = await StartStdioAsync();
        var result = await client.ReadResourceAsync("resource://mcp/get_functions");
        Assert.Equal(string.Join(Environment.NewLine, "abs(value)", "min(first, second)", "max(first, second)", "round(value, decimals)"), ((TextResourceContents)result.Contents.Single()).Text);
    }

    [Fact]
    public async Task HttpAnswersAtMcpWithCors()
    {
        // Port 0 lets the system pick a free port, so the real address is only known from the
        // host's startup log read below.
        using var server = Process.Start(new ProcessStartInfo("dotnet", ["cs-mic-mcp.dll", "--urls", "http://127.0.0.1:0"])
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardOutput = true,
        })!;
        try
        {
            var line = server.StandardOutput.ReadLine()!;
            while (!line.Contains("Now listening on: "))
            {
                line = server.StandardOutput.ReadLine()!;
            }

            // The address contains ":" but not ": ", so item 1 of the split is the whole URL after
            // the log prefix.
            var request = new HttpRequestMessage(HttpMethod.Post, line.Split(": ")[1] + "/mcp")
            {
                Content = new StringContent("""{"jsonrpc":"2.0","id":1,"method":"initialize","params":{"protocolVersion":"2025-06-18","capabilities":{},"clientInfo":{"name":"test","version":"1"}}}""", null, "application/json"),
            };
            // The Origin header makes this a cross-origin request, so the response carries the
            // CORS headers checked below.
            request.Headers.Add("Origin", "http://client.test");
            request.Headers.Add("Accept", "application/json, text/event-stream");
            var response = await new HttpClient().SendAsync(request);

            // Exposing Mcp-Session-Id is what lets a browser client read the session id from a
            // cross-origin response.
            Assert.Equal("Mcp-Session-Id", response.Headers.GetValues("Access-Control-Expose-Headers").Single());
            Assert.NotEmpty(response.Headers.GetValues("Mcp-Session-Id").Single());
        }
        finally
        {
            // Runs even when an assertion fails, so no server process outlives the test.
            server.Kill();
        }
    }
}
