// Stand-in for the application that loads the publication module (Lordetro.Em2s.Application),
// which is not part of this project. It does the host's part only: reads the settings and a data
// file, describes the web service, registers the services the module asks for and puts the
// module's controller factory into its web host.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using FendaVia.Em2s.ServiceModel;
using FendaVia.Em2s.ServiceModel.Publication;
using FendaVia.Em2s.ServiceModel.Publication.AspNetCore;
using FendaVia.Em2s.ServiceModel.Publication.Fluent;
using FendaVia.Em2s.TimeSeries.Publication;
using Lordetro.Em2s.Application.TimeSeries;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.Extensions.DependencyInjection;

var builder = WebApplication.CreateBuilder(args);

var jsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };
string dataFile = Path.Combine(builder.Environment.ContentRootPath, builder.Configuration["Publication:DataFile"]);
HostData data = JsonSerializer.Deserialize<HostData>(File.ReadAllText(dataFile), jsonOptions);

var timeSeries = data.TimeSeries.ToDictionary(series => series.Id, series => new ScalarTimeSeries(series.Id, series.Samples));
var containerManager = new TimeSeriesDataContainerManager();
var commentManager = new DataSamplesCommentManager();
TimeSeriesDataContainer container = await containerManager.GetDefaultAsync(default);
foreach (TimeSeriesData series in data.TimeSeries)
{
    commentManager.Add(container, timeSeries[series.Id], series.Comments);
}

var webService = new PublicationWebServiceBuilder().WithContact("Back end support", "support@example.com");
var sites = webService.EntitySet("sites", application => application.GetService<HostData>().Entities, entity => entity.Id);
sites.Property("id").BindTo(entity => entity.Id);
sites.Property("name").BindTo(entity => entity.Name);
var level = sites.Property("level")
    .BindToTimeSeries(entity => entity.TimeSeriesId == null ? null : timeSeries[entity.TimeSeriesId], containerManager, commentManager)
    .WithDescription(LocalizableString.FromResource(() => "The water level samples of the site."))
    .WithSummary(LocalizableString.FromResource(() => "Gets the water level of a site"));
level[0].WithOperationName("getLevel");
level[1].WithOperationName("getLevelDetailed");

var publicationService = new HostPublicationService(data.Entities, timeSeries);
builder.Services.AddSingleton(data);
builder.Services.AddSingleton<IPublicationWebServiceBuilder>(webService);
builder.Services.AddSingleton<IPublicationService>(publicationService);
builder.Services.AddSingleton<IPublicationDataSamplesService>(publicationService);
builder.Services.Configure<PublicationWebServiceOptions>(builder.Configuration.GetSection("Publication"));
builder.Services.AddSingleton<IApplication>(services => new HostApplication(services));
builder.Services.AddSingleton(services => (IControllerFactory)new PublicationWebServiceFactory(new TraceSource("Publication")).Create(services.GetRequiredService<IApplication>()));
builder.Services.AddControllers().AddApplicationPart(typeof(PublicationWebServiceFactory).Assembly);

var app = builder.Build();
app.MapControllers();
app.Run();

public sealed record HostData(List<EntityData> Entities, List<TimeSeriesData> TimeSeries);

public sealed record EntityData(string Id, string Name, string Hierarchy, string TimeSeriesId);

public sealed record TimeSeriesData(string Id, List<DataSample<double>> Samples, List<DataSamplesCommentTime> Comments);

/// <summary>
/// The application as the module sees it: its services, looked up by type.
/// </summary>
sealed class HostApplication(IServiceProvider services) : IApplication
{
    public T GetService<T>() => services.GetRequiredService<T>();
}

/// <summary>
/// The lookups of entities by hierarchy and of time series samples, over the data file.
/// </summary>
sealed class HostPublicationService(List<EntityData> entities, Dictionary<string, ScalarTimeSeries> timeSeries) : IPublicationService, IPublicationDataSamplesService
{
    public Task<IEnumerable<PublicEntity>> GetAllEntitiesAsync(string hierarchyName)
    {
        List<PublicEntity> found = entities.Where(entity => entity.Hierarchy == hierarchyName).Select(entity => new PublicEntity(entity.Id, entity.Name)).ToList();
        return Task.FromResult<IEnumerable<PublicEntity>>(found.Count == 0 ? null : found);
    }

    public async Task<PublicDataSamples> GetDataSamplesAsync(string id, DateTime start, DateTime end)
    {
        ScalarTimeSeries series = timeSeries.Values.FirstOrDefault(s => s.Id == id);
        if (series == null)
        {
            return null;
        }
        IReadOnlyList<DataSample<double>> samples = await series.GetDataSamplesAsync(new IntervalTimeSeriesQuery(start, end), default);
        return new PublicDataSamples(id, samples.Select(sample => new PublicDataSample(sample.Time, sample.IsMissing ? null : sample.Value)).ToList());
    }
}
