/*
 * Requests the published sites entity set, one site by key and its level time series in its plain
 * and detailed forms, as the host describes them. It then checks each error reply: the status code
 * and a piece of the message.
 */
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

public class PublicationTests(HostFactory factory) : IClassFixture<HostFactory>
{
    /// <summary>
    /// One whole day, which holds the three north-tank samples at 00:00, 01:00 and 02:00 that the
    /// assertions expect.
    /// </summary>
    private const string Interval = "startTime=2026-01-01T00:00:00Z&endTime=2026-01-02T00:00:00Z";

    [Fact]
    public async Task EntitySetAndOneOfItsItems()
    {
        var client = factory.CreateClient();

        // Items carry only id and name, the properties bound with BindTo; level is served on its
        // own path.
        Assert.Equal("""[{"id":"north-tank","name":"North tank"},{"id":"south-tank","name":"South tank"},{"id":"river-gauge","name":"River gauge"}]""", await client.GetStringAsync("/sites"));
        Assert.Equal("""{"id":"river-gauge","name":"River gauge"}""", await client.GetStringAsync("/sites/river-gauge"));
    }

    [Fact]
    public async Task TimeSeriesGivesTheValidSamplesOfTheInterval()
    {
        string samples = await factory.CreateClient().GetStringAsync("/sites/north-tank/level?" + Interval);

        // The missing 01:00 sample is still listed, with a null value.
        Assert.Equal("""[{"time":"2026-01-01T00:00:00Z","value":1.5,"validity":1},{"time":"2026-01-01T01:00:00Z","value":null,"validity":1},{"time":"2026-01-01T02:00:00Z","value":1.75,"validity":1}]""", samples);
    }

    [Fact]
    public async Task DetailedTimeSeriesGivesTagsAndComments()
    {
        var samples = JsonDocument.Parse(await factory.CreateClient().GetStringAsync("/sites/north-tank/level/detailed?" + Interval)).RootElement;

        Assert.Equal(3, samples.GetArrayLength());
        // Status is written as an enum name, while quality and validity are written as numbers.
        Assert.Equal("""{"time":"2026-01-01T00:00:00Z","value":1.5,"status":"Original","quality":0,"validity":1,"updatedTime":null,"tags":[],"comments":[]}""", samples[0].GetRawText());
        Assert.Equal("""[{"name":"source","value":"manual"}]""", samples[2].GetProperty("tags").GetRawText());
        // The comment was created after the interval's end, yet it is returned, so the interval is
        // not applied to the comment's creation time.
        Assert.Equal("""[{"message":"Read on site","createdBy":"operator","createdDateTime":"2026-01-02T08:00:00Z"}]""", samples[2].GetProperty("comments").GetRawText());
    }

    /// <summary>
    /// A south-tank request fails because that site has no TimeSeriesId, so the level selector
    /// gives null. The reversed interval gives 500 with the contact appended, unlike the 400 that
    /// /datasamples gives.
    /// </summary>
    [Theory]
    [InlineData("/lakes", null, HttpStatusCode.NotFound, "matches no resource")]
    [InlineData("/sites/north-tank/depth?" + Interval, null, HttpStatusCode.NotFound, "matches no resource")]
    [InlineData("/sites", "elsewhere.example.com", HttpStatusCode.NotFound, "matches no resource")]
    [InlineData("/sites/lake", null, HttpStatusCode.NotFound, "No object has the key lake.")]
    [InlineData("/sites/south-tank/level?" + Interval, null, HttpStatusCode.NotFound, "The property level is bound to no data source")]
    [InlineData("/sites/north-tank/level?endTime=2026-01-02", null, HttpStatusCode.NotFound, "The required parameter startTime is missing.")]
    [InlineData("/sites/north-tank/level/detailed?startTime=2026-01-01&endTime=tomorrow", null, HttpStatusCode.NotFound, "Invalid value for parameter endTime.")]
    [InlineData("/sites?format=xml", null, HttpStatusCode.NotFound, "The response format xml is not supported.")]
    [InlineData("/sites/north-tank/level?startTime=2026-01-02&endTime=2026-01-01", null, HttpStatusCode.InternalServerError, "(Back end support - support@example.com)")]
    public async Task PublicationErrors(string url, string originalHost, HttpStatusCode status, string message)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, url);
        request.Headers.Add("X-Original-Host", originalHost);

        var response = await factory.CreateClient().SendAsync(request);

        Assert.Equal(status, response.StatusCode);
        Assert.Contains(message, await response.Content.ReadAsStringAsync());
    }
}
