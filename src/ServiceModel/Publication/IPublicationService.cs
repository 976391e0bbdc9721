using System.Collections.Generic;
using System.Threading.Tasks;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    public interface IPublicationService
    {
        /// <summary>
        /// Gives null when the hierarchy does not exist.
        /// </summary>
        Task<IEnumerable<PublicEntity>> GetAllEntitiesAsync(string hierarchyName);
    }
}
