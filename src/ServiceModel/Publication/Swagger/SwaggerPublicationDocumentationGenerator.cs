/*
 * Builds an OpenAPI document from the same description that PublicationRequestManager serves, so
 * its paths mirror the URIs that the manager accepts. Each entity set gets a list path and an
 * object path that share one object schema. Every data-source property of the set gets its own
 * path with its query parameters. CreateSchema recurses through collection properties and leaves
 * data-source properties out, as the manager's output does.
 */
using System.Collections.Generic;
using System.Linq;
using NJsonSchema;
using NSwag;

namespace FendaVia.Em2s.ServiceModel.Publication.Swagger
{
    /// <summary>
    /// Describes the web service as an OpenAPI document: a GET path for each entity set, for each
    /// of its objects and for each property of an object bound to a data source.
    /// </summary>
    public class SwaggerPublicationDocumentationGenerator
    {
        public OpenApiDocument Generate(WebServiceDescription webService, SwaggerPublicationDocumentationGeneratorOptions options)
        {
            ValidationHelper.IsNotNull(webService, nameof(webService));
            ValidationHelper.IsNotNull(options, nameof(options));

            var document = new OpenApiDocument();
            if (webService.Contact != null)
            {
                document.Info.Contact = new OpenApiContact { Name = webService.Contact.Name, Email = webService.Contact.Email };
            }
            // The server URL loses its trailing slash because every path starts with "/", so
            // ".../pub/" and "/stations" join with a single slash.
            document.Servers.Add(new OpenApiServer { Url = options.BaseAddress.ToString().TrimEnd('/') });

            foreach (EntitySetDescription entitySet in webService.EntitySets)
            {
                JsonSchema itemSchema = CreateSchema(entitySet.Properties);
                // The list path returns an array whose items use the same schema object as the
                // object path.
                AddOperation(document, "/" + entitySet.Name, new OpenApiOperation(), new JsonSchema { Type = JsonObjectType.Array, Item = itemSchema });
                AddOperation(document, "/" + entitySet.Name + "/{key}", CreateItemOperation(), itemSchema);

                foreach (PropertyDescription property in entitySet.Properties.Where(p => p.DataSource != null))
                {
                    OpenApiOperation operation = CreateItemOperation();
                    // OperationName, Summary and Description come from the data-source builder;
                    // any that is unset stays null.
                    operation.OperationId = property.OperationName;
                    operation.Summary = property.Summary?.ToString();
                    operation.Description = property.Description?.ToString();
                    foreach (ParameterDescription parameter in property.Parameters)
                    {
                        // The declared type gives the query type and format: NJsonSchema maps int
                        // to integer and DateTime to string with the date-time format.
                        JsonSchema parameterSchema = JsonSchema.FromType(parameter.Type);
                        operation.Parameters.Add(new OpenApiParameter
                        {
                            Name = parameter.Name,
                            Kind = OpenApiParameterKind.Query,
                            IsRequired = parameter.IsRequired,
                            Description = parameter.Description?.ToString(),
                            Type = parameterSchema.Type,
                            Format = parameterSchema.Format
                        });
                    }
                    // A derived name such as "level/detailed" adds two path segments, which
                    // matches how the manager joins the trailing segments.
                    AddOperation(document, "/" + entitySet.Name + "/{key}/" + property.Name, operation, new JsonSchema { Type = JsonObjectType.Array, Item = CreateSchema(property.ItemProperties) });
                }
            }

            return document;
        }

        private static OpenApiOperation CreateItemOperation()
        {
            var operation = new OpenApiOperation();
            // Every object-level path uses this required "key" path parameter, typed as string
            // like the keys that EntitySet produces.
            operation.Parameters.Add(new OpenApiParameter { Name = "key", Kind = OpenApiParameterKind.Path, IsRequired = true, Type = JsonObjectType.String });
            return operation;
        }

        private static void AddOperation(OpenApiDocument document, string path, OpenApiOperation operation, JsonSchema schema)
        {
            operation.Responses["200"] = new OpenApiResponse { Description = "OK", Schema = schema };
            // Each path holds only a GET, and a later path with the same text replaces the earlier
            // one.
            document.Paths[path] = new OpenApiPathItem { [OpenApiOperationMethod.Get] = operation };
        }

        /// <summary>
        /// Describes the value and collection properties of an object, collections with their items.
        /// </summary>
        private static JsonSchema CreateSchema(IEnumerable<PropertyDescription> properties)
        {
            var schema = new JsonSchema { Type = JsonObjectType.Object };
            foreach (PropertyDescription property in properties.Where(p => p.DataSource == null))
            {
                // Value properties get only a description and no type, because Value is an untyped
                // delegate.
                var propertySchema = new JsonSchemaProperty { Description = property.Description?.ToString() };
                if (property.Collection != null)
                {
                    propertySchema.Type = JsonObjectType.Array;
                    // Collection items recurse into their own item properties to any depth.
                    propertySchema.Item = CreateSchema(property.ItemProperties);
                }
                schema.Properties[property.Name] = propertySchema;
            }
            return schema;
        }
    }
}
