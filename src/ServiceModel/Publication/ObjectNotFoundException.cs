using System;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// Thrown when an entity set holds no object with the requested key.
    /// </summary>
    public class ObjectNotFoundException : Exception
    {
        public ObjectNotFoundException(string key)
            : base(PublicationResources.ObjectNotFound.FormatCurrentUICulture(key))
        {
        }
    }
}
