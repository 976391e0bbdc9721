using System;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// A text read from its resource each time it is used, so it follows the current UI culture.
    /// </summary>
    public sealed class LocalizableString
    {
        private readonly Func<string> resource;

        private LocalizableString(Func<string> resource)
        {
            this.resource = resource;
        }

        public static LocalizableString FromResource(Func<string> resource)
        {
            ValidationHelper.IsNotNull(resource, nameof(resource));

            return new LocalizableString(resource);
        }

        public override string ToString() => resource();
    }
}
