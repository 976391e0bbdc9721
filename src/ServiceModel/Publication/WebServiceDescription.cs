using System.Collections.Generic;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// What the publication web service serves: its entity sets and whom to contact.
    /// </summary>
    public sealed class WebServiceDescription
    {
        public Contact Contact { get; set; }

        public IList<EntitySetDescription> EntitySets { get; } = new List<EntitySetDescription>();
    }
}
