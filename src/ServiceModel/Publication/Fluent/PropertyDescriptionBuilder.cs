/*
 * Binds one property of a T to what it publishes: a value, a collection of items or a data source.
 * Each binding is stored on the PropertyDescription as a delegate over object that casts back to T
 * when it is called. The collection and data-source bindings hand over to builders for items and
 * parameters, and derived properties join the list this property belongs to.
 */
using System;
using System.Collections.Generic;

namespace FendaVia.Em2s.ServiceModel.Publication.Fluent
{
    public sealed class PropertyDescriptionBuilder<T>
    {
        /// <summary>
        /// The list that holds this property, kept so that derived properties are added beside it.
        /// </summary>
        private readonly IList<PropertyDescription> properties;
        private readonly PropertyDescription property;

        internal PropertyDescriptionBuilder(IList<PropertyDescription> properties, PropertyDescription property)
        {
            this.properties = properties;
            this.property = property;
        }

        public PropertyDescriptionBuilder<T> BindTo<TValue>(Func<T, TValue> expression)
        {
            ValidationHelper.IsNotNull(expression, nameof(expression));

            // A later BindTo replaces the earlier delegate. The cast throws if the item is not a
            // T.
            property.Value = item => expression((T)item);
            return this;
        }

        public PropertyDescriptionBuilder<T> WithDescription(LocalizableString description)
        {
            property.Description = description;
            return this;
        }

        public CollectionPropertyDescriptionBuilder<TItem> BindToCollection<TItem>(Func<T, IEnumerable<TItem>> expression)
        {
            ValidationHelper.IsNotNull(expression, nameof(expression));

            // Value and Collection can both be set; when writing, the manager prefers a non-null
            // collection.
            property.Collection = item => expression((T)item);
            return new CollectionPropertyDescriptionBuilder<TItem>(property);
        }

        public DataSourcePropertyTypeDescriptionBuilder<TDataSource> BindToDataSource<TDataSource>(Func<T, TDataSource> expression)
            where TDataSource : IDataSource
        {
            ValidationHelper.IsNotNull(expression, nameof(expression));

            // With a data source set, the property leaves the object output and is served only
            // under its own path.
            property.DataSource = item => expression((T)item);
            return new DataSourcePropertyTypeDescriptionBuilder<TDataSource>(property);
        }

        /// <summary>
        /// Adds a property of the same object, published under "{this property}/{name}".
        /// </summary>
        public PropertyDescriptionBuilder<T> CreateDerivedProperty(string name)
        {
            ValidationHelper.IsNotNullOrWhiteSpace(name, nameof(name));

            // Deriving "x" from "level/detailed" gives "level/detailed/x", because the derived
            // builder keeps the same list.
            var derivedProperty = new PropertyDescription(property.Name + "/" + name);
            properties.Add(derivedProperty);
            return new PropertyDescriptionBuilder<T>(properties, derivedProperty);
        }
    }
}
