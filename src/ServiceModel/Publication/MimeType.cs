/*
 * A media type name, such as "application/json", carried by a response format.
 */
namespace FendaVia.Em2s.ServiceModel.Publication
{
    public sealed class MimeType
    {
        public MimeType(string fullName)
        {
            ValidationHelper.IsNotNullOrWhiteSpace(fullName, nameof(fullName));

            FullName = fullName;
        }

        public string FullName { get; }
    }
}
