/*
 * Turns one request into a JSON stream in memory. It matches the request path against the
 * published base and splits the rest into segments. It then walks the description built by the
 * fluent builders: the first segment picks the entity set, the second an object by its key, and
 * the rest a data-source property. WriteItems and WriteItem call each other to go down through
 * collection properties. Every failure is thrown as an exception, and the response is built only
 * after the whole body has been written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.WebUtilities;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// Answers a GET under the publication URI in JSON: "{set}" lists the objects of an entity
    /// set, "{set}/{key}" gives one object and "{set}/{key}/{property}" the items that the data
    /// source of its property returns.
    /// </summary>
    public sealed class PublicationRequestManager : IPublicationRequestManager
    {
        private readonly WebServiceDescription webService;
        private readonly IApplication application;
        private readonly PublicationRequestManagerOptions options;

        public PublicationRequestManager(WebServiceDescription webService, IApplication application, PublicationRequestManagerOptions options)
        {
            ValidationHelper.IsNotNull(webService, nameof(webService));
            ValidationHelper.IsNotNull(application, nameof(application));
            ValidationHelper.IsNotNull(options, nameof(options));

            this.webService = webService;
            this.application = application;
            this.options = options;
        }

        public async Task<PublicationResponse> GetAsync(PublicationRequest request, CancellationToken cancellationToken)
        {
            ValidationHelper.IsNotNull(request, nameof(request));

            // The base gets exactly one trailing slash, so ".../pub" and ".../pub/" both give
            // ".../pub/". A request for the bare ".../pub" then fails the prefix test, and
            // ".../public/x" fails it too.
            string baseUri = options.Uri.GetLeftPart(UriPartial.Path).TrimEnd('/') + "/";
            string requestUri = request.Uri.GetLeftPart(UriPartial.Path);
            // Scheme and host are part of the prefix, so the request must carry the same ones as
            // options.Uri; the comparison ignores case.
            if (!requestUri.StartsWith(baseUri, StringComparison.OrdinalIgnoreCase))
            {
                throw new UriNotMatchException(request.Uri);
            }

            // Query names become case-insensitive keys, so "Format" and "format" are one name. A
            // name given twice keeps both values, joined by a comma as StringValues does.
            var parameters = QueryHelpers.ParseQuery(request.Uri.Query)
                .ToDictionary(parameter => parameter.Key, parameter => parameter.Value.ToString(), StringComparer.OrdinalIgnoreCase);
            // With no format parameter the answer is JSON. "json" in any case passes, and anything
            // else, such as "xml", is rejected.
            if (parameters.TryGetValue("format", out string format) && !String.Equals(format, ResponseFormat.Json.Name, StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedResponseFormatException(format);
            }

            // For ".../pub/stations/42/level/detailed" the segments are stations, 42, level and
            // detailed. The path is split before it is unescaped, so "a%2Fb" stays one segment and
            // becomes the key "a/b".
            string[] segments = requestUri.Substring(baseUri.Length).Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            // Entity set names are compared case-sensitively. With no segments, as for the base
            // itself, nothing matches.
            EntitySetDescription entitySet = webService.EntitySets.FirstOrDefault(set => segments.Length > 0 && set.Name == segments[0])
                ?? throw new UriNotMatchException(request.Uri);
            // The items are fetched again on each request.
            IEnumerable<object> items = entitySet.Items(application);

            // The stream is handed to the response, so it is not disposed here; disposing the
            // writer flushes the bytes into it.
            var content = new MemoryStream();
            using (var writer = new Utf8JsonWriter(content))
            {
                if (segments.Length == 1)
                {
                    WriteItems(writer, items, entitySet.Properties);
                }
                else
                {
                    // Keys are compared exactly and the first item with a matching key is used;
                    // the scan walks the items in order.
                    object item = items.FirstOrDefault(i => entitySet.Key(i) == segments[1]) ?? throw new ObjectNotFoundException(segments[1]);
                    if (segments.Length == 2)
                    {
                        WriteItem(writer, item, entitySet.Properties);
                    }
                    else
                    {
                        // A derived property is published under its own name, e.g. "level/detailed".
                        string propertyName = String.Join("/", segments.Skip(2));
                        // Only data-source properties of the entity set itself can be reached.
                        // Value and collection properties, and anything nested in collections,
                        // give no match.
                        PropertyDescription property = entitySet.Properties.FirstOrDefault(p => p.DataSource != null && p.Name == propertyName)
                            ?? throw new UriNotMatchException(request.Uri);
                        // For a given object the property can yield no data source, and that case
                        // is reported apart from an unknown property.
                        IDataSource dataSource = property.DataSource(item) ?? throw new DataSourceNotFoundException(propertyName);
                        // Required parameters are checked only for presence, ignoring case. An
                        // empty value such as "from=" counts as given and is left for the data
                        // source to read.
                        ParameterDescription missingParameter = property.Parameters.FirstOrDefault(p => p.IsRequired && !parameters.ContainsKey(p.Name));
                        if (missingParameter != null)
                        {
                            throw new DataSourceParameterException(PublicationResources.RequiredParameterMissing.FormatCurrentUICulture(missingParameter.Name));
                        }

                        // The data source receives the whole query dictionary, including format,
                        // and not only its declared parameters.
                        IEnumerable data = await dataSource.GetDataAsync(new PublicationRequestContext(parameters), cancellationToken);
                        WriteItems(writer, data, property.ItemProperties);
                    }
                }
            }

            // Rewinds the stream after the writer has been disposed and flushed, so the response
            // is read from its first byte.
            content.Position = 0;
            return new PublicationResponse(content, ResponseFormat.Json);
        }

        /// <summary>
        /// Writes a JSON array with one object per item; an empty sequence gives [].
        /// </summary>
        private static void WriteItems(Utf8JsonWriter writer, IEnumerable items, IEnumerable<PropertyDescription> properties)
        {
            writer.WriteStartArray();
            foreach (object item in items)
            {
                WriteItem(writer, item, properties);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Writes the value and collection properties; a data source is served only under its own URI.
        /// </summary>
        private static void WriteItem(Utf8JsonWriter writer, object item, IEnumerable<PropertyDescription> properties)
        {
            writer.WriteStartObject();
            // Data-source properties are skipped, so writing an object never calls a data source.
            // Derived properties appear under names such as "level/detailed".
            foreach (PropertyDescription property in properties.Where(p => p.DataSource == null))
            {
                writer.WritePropertyName(property.Name);
                // A non-null collection takes precedence over Value. When Collection is unset or
                // returns null, Value is used, and with neither one the member is written as null.
                IEnumerable collection = property.Collection?.Invoke(item);
                if (collection != null)
                {
                    WriteItems(writer, collection, property.ItemProperties);
                }
                else
                {
                    JsonSerializer.Serialize(writer, property.Value?.Invoke(item));
                }
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps the parsed query so that a data source sees it read-only.
        /// </summary>
        private sealed record PublicationRequestContext(IReadOnlyDictionary<string, string> Parameters) : IPublicationRequestContext;
    }
}
