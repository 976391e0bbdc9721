/*
 * Requests the documentation of the publication web service from the test host. One test reads the
 * Swagger JSON document and checks its host, contact and detailed level operation. Another checks
 * the index page and a file written into the Publication folder at run time. A theory expects 404
 * for a path leaving the folder or naming no file.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

public class DocumentationTests(HostFactory factory) : IClassFixture<HostFactory>
{
    [Fact]
    public async Task SwaggerDocumentDescribesTheTimeSeriesOperations()
    {
        var request = new HttpRequestMessage(HttpMethod.Get, "/api-docs/api.json?format=json");
        // The document's host field is expected to take this header's value instead of the test
        // server's own host name.
        request.Headers.Add("X-Original-Host", "public.example.com");

        var response = await factory.CreateClient().SendAsync(request);
        var document = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;

        Assert.Equal("public.example.com", document.GetProperty("host").GetString());
        Assert.False(document.TryGetProperty("basePath", out _));
        Assert.Equal("support@example.com", document.GetProperty("info").GetProperty("contact").GetProperty("email").GetString());
        // This path is the second operation that BindToTimeSeries gives the level property, named
        // getLevelDetailed through level[1] in the host.
        var operation = document.GetProperty("paths").GetProperty("/sites/{key}/level/detailed").GetProperty("get");
        Assert.Equal("getLevelDetailed", operation.GetProperty("operationId").GetString());
        Assert.Equal("Gets the water level of a site", operation.GetProperty("summary").GetString());
        var startTime = operation.GetProperty("parameters")[1];
        // Compared as serialized text, so the order of the properties matters as well as their
        // values.
        Assert.Equal("""{"type":"string","name":"startTime","in":"query","required":true,"description":"Start time of the retrieval interval","format":"date-time"}""", JsonSerializer.Serialize(startTime));
        var item = operation.GetProperty("responses").GetProperty("200").GetProperty("schema").GetProperty("items").GetProperty("properties");
        Assert.Equal("DataSampleValidity", item.GetProperty("validity").GetProperty("description").GetString());
    }

    [Fact]
    public async Task DocumentationFiles()
    {
        var response = await factory.CreateClient().GetAsync("/api-docs/");
        // Written after the index request and before its own request; only the reply's media type
        // is checked, so an empty file is enough.
        File.WriteAllBytes(Path.Combine("Publication", "logo.png"), []);
        var image = await factory.CreateClient().GetAsync("/api-docs/logo.png");

        Assert.Equal("text/html", response.Content.Headers.ContentType.MediaType);
        Assert.Contains("href=\"api.json\"", await response.Content.ReadAsStringAsync());
        Assert.Equal("image/png", image.Content.Headers.ContentType.MediaType);
    }

    [Theory]
    [InlineData("/api-docs/../appsettings.json")]
    [InlineData("/api-docs/missing.html")]
    public async Task DocumentationFileOutsideTheFolderOrMissingIsNotFound(string path)
    {
        // Sent as is: an HTTP client would take the ".." out of the path.
        var context = await factory.Server.SendAsync(context => context.Request.Path = path);

        Assert.Equal((int)HttpStatusCode.NotFound, context.Response.StatusCode);
    }
}
