/*
 * Checks the entity and data-sample lookups, which the host answers through
 * HostPublicationService. It covers entities by hierarchy or without one, the not-found and
 * bad-request replies, a time-series interval, and a host without Publication:Uri.
 */
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Xunit;

public class LookupTests(HostFactory factory) : IClassFixture<HostFactory>
{
    [Fact]
    public async Task EntitiesOfAHierarchyOrOfTheDefaultOne()
    {
        var client = factory.CreateClient();

        Assert.Equal("""[{"id":"river-gauge","name":"River gauge"}]""", await client.GetStringAsync("/entities?hierarchyName=River"));
        // Without hierarchyName only the two tanks are expected, not the river gauge.
        Assert.Equal("""[{"id":"north-tank","name":"North tank"},{"id":"south-tank","name":"South tank"}]""", await client.GetStringAsync("/entities"));
    }

    /// <summary>
    /// HostPublicationService returns null when no entity or time series matches, and the expected
    /// reply is then 404; only the reversed interval is expected to give 400.
    /// </summary>
    [Theory]
    [InlineData("/entities?hierarchyName=%20", HttpStatusCode.NotFound, "The hierarchy name cannot be empty.")]
    [InlineData("/entities?hierarchyName=Lake", HttpStatusCode.NotFound, "The hierarchy Lake does not exist.")]
    [InlineData("/datasamples?id=lake-level&start=2026-01-01T00:00:00Z&end=2026-01-02T00:00:00Z", HttpStatusCode.NotFound, "The time series lake-level does not exist.")]
    [InlineData("/datasamples?id=river-level&start=2026-01-02T00:00:00Z&end=2026-01-01T00:00:00Z", HttpStatusCode.BadRequest, "must come before the end date")]
    public async Task LookupErrors(string url, HttpStatusCode status, string message)
    {
        var response = await factory.CreateClient().GetAsync(url);

        Assert.Equal(status, response.StatusCode);
        Assert.Contains(message, await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task DataSamplesOfATimeSeriesInAnInterval()
    {
        // Trace: the interval runs from 00:30 to 02:00:00.4, so the 00:00 sample is left out and
        // the 02:00 one is kept. The missing 01:00 sample turns into a null value, because missing
        // samples are mapped to null.
        string samples = await factory.CreateClient().GetStringAsync("/datasamples?id=north-tank-level&start=2026-01-01T00:30:00Z&end=2026-01-01T02:00:00.4Z");

        Assert.Equal("""{"id":"north-tank-level","samples":[{"time":"2026-01-01T01:00:00Z","value":null},{"time":"2026-01-01T02:00:00Z","value":1.75}]}""", samples);
    }

    [Fact]
    public async Task WithoutPublicationUriEachRequestFails()
    {
        // Setting null removes the URI that HostFactory gives. WithWebHostBuilder builds a
        // separate host, so the shared fixture keeps its URI.
        var client = factory.WithWebHostBuilder(builder => builder.UseSetting("Publication:Uri", null)).CreateClient();

        var response = await client.GetAsync("/entities");

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Contains("No URI is specified for the publication web service.", await response.Content.ReadAsStringAsync());
    }
}
