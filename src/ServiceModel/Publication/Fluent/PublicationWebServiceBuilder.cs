using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaVia.Em2s.ServiceModel.Publication.Fluent
{
    /// <summary>
    /// Describes the publication web service: whom to contact and the entity sets it publishes.
    /// </summary>
    public class PublicationWebServiceBuilder : IPublicationWebServiceBuilder
    {
        private readonly WebServiceDescription webService = new WebServiceDescription();

        public PublicationWebServiceBuilder WithContact(string name, string email)
        {
            ValidationHelper.IsNotNullOrWhiteSpace(name, nameof(name));

            webService.Contact = new Contact(name, email);
            return this;
        }

        /// <summary>
        /// Publishes the items, read through the application at each request, under name; each
        /// item under its key.
        /// </summary>
        public TypeDescriptionBuilder<T> EntitySet<T>(string name, Func<IApplication, IEnumerable<T>> items, Func<T, string> key)
        {
            ValidationHelper.IsNotNull(items, nameof(items));
            ValidationHelper.IsNotNull(key, nameof(key));

            var entitySet = new EntitySetDescription(name, application => items(application).Cast<object>(), item => key((T)item));
            webService.EntitySets.Add(entitySet);
            return new TypeDescriptionBuilder<T>(entitySet.Properties);
        }

        public WebServiceDescription Build()
        {
            return webService;
        }
    }
}
