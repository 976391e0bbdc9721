/*
 * Adds properties to the list its caller supplies, which is either the properties of an entity set
 * or the item properties of a collection or data source.
 */
using System.Collections.Generic;

namespace FendaVia.Em2s.ServiceModel.Publication.Fluent
{
    /// <summary>
    /// Describes the properties published for each object of type T.
    /// </summary>
    public sealed class TypeDescriptionBuilder<T>
    {
        private readonly IList<PropertyDescription> properties;

        internal TypeDescriptionBuilder(IList<PropertyDescription> properties)
        {
            this.properties = properties;
        }

        public PropertyDescriptionBuilder<T> Property(string name)
        {
            var property = new PropertyDescription(name);
            // Properties stay in call order, and that is the order of their JSON members;
            // duplicate names are not checked.
            properties.Add(property);
            return new PropertyDescriptionBuilder<T>(properties, property);
        }
    }
}
