/*
 * Built by ParametersDescriptionBuilder.Declare. The manager reads only Name and IsRequired, while
 * the OpenAPI generator also reads Type and Description.
 */
using System;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// A query parameter of a data source.
    /// </summary>
    public sealed class ParameterDescription
    {
        public ParameterDescription(string name, Type type)
        {
            ValidationHelper.IsNotNullOrWhiteSpace(name, nameof(name));
            ValidationHelper.IsNotNull(type, nameof(type));

            Name = name;
            Type = type;
        }

        public string Name { get; }

        public Type Type { get; }

        public LocalizableString Description { get; set; }

        /// <summary>
        /// False unless IsRequired was called on its builder.
        /// </summary>
        public bool IsRequired { get; set; }
    }
}
