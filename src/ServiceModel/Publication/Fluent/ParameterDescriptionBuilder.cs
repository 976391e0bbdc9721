/*
 * Sets the description and the required flag on a parameter created by
 * ParametersDescriptionBuilder.Declare.
 */
namespace FendaVia.Em2s.ServiceModel.Publication.Fluent
{
    public sealed class ParameterDescriptionBuilder
    {
        private readonly ParameterDescription parameter;

        internal ParameterDescriptionBuilder(ParameterDescription parameter)
        {
            this.parameter = parameter;
        }

        public ParameterDescriptionBuilder WithDescription(LocalizableString description)
        {
            parameter.Description = description;
            return this;
        }

        public ParameterDescriptionBuilder IsRequired()
        {
            // If a required parameter is absent from the query, the manager rejects the request,
            // and OpenAPI marks the parameter as required.
            parameter.IsRequired = true;
            return this;
        }
    }
}
