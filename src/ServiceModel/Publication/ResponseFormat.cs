namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// A format in which the publication web service answers; JSON is the one served.
    /// </summary>
    public sealed class ResponseFormat
    {
        public static readonly ResponseFormat Json = new ResponseFormat("json", MimeTypes.Json);

        private ResponseFormat(string name, MimeType mimeType)
        {
            Name = name;
            MimeType = mimeType;
        }

        /// <summary>
        /// The value of the "format" query parameter that asks for this format.
        /// </summary>
        public string Name { get; }

        public MimeType MimeType { get; }
    }
}
