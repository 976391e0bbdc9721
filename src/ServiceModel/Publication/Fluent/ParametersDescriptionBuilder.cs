/*
 * Declares the query parameters of a data-source property in call order.
 */
using System.Collections.Generic;

namespace FendaVia.Em2s.ServiceModel.Publication.Fluent
{
    public sealed class ParametersDescriptionBuilder
    {
        private readonly IList<ParameterDescription> parameters;

        internal ParametersDescriptionBuilder(IList<ParameterDescription> parameters)
        {
            this.parameters = parameters;
        }

        public ParameterDescriptionBuilder Declare<T>(string name)
        {
            // T only sets the OpenAPI type, because the data source still receives the raw string.
            // A parameter starts as optional.
            var parameter = new ParameterDescription(name, typeof(T));
            parameters.Add(parameter);
            return new ParameterDescriptionBuilder(parameter);
        }
    }
}
