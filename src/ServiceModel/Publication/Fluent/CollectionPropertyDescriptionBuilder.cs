/*
 * Describes the items of a collection property. Their properties go into that property's
 * ItemProperties, which the manager writes for each item and the OpenAPI schema describes.
 */
using System;

namespace FendaVia.Em2s.ServiceModel.Publication.Fluent
{
    public sealed class CollectionPropertyDescriptionBuilder<TItem>
    {
        private readonly PropertyDescription property;

        internal CollectionPropertyDescriptionBuilder(PropertyDescription property)
        {
            this.property = property;
        }

        public CollectionPropertyDescriptionBuilder<TItem> ForEachReturns(Action<TypeDescriptionBuilder<TItem>> item)
        {
            ValidationHelper.IsNotNull(item, nameof(item));

            // Repeated calls append to the same ItemProperties list.
            item(new TypeDescriptionBuilder<TItem>(property.ItemProperties));
            return this;
        }
    }
}
