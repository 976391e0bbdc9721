/*
 * Shared media type instances; response formats use JSON.
 */
namespace FendaVia.Em2s.ServiceModel.Publication
{
    public static class MimeTypes
    {
        public static readonly MimeType Json = new MimeType("application/json");
    }
}
