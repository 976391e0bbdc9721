/*
 * Fills the PropertyDescription of a data-source property with its parameters, its item properties
 * and the text of its OpenAPI operation. Each method writes straight into that description and
 * returns the same builder for chaining.
 */
using System;

namespace FendaVia.Em2s.ServiceModel.Publication.Fluent
{
    /// <summary>
    /// Describes a property bound to a data source: its parameters, the items it returns and the
    /// operation that serves it.
    /// </summary>
    public sealed class DataSourcePropertyTypeDescriptionBuilder<TDataSource>
    {
        private readonly PropertyDescription property;

        internal DataSourcePropertyTypeDescriptionBuilder(PropertyDescription property)
        {
            this.property = property;
        }

        public DataSourcePropertyTypeDescriptionBuilder<TDataSource> WithParameters(Action<ParametersDescriptionBuilder> parameters)
        {
            ValidationHelper.IsNotNull(parameters, nameof(parameters));

            // Repeated calls append to the same parameter list.
            parameters(new ParametersDescriptionBuilder(property.Parameters));
            return this;
        }

        public DataSourcePropertyTypeDescriptionBuilder<TDataSource> ForEachReturns<TItem>(Action<TypeDescriptionBuilder<TItem>> item)
        {
            ValidationHelper.IsNotNull(item, nameof(item));

            // Describes the items that GetDataAsync returns. The manager writes each item with
            // these properties, and a binding's cast throws for an item that is not a TItem.
            item(new TypeDescriptionBuilder<TItem>(property.ItemProperties));
            return this;
        }

        public DataSourcePropertyTypeDescriptionBuilder<TDataSource> WithDescription(LocalizableString description)
        {
            // Becomes the description of this property's OpenAPI operation.
            property.Description = description;
            return this;
        }

        public DataSourcePropertyTypeDescriptionBuilder<TDataSource> WithSummary(LocalizableString summary)
        {
            property.Summary = summary;
            return this;
        }

        public DataSourcePropertyTypeDescriptionBuilder<TDataSource> WithOperationName(string operationName)
        {
            // Becomes the OpenAPI operationId of this property's path; if it is left unset it
            // stays null.
            property.OperationName = operationName;
            return this;
        }
    }
}
