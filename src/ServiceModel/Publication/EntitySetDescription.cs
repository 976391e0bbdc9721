/*
 * Holds one published entity set as untyped delegates, which
 * PublicationWebServiceBuilder.EntitySet wraps around typed ones and which the request manager and
 * the OpenAPI generator read.
 */
using System;
using System.Collections.Generic;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// A set published under its name; each object is published under its key.
    /// </summary>
    public sealed class EntitySetDescription
    {
        public EntitySetDescription(string name, Func<IApplication, IEnumerable<object>> items, Func<object, string> key)
        {
            ValidationHelper.IsNotNullOrWhiteSpace(name, nameof(name));
            ValidationHelper.IsNotNull(items, nameof(items));
            ValidationHelper.IsNotNull(key, nameof(key));

            Name = name;
            Items = items;
            Key = key;
        }

        public string Name { get; }

        /// <summary>
        /// Called with the application on every request, so the items are not cached here.
        /// </summary>
        public Func<IApplication, IEnumerable<object>> Items { get; }

        /// <summary>
        /// Its result is compared exactly with the key segment of the request path.
        /// </summary>
        public Func<object, string> Key { get; }

        public IList<PropertyDescription> Properties { get; } = new List<PropertyDescription>();
    }
}
