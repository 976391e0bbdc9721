/*
 * Serves an HTTP publication endpoint. A catch-all GET hands every unmatched path to the
 * publication request manager and streams back its content. Fixed routes serve documentation
 * files, a generated Swagger JSON description, the entities of a hierarchy and the data samples of
 * a time series. Route Order values make api.json win over the documentation wildcard, and both
 * win over the catch-all. The catch-all and the Swagger route rebuild the request URI with a
 * scheme and host that X-Original-Proto and X-Original-Host headers can override. Lookup failures
 * become 404 results, and unexpected failures in the catch-all become 500.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Logging;
using FendaVia.Em2s.ServiceModel.Publication;
using FendaVia.Em2s.ServiceModel.Publication.Swagger;

namespace FendaVia.Em2s.ServiceModel.Publication.AspNetCore
{
    [Route("")]
    [Produces("application/json")]
    public class PublicationController : Controller
    {
        /// <summary>
        /// Static, so all controller instances share it; it maps a file extension to a MIME type
        /// for documentation files.
        /// </summary>
        private static readonly FileExtensionContentTypeProvider contentTypeProvider = new FileExtensionContentTypeProvider();
        private readonly IPublicationRequestManager publicationRequestManager;
        /// <summary>
        /// When null, every api-docs file request returns 404; api.json is still generated because
        /// its route never reads this path.
        /// </summary>
        private readonly string documentationPath;
        /// <summary>
        /// Used by GetAllEntitiesAsync only when the request has no hierarchyName parameter at all.
        /// </summary>
        private readonly string defaultHierarchy;
        private readonly WebServiceDescription webService;
        private readonly ILogger logger;
        private readonly IPublicationService publicationService;
        private readonly IPublicationDataSamplesService publicationDataSamplesService;



        public PublicationController(
            IPublicationRequestManager publicationRequestManager,
            PublicationControllerOptions options,
            ILogger logger,
            IPublicationService publicationService,
            IPublicationDataSamplesService publicationDataSamplesService)
        {
            ValidationHelper.IsNotNull(publicationRequestManager, nameof(publicationRequestManager));
            ValidationHelper.IsNotNull(options, nameof(options));
            ValidationHelper.IsNotNull(logger, nameof(logger));

            this.publicationRequestManager = publicationRequestManager;
            documentationPath = options.DocumentationPath;
            webService = options.WebService;
            defaultHierarchy = options.DefaultHierarchy;
            this.logger = logger;
            this.publicationService = publicationService;
            this.publicationDataSamplesService = publicationDataSamplesService;
        }



        /// <summary>
        /// Lowest-priority route, so any GET path not taken by the other routes ends up here.
        /// requestUri itself is not read, because the full URI, query included, is rebuilt from the
        /// request.
        /// </summary>
        [HttpGet("{*requestUri}", Order = 3)]
        public async Task<IActionResult> GetAsync(string requestUri, CancellationToken cancellationToken = default)
        {
            var publicationRequest = CreatePublicationRequestFromCurrentRequest();
            try
            {
                var publicationResponse = await publicationRequestManager.GetAsync(publicationRequest, cancellationToken);
                // The content is streamed with the MIME type of the format the manager picked for
                // this request.
                return File(publicationResponse.Content, publicationResponse.Format.MimeType.FullName);
            }
            catch (UriNotMatchException exception)
            {
                // Each of these five lookup or format failures maps to 404, with the exception
                // message sent to the client.
                return NotFound(exception.Message);
            }
            catch (DataSourceNotFoundException exception)
            {
                return NotFound(exception.Message);
            }
            catch (ObjectNotFoundException exception)
            {
                return NotFound(exception.Message);
            }
            catch (DataSourceParameterException exception)
            {
                return NotFound(exception.Message);
            }
            catch (NotSupportedResponseFormatException exception)
            {
                return NotFound(exception.Message);
            }
            catch (Exception exception)
            {
                // Any other failure is logged only at trace level, and its message is not
                // returned. The 500 body is a generic text, with the contact's name and email
                // appended when the web service description has a contact.
                logger.LogTrace(exception, exception.Message);
                if (webService.Contact != null)
                {
                    return this.StatusCode(StatusCodes.Status500InternalServerError, StringHelper.FormatCurrentUICulture("{0} ({1} - {2})", PublicationUIResources.InternalServerError, webService.Contact.Name, webService.Contact.Email));
                }
                return this.StatusCode(StatusCodes.Status500InternalServerError, PublicationUIResources.InternalServerError);
            }
        }



        [HttpGet("api-docs/{*file}", Order = 2)]
        [AllowAnonymous]
        public IActionResult Documentation(string file)
        {
            if (documentationPath == null)
            {
                return NotFound();
            }
            if (String.IsNullOrEmpty(file))
            {
                // An empty path, as in a request to api-docs/ itself, serves the index page.
                file = "index.html";
            }
            // Forward slashes in the URL path are turned into the platform's directory separator to
            // form a relative file path under the documentation folder.
            string filePath = Path.Combine(documentationPath, file.Replace('/', Path.DirectorySeparatorChar));
            // The root gets exactly one trailing separator, so a sibling folder that shares the
            // prefix, such as Publication2 next to Publication, fails the check below.
            string documentationRoot = Path.GetFullPath(documentationPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves segments such as .. before this case-insensitive prefix
            // comparison, so a path that climbs out of the documentation root returns 404.
            if (!Path.GetFullPath(filePath).StartsWith(documentationRoot, StringComparison.OrdinalIgnoreCase))
            {
                return NotFound();
            }
            if (!System.IO.File.Exists(filePath))
            {
                return NotFound();
            }
            // The content type is the one registered for the extension, e.g. "logo.png" gives
            // "image/png"; an unknown extension gives "text/" plus the lower-cased extension.
            if (!contentTypeProvider.TryGetContentType(file, out string contentType))
            {
                string extension = Path.GetExtension(file).Replace(".", String.Empty).ToLower(System.Globalization.CultureInfo.InvariantCulture);
                contentType = "text/" + extension;
            }
            // FileShare.Read lets other readers open the file at the same time, and the returned
            // file result disposes the stream once the response is written.
            var fileStream = System.IO.File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            return File(fileStream, contentType);
        }



        /// <summary>
        /// Order 1 puts this route ahead of the api-docs wildcard, so api.json is generated rather
        /// than read from disk.
        /// </summary>
        [HttpGet("api-docs/api.json", Order = 1)]
        [AllowAnonymous]
        public IActionResult Api()
        {
            // The base address is derived from the publication request rebuilt from the forwarded
            // headers, together with the base URL that GetBaseUrl returns.
            var options = new SwaggerPublicationDocumentationGeneratorOptions(CreatePublicationRequestFromCurrentRequest().GetOriginalBaseAddress(GetBaseUrl()));
            // A new document is generated on every call; nothing here caches it.
            var serviceDocument = new SwaggerPublicationDocumentationGenerator().Generate(webService, options);
            var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(serviceDocument.ToJson()));
            memoryStream.Position = 0;
            return File(memoryStream, MimeTypes.Json.FullName);
        }



		[HttpGet("entities")]
        public async Task<ActionResult<IEnumerable<PublicEntity>>> GetAllEntitiesAsync(string hierarchyName = null)
        {
            // Only a missing parameter falls back to the configured default; an empty or blank
            // value, which model binding turns into null, still yields 404 below.
            if (hierarchyName == null && !Request.Query.ContainsKey(nameof(hierarchyName)))
            {
                hierarchyName = defaultHierarchy;
            }
            if (String.IsNullOrWhiteSpace(hierarchyName))
            {
                return NotFound(PublicationResources.HierarchyCannotBeNull);
            }

            // A null result means the hierarchy is unknown and becomes a 404 that names it, while
            // an empty sequence is still returned as 200.
            IEnumerable<PublicEntity> publicEntities = await publicationService.GetAllEntitiesAsync(hierarchyName);
            if (publicEntities == null)
            {
                return NotFound(string.Format(PublicationResources.HierarchyDoesNotExist, hierarchyName));
            }

            return new ActionResult<IEnumerable<PublicEntity>>(publicEntities);
        }



        [HttpGet]
        [Route("datasamples")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        public async Task<ActionResult<PublicDataSamples>> GetDataSamplesAsync(
            [Required]string id,
            [Required]DateTimeOffset start,
            [Required]DateTimeOffset end)
        {
            // Equal start and end pass; only a start later than end is rejected with a 400 that
            // quotes both values.
            if (start > end)
            {
                return BadRequest(string.Format(PublicationResources.StartDateMustComeBeforeEndDate, start.ToString(), end.ToString()));
            }

            // Both bounds are converted to UTC before RoundToSeconds, so 10:00+02:00 and 08:00Z
            // reach the service as the same instant.
            PublicDataSamples publicDataSamples = await publicationDataSamplesService.GetDataSamplesAsync(
                id, start.UtcDateTime.RoundToSeconds(), end.UtcDateTime.RoundToSeconds());
            // Null means the service knows no time series with this id, so the answer is 404.
            if (publicDataSamples == null)
            {
                return NotFound(string.Format(PublicationResources.TimeSeriesDoesNotExist, id));
            }

            return publicDataSamples;
        }



        private Uri GetBaseUrl()
        {
            var request = this.Request;
            // Keeps the scheme, host and port of the display URL, sets the path to PathBase and
            // clears the query. For a request to /app/api-docs/api.json?x=1 with PathBase /app,
            // the result ends in /app.
            var baseUrlBuilder = new UriBuilder(request.GetDisplayUrl());
            baseUrlBuilder.Path = request.PathBase.ToUriComponent();
            baseUrlBuilder.Query = String.Empty;
            return baseUrlBuilder.Uri;
        }



        /// <summary>
        /// Rebuilds the URI the client originally used. X-Original-Proto and X-Original-Host
        /// replace the scheme and host when present and not blank, and the path and query are taken
        /// unchanged.
        /// </summary>
        private PublicationRequest CreatePublicationRequestFromCurrentRequest()
        {
            string scheme = this.Request.Headers["X-Original-Proto"];
            if (String.IsNullOrWhiteSpace(scheme))
            {
                scheme = this.Request.Scheme;
            }

            string host = this.Request.Headers["X-Original-Host"];
            if (String.IsNullOrWhiteSpace(host))
            {
                host = this.Request.Host.ToString();
            }

            var path = this.Request.Path.Value;
            var query = this.Request.QueryString.Value;

            // If a header value makes an invalid URI, this constructor throws UriFormatException.
            var requestUri = new Uri(scheme + "://" + host + path + query);
            // OriginalUri always uses the request's own scheme and host and ignores the forwarded
            // headers, so the two URIs differ whenever a proxy sets those headers.
            return new PublicationRequest(requestUri)
            {
                OriginalUri = new Uri(this.Request.Scheme + "://" + this.Request.Host)
            };
        }
    }
}
